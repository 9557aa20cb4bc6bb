/*
 * Keeps the shared note list, the current note and the search results in step with a
 * request/response event bus. Commands from the view and events from other code build protocol
 * requests and fire them through EventDispatcher. Separate completion handlers, registered in
 * StartEventAccept, read the responses and update ApplicationDatas.Current.NoteList, CurrnetNote
 * or SearchNoteList. The handlers expect the event sender to be the object fired with the request:
 * a NoteInfo, or a boolean "more" flag for search. The refresh and getMoreData fields carry state
 * across those steps.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using ProjectBase.Event;
using ProjectBase.Util;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.mvvm;
using ProjectCore.Protocol;
using ProjectCore.Protocol.Note;
using ProjectCore.Util;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using ProjectBase.@extension;

namespace SkyDriveCore.ViewModel
{
    public class NoteViewModel : BaseNotify
    {
        #region Properties
        /// <summary>
        /// Registers the event handlers before creating the commands; nothing here ever calls
        /// StopEventAccept, so each instance stays registered until that is called explicitly.
        /// </summary>
        public NoteViewModel()
        {
            StartEventAccept();
            RegisterCommand();
        }

        
        /// <summary>
        /// 笔记列表
        /// </summary>
        public ObservableCollection<NoteInfo> NoteList
        {
            get
            {
                // Not owned by this view model: it returns the application-wide collection, so
                // every change made by the handlers below is seen by all code that reads
                // ApplicationDatas.Current.NoteList, and there is no setter or change notification
                // for the property itself.
                return ApplicationDatas.Current.NoteList;
            }
                
        }

        /// <summary>
        /// 当前笔记
        /// </summary>
        private NoteInfo _currNote;
        /// <summary>
        /// The binding name string must match the property's spelling exactly; the setter raises
        /// the notification on every assignment, even when the value is unchanged.
        /// </summary>
        public NoteInfo CurrnetNote
        {
            get { return _currNote; }
            set
            {
                _currNote = value;
                RaisePropertyChanged("CurrnetNote");
            }
        }

        /// <summary>
        /// 搜索笔记列表
        /// </summary>
        private ObservableCollection<NoteInfo> _searchNoteList;
        public ObservableCollection<NoteInfo> SearchNoteList
        {
            get { return _searchNoteList; }
            set
            {
                // NoteSearchComplete assigns a new collection for a first search, which raises
                // this notification, but appends to the existing one for later pages, which does
                // not go through this setter.
                _searchNoteList = value;
                RaisePropertyChanged("SearchNoteList");
            }
        }

        #endregion
        #region Commands


        /// <summary>
        /// 点击单个笔记命令
        /// </summary>
        public ActionCommand<object> ItemTapCommand { get; private set; }
        /// <summary>
        /// 拉取笔记列表命令
        /// </summary>
        public ActionCommand<object> GetNoteListCommand { get; private set; }

        /// <summary>
        /// 删除单个笔记命令
        /// </summary>
        public ActionCommand<object> DeleteNoteCommand { get; private set; }

        /// <summary>
        /// 获取单个笔记内容命令
        /// </summary>
        public ActionCommand<object> GetNoteDetailCommand { get; private set; }

        /// <summary>
        /// 刷新笔记列表
        /// </summary>
        public ActionCommand<object> RefreshNoteListCommand { get; private set; }

        /// <summary>
        /// 获取更多列表
        /// </summary>
        public ActionCommand<object> GetMoreNoteListCommand { get; private set; }

        /// <summary>
        /// 下一条命令
        /// </summary>
        public ActionCommand<object> NextNoteCommand { get; private set; }

        /// <summary>
        /// 搜索笔记列表命令
        /// </summary>
        public ActionCommand<object> SearchNoteCommand { get; private set; }

        /// <summary>
        /// 获取更多搜索笔记列表命令
        /// </summary>
        public ActionCommand<object> MoreSearchNoteCommand { get; private set; }

        /// <summary>
        /// 点击笔记
        /// </summary>
        /// <param name="p"></param>
        private void ItemTap(object p)
        {
            // Expects an ExCommandParameter whose Sender is a FrameworkElement; any other
            // parameter makes the member access throw a NullReferenceException.
            FrameworkElement element = (p as ExCommandParameter).Sender as FrameworkElement;
            var note = element.DataContext as NoteInfo;
            if (note == null)
                return;
            CurrnetNote = note;
            // The detail request is only fired here, and navigation happens at once; the note's
            // content is filled in later by NoteDetailComplete.
            NoteDetail(note);
            EventDispatcher.NavigationEvent(note, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.WriteNoteView));
        }
        /// <summary>
        /// 获取笔记列表
        /// </summary>
        /// <param name="p"></param>
        private void GetNoteList(object p)
        {
            // Reuses the login handler, so a list is requested only while the shared list is still
            // empty.
            LoginSucced(null, null);
        }
        /// <summary>
        /// 删除笔记
        /// </summary>
        /// <param name="p"></param>
        private void DeleteNote(object p)
        {
            FrameworkElement element = (p as ExCommandParameter).Sender as FrameworkElement;
            var note = element.DataContext as NoteInfo;
            if (note == null)
                return;

            // Only OK sends the delete request; the note leaves the list later, in
            // DeletetNoteComplete, after the server reports success.
            var isDelete = MessageBox.Show(StringResource.IsDeleteNote, "", MessageBoxButton.OKCancel);
            if (isDelete == MessageBoxResult.OK)
            {
                DeleteNote(note);
            }
        }
        /// <summary>
        /// 获取笔记详细
        /// </summary>
        /// <param name="p"></param>
        private void GetNoteDetail(object p)
        {
            FrameworkElement element = (p as ExCommandParameter).Sender as FrameworkElement;
            NoteDetail(element.DataContext as NoteInfo);
        }
        /// <summary>
        /// 搜索笔记
        /// </summary>
        /// <param name="p"></param>
        private void SearchNote(object p)
        {
            // The search text arrives as the command's Parameter; null or empty text sends no
            // request.
            var text = (p as ExCommandParameter).Parameter as string;
            if (string.IsNullOrEmpty(text))
                return;
            NoteSearch(text);
        }
        /// <summary>
        /// Set while MoreSearchNote runs and cleared at its end whether or not a request was sent,
        /// so it blocks only calls that arrive while that method is still running.
        /// </summary>
        private bool getMoreData;
        private void MoreSearchNote(object p)
        {
            if (getMoreData)
                return;
            else
                getMoreData = true;

            var text = (p as ExCommandParameter).Parameter as string;
            if (string.IsNullOrEmpty(text))
            {
                getMoreData = false;
                return;
            }
            if (SearchNoteList != null && SearchNoteList.Count > 0)
                NoteSearch(text, SearchNoteList[SearchNoteList.Count - 1].nid,true);
            getMoreData = false;
        }

        /// <summary>
        /// 刷新笔记列表
        /// </summary>
        /// <param name="p"></param>
        private void RefreshNoteList(object p)
        {
            PopupUtil.Instance.ShowMessageLoading(StringResource.Refreshing);
            // Must be set before the request so NoteListComplete clears the old list instead of
            // appending; that handler also stops the loading popup shown above.
            refresh = true;
            RequstNoteList();
        }
        /// <summary>
        /// 拉取更多记事
        /// </summary>
        /// <param name="p"></param>
        private void GetMoreNoteList(object p)
        {
            // Pages by the nid of the last loaded note; refresh stays false, so the response is
            // appended. An empty list sends nothing.
            if (NoteList.Count > 0)
                RequstNoteList(NoteList[NoteList.Count - 1].nid);
        }

        private void NextNote(object p)
        {

            string t = p as string;
            // CurrnetNote must be set before this runs, because the lambda reads its nid for every
            // note compared.
            int currIndex = NoteList.FristIndexOf(x => x.nid == CurrnetNote.nid);
            // "1" moves to the next note and "2" to the previous one; any other parameter does
            // nothing. Example: with three notes and the current one at index 2, "1" gives index
            // 3, which is out of range, so the last-note tip is shown and no request is made.
            if (t == "1")
            {
                currIndex += 1;
                if (currIndex >= 0 && currIndex < NoteList.Count)
                {
                    // Only requests the detail; CurrnetNote changes when NoteDetailComplete runs,
                    // so the index used by the next call still comes from the old current note
                    // until then.
                    NoteDetail(NoteList[currIndex]);
                }
                else
                {
                    PopupUtil.Instance.ShowTip("当前为最后一条", 0.9, 3000);
                    return;
                }
            }
            else if (t == "2")
            {
                currIndex -= 1;
                if (currIndex >= 0 && currIndex < NoteList.Count)
                {
                    NoteDetail(NoteList[currIndex]);
                }
                else
                {
                    PopupUtil.Instance.ShowTip("当前为第一条", 0.9, 3000);
                    return;
                }
            }
        }


        

        #endregion

        #region Event Complete 事件监听
        /// <summary>
        /// 获取笔记详情完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoteDetailComplete(object sender, CommonEventArgs e)
        {
            var response = e.Get<NoteInfoResponse>(BaseEventKeys.Protocol);
            // Stops without changes when the response reports an error or carries no data.
            if (!response.CheckResponseAndShowErr())
                return;
            if (response.data == null)
                return;
            var noteInfo = sender as NoteInfo;
            if (noteInfo != null)
            {
                CurrnetNote = noteInfo;
                // The sender is the same NoteInfo object the request was fired with, so the
                // content is written into the list item itself rather than into a copy.
                noteInfo.content = response.data.content;
            }
            // Fired whenever data came back, even if the sender was not a NoteInfo and noteInfo is
            // null.
            EventDispatcher.FireEvent(noteInfo, CoreEventKeys.NotifyNoteInfo);

        }
        /// <summary>
        /// 创建笔记回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreatNoteComplete(object sender, CommonEventArgs e)
        {
            var response = e.Get<CreatNoteResponse>(BaseEventKeys.Protocol);
            if (!response.CheckResponseAndShowErr())
                return;
            var n = sender as NoteInfo;
            if (n == null)
                return;

            // An empty nid means a new note, which takes the server's nid; for an edited note, the
            // entry with the returned nid is removed first so the insert below moves it to the top
            // instead of listing it twice.
            if (string.IsNullOrEmpty(n.nid))
            {
                n.nid = response.nid;
            }
            else
            {
                var plNote = ApplicationDatas.Current.NoteList.FirstOrDefault(x => x.nid == response.nid);
                if (plNote != null)
                    ApplicationDatas.Current.NoteList.Remove(plNote);
            }
            // Uses local time as text, unlike list results, whose times go through
            // ConvertHelper.GetTime.
            n.create_time = DateTime.Now.ToString();
            // The title is the first 50 characters of the content, or all of it if shorter, with
            // CR and LF each turned into a space; for example "Hi\r\nthere" becomes "Hi  there"
            // with two spaces.
            n.title = n.content.Substring(0, n.content.Length > 50 ? 50 : n.content.Length);
            n.title = n.title.Replace("\r", " ");
            n.title = n.title.Replace("\n", " ");
            ApplicationDatas.Current.NoteList.Insert(0, n);
        }

        /// <summary>
        /// 笔记列表回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoteListComplete(object sender, CommonEventArgs e)
        {
            // Stops the popup before any check, so it closes even when the response is an error.
            PopupUtil.Instance.Stop();
            var response = e.Get<NoteListResponse>(BaseEventKeys.Protocol);
            if (!response.CheckResponseAndShowErr())
                return;
            if (response.data == null)
                return;
            // A refresh replaces the notes already held; other loads append.
            if (refresh)
                ApplicationDatas.Current.NoteList.Clear();
            response.data.ForEach(x =>
            {
                // Each note's time is converted and its title has CR and LF replaced, the same
                // title rule CreatNoteComplete uses.
                x.create_time = ConvertHelper.GetTime(x.create_time);
                ApplicationDatas.Current.NoteList.Add(x);
                x.title = x.title.Replace("\r", " ");
                x.title = x.title.Replace("\n", " ");
            });

            // The success tip appears only after a refresh, and the flag is cleared so later page
            // loads append again.
            if (refresh)
            {
                refresh = false;
                PopupUtil.Instance.ShowTip(StringResource.RefreshOk, 0.9, 3000);
            }
        }

        /// <summary>
        /// 删除笔记完成回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeletetNoteComplete(object sender, CommonEventArgs e)
        {
            var response = e.Get<DeleteNoteResponse>(BaseEventKeys.Protocol);
            if (!response.CheckResponseAndShowErr())
                return;
            var n = sender as NoteInfo;
            if (n != null)
            {
                // Removes by object reference: the sender is the NoteInfo fired with DeleteNote.
                ApplicationDatas.Current.NoteList.Remove(n);
            }
        }

        /// <summary>
        /// 登录成功后拉取一次笔记列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoginSucced(object sender, CommonEventArgs e)
        {
            // Guarded by the list count, so repeated logins or GetNoteList calls do not load the
            // first page again on top of existing notes.
            if (ApplicationDatas.Current.NoteList.Count == 0)
                RequstNoteList();
        }


        /// <summary>
        /// 新建笔记事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CreatNote(object sender, CommonEventArgs e)
        {
            // The note arrives under the Protocol key; its own nid decides whether it is created
            // or updated, and empty content sends nothing.
            var note = e.Get<NoteInfo>(BaseEventKeys.Protocol);
            CreateNote(note, note.content, note.nid);
        }


        /// <summary>
        /// Set by RefreshNoteList and cleared by NoteListComplete after a successful load.
        /// </summary>
        private bool refresh;
        private void NextNoteCommend(object sender, CommonEventArgs e)
        {
            // The event sender is handed on as the step string, so it must be "1" or "2" for
            // anything to happen.
            NextNote(sender);
        }

        private void NoteSearchComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            if (!ApplicationService.CheckArgs(e))
                return;
            var response = e.Get<NoteSearchResponse>(BaseEventKeys.Protocol);
            if (!response.CheckResponseAndShowErr())
                return;
            if (response.data == null)
                return;
            // The sender carries the "more" flag that NoteSearch passed through FireEvent; the first
            // search passes none, and its page replaces the results.
            bool more = sender != null && (bool)sender;
            // When no results exist yet, a "more" page replaces them like a first search.
            if (more&&SearchNoteList!=null)
            {
                SearchNoteList.AddRange(response.data);
            }
            else
            {
                SearchNoteList = response.data;
            }
        }

        private void NoteSearchInfo(object sender, CommonEventArgs e)
        {
            if (e == null)
                return;
            // The search text travels under the "info" key; missing or empty text is ignored.
            var info = e.Get<string>("info");
            if (string.IsNullOrEmpty(info))
                return;
            NoteSearch(info);
        }

        private void RefreshNoteList(object sender, CommonEventArgs e)
        {
            // Passes null to the command overload, which does not use its parameter.
            RefreshNoteList(null);
        }
        #endregion
        #region Command Register 命令注册
        public void RegisterCommand()
        {
            // Each command just forwards its binding parameter to the matching private method.
            ItemTapCommand = new ActionCommand<object>(p => ItemTap(p));
            GetNoteListCommand = new ActionCommand<object>(p => GetNoteList(p));
            DeleteNoteCommand = new ActionCommand<object>(p => DeleteNote(p));
            GetNoteDetailCommand = new ActionCommand<object>(p => GetNoteDetail(p));
            RefreshNoteListCommand = new ActionCommand<object>(p => RefreshNoteList(p));
            GetMoreNoteListCommand = new ActionCommand<object>(p => GetMoreNoteList(p));
            NextNoteCommand = new ActionCommand<object>(p => NextNote(p));
            SearchNoteCommand = new ActionCommand<object>(p => SearchNote(p));
            MoreSearchNoteCommand = new ActionCommand<object>(p => MoreSearchNote(p));
        }
        #endregion
        #region Event Register 事件注册和监听
        /// <summary>
        /// 开始监听事件
        /// </summary>
        public void StartEventAccept()
        {
            // Removes any earlier registration of the same handlers before adding them, so calling
            // this again does not attach the same handler twice.
            StopEventAccept();
            EventDispatcher.RegisterHandler(CoreEventKeys.NoteDetailComplete, NoteDetailComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.CreatNoteComplete, CreatNoteComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.NoteListComplete, NoteListComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.DeletetNoteComplete, DeletetNoteComplete);
            EventDispatcher.RegisterHandler(SkyDriveEvent.GetNoteList, LoginSucced);
            EventDispatcher.RegisterHandler(SkyDriveEvent.NewNote, CreatNote);
            EventDispatcher.RegisterHandler(CoreEventKeys.NextNote, NextNoteCommend);
            EventDispatcher.RegisterHandler(CoreEventKeys.NoteSearchComplete, NoteSearchComplete);
            EventDispatcher.RegisterHandler(SkyDriveEvent.NoteSearchInfo, NoteSearchInfo);
            EventDispatcher.RegisterHandler(SkyDriveEvent.RefreshNoteList, RefreshNoteList);
        }

        /// <summary>
        /// 停止监听事件
        /// </summary>
        public void StopEventAccept()
        {
            // Undoes every registration made in StartEventAccept, one key and handler pair for
            // each.
            EventDispatcher.UnRegisterHandler(CoreEventKeys.NoteDetailComplete, NoteDetailComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.CreatNoteComplete, CreatNoteComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.NoteListComplete, NoteListComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DeletetNoteComplete, DeletetNoteComplete);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.GetNoteList, LoginSucced);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.NewNote, CreatNote);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.NextNote, NextNoteCommend);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.NoteSearchComplete, NoteSearchComplete);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.NoteSearchInfo, NoteSearchInfo);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.RefreshNoteList, RefreshNoteList);
        }

        #endregion





        #region functions
        /// <summary>
        /// 请求笔记列表
        /// </summary>
        private void RequstNoteList(String nid = "0", String mark = "0")
        {

            // With the defaults, used by the first load and by refresh, nid is "0";
            // GetMoreNoteList passes the last note's nid instead, and none of the shown callers
            // passes mark.
            var request = new NoteListRequst();
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.mark = mark;
            request.nid = nid;
            EventDispatcher.FireEvent(CoreEventKeys.NoteList, new CommonEventArgs(BaseEventKeys.Protocol, request));

        }

        /// <summary>
        /// 创建SkyNote
        /// </summary>
        /// <param name="content"></param>
        private void CreateNote(NoteInfo info, String content,  String nid = "", String mark = "1")
        {
            // Empty content sends no request, so CreatNoteComplete never runs for it.
            if (string.IsNullOrEmpty(content))
                return;
            var request = new CreatNoteRequst();
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.mark = mark;
            request.nid = nid;
            request.content = content;
            // The NoteInfo goes as the sender so CreatNoteComplete can update and insert that same
            // object.
            EventDispatcher.FireEvent(info, CoreEventKeys.CreatNote, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        private void DeleteNote(NoteInfo info)
        {
            if (info == null)
                return;
            var request = new DeleteNoteRequst();
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.nid = info.nid;
            // The note goes as the sender so DeletetNoteComplete can remove it from the shared
            // list.
            EventDispatcher.FireEvent(info, CoreEventKeys.DeletetNote, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        private void NoteDetail(NoteInfo info)
        {
            if (info == null)
                return;
            var request = new NoteInfoRequst();
            request.user_id = ApplicationDatas.Current.UserInfo.user_id;
            request.source = ApplicationDatas.Current.UserInfo.resource;
            request.nid = info.nid;
            // The note goes as the sender so NoteDetailComplete can write the returned content
            // into it.
            EventDispatcher.FireEvent(info, CoreEventKeys.NoteDetail, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        private void NoteSearch(string q, string nid = null,object sender=null)
        {
            var request = new NoteSearchRequst();
            // The common request fields are filled by ApplicationService.GetRequstBase rather than
            // copied from UserInfo as in the other request builders.
            ApplicationService.GetRequstBase(request);
            request.q = q;
            request.nid = nid;
            // A first search sends a null nid and a null sender; MoreSearchNote passes the last
            // result's nid and true, which NoteSearchComplete reads as the append flag.
            EventDispatcher.FireEvent(sender, CoreEventKeys.NoteSearch, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        #endregion
    }
}
