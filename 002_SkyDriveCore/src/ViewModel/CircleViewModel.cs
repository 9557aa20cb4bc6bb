/*
 * Drives the circle screens: the circle list, each circle's subject (topic) list and search, a
 * subject's content, replies, attached files and resaving those files. Every server call is built
 * here as a protocol request and fired through EventDispatcher with a model object as sender. The
 * answer comes back in a matching *Complete handler that StartEventAccept registers, and that
 * handler writes into the model objects the views bind to. The busy flags getMoreSubjectData,
 * Disposeing and newsubject are shared between the request methods and the handlers. A flag set
 * before a request is cleared when its completion handler runs or when the request is abandoned
 * early.
 */
using System;
using System.Windows;
using ProjectBase.Event;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.mvvm;
using ProjectCore.Protocol;
using ProjectCore.Protocol.Circle;
using ProjectCore.Util;
using ProjectBase.Util;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using System.Collections.ObjectModel;
using ProjectBase.extension;
using System.Collections.Generic;

namespace SkyDriveCore.ViewModel
{
    /// <summary>
    /// View model behind the circle, topic list, topic detail and reply views. The ListViewModel
    /// overrides handle the circle list, and the extra commands handle subjects and replies.
    /// </summary>
    public class CircleViewModel : ListViewModel
    {   
        /// <summary>
        /// The circle the user last tapped. Subject paging, refresh, new subjects and replies all
        /// use it, so it must be set by TapItem before those commands run.
        /// </summary>
        private CircleInfo _currentCircleInfo;

        /// <summary>
        /// A CircleInfo used only to hold search results. TapItem creates it with just the current
        /// circle's Id, so its name stays empty; SubjectListComplete relies on that to tell search
        /// answers apart from real circle answers.
        /// </summary>
        private CircleInfo _subjectSearch;
        
        public CircleInfo CurrentCircleInfo
        {
            get
            {
                return _currentCircleInfo;
            }
            set
            {
                _currentCircleInfo = value;
                RaisePropertyChanged("CurrentCircleInfo");
            }
        }

        /// <summary>
        /// The subject last opened by TapSubjectItem. The content, attachment, resave and reply
        /// commands read it without a null check.
        /// </summary>
        private SubjectInfo _currentSubjectInfo;

        public SubjectInfo CurrentSubjectInfo
        {
            get
            {
                return _currentSubjectInfo;
            }
            set
            {
                _currentSubjectInfo = value;
                RaisePropertyChanged("CurrentSubjectInfo");
            }
        }

        /// <summary>
        /// Stored in ApplicationDatas.Current rather than in a field, so the loaded circle list is
        /// shared application-wide and survives this view model; GetList only fetches when it is
        /// null or empty.
        /// </summary>
        public ObservableCollection<CircleInfo> CircleList
        {
            get
            {
                return ApplicationDatas.Current.CircleList;
            }
            set
            {
                ApplicationDatas.Current.CircleList = value;
                RaisePropertyChanged("CircleList");
            }
        }

        public CircleInfo SubjectSearch
        {
            get
            {
                return _subjectSearch;
            }
            set
            {
                _subjectSearch = value;
                RaisePropertyChanged("SubjectSearch");
            }
        }


        /// <summary>
        /// Subject and reply commands; RegisterCommand creates each one as a lambda that forwards
        /// to the protected method of the same name.
        /// </summary>
        public ActionCommand<object> TapSubjectItemCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> NewSubjectCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> DeleteSubjectCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> RefreshSubjectListCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> MoreSubjectDataCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> SearchSubjectCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> MoreSearchSubjectDataCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> GetSubjectAffixFileListCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> ResaveSubjectAffixFileListCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> GetSubjectReplyListCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> RefreshSubjectReplyListCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> MoreSubjectReplyDataCommand
        {
            get;
            private set;
        }
        
        public ActionCommand<object> NewSubjectReplyDataCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// The command parameter is an ExCommandParameter whose Sender is the tapped element; the
        /// circle is taken from that element's DataContext, and any other DataContext type is
        /// ignored.
        /// </summary>
        protected override void TapItem(object p)
        {
            CircleInfo info = null;

            FrameworkElement s = (p as ExCommandParameter).Sender as FrameworkElement;
            object obj = s.DataContext;
            if (obj is CircleInfo)
            {
                info = obj as CircleInfo;
            }

            if (info == null)
            {
                return;
            }

            CurrentCircleInfo = info;
            // A fresh search holder for each circle tapped, so results from a previous circle's
            // search are not shown under the new one.
            SubjectSearch = new CircleInfo();
            SubjectSearch.Id = CurrentCircleInfo.Id;
            // Subjects are fetched only the first time a circle is opened; later taps reuse the
            // cached list until a refresh.
            if (CurrentCircleInfo.Subjects == null)
            {
                GetSubjectList(CurrentCircleInfo);
            }
            
            // Navigation is raised right away and does not wait for the subject list; the list
            // fills in when SubjectListComplete runs.
            EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.TopicListView));
        }

        protected override void NewItem(object p)
        {
        }

        protected override void DeleteItem(object p)
        {
        }

        protected override void EditItem(object p)
        {
        }
        protected override void SearchItem(object p)
        {
        }
        /// <summary>
        /// Only requests circles when nothing is cached, so repeated visits do not refetch; use
        /// RefreshList to force a reload.
        /// </summary>
        protected override void GetList(object p)
        {
            if (CircleList == null || CircleList.Count == 0)
            {
                GetCircleList();
            }
        }

        protected override void MoreData(object p)
        {
        }

        /// <summary>
        /// Set while a circle list refresh is in flight so repeated refresh commands send only one
        /// request; CircleListComplete clears it whatever the outcome.
        /// </summary>
        private bool Disposeing = false;

        protected override void RefreshList(object p)
        {
            if (Disposeing)
            {
                return;
            }
            Disposeing = true;
            PopupUtil.Instance.ShowMessageLoading(StringResource.Refreshing);
            GetCircleList();
        }

        /// <summary>
        /// Unlike TapItem, the subject comes from the command's Parameter, not from the sender's
        /// DataContext.
        /// </summary>
        protected void TapSubjectItem(object p)
        {
            SubjectInfo info = (p as ExCommandParameter).Parameter as SubjectInfo;
            if (info == null)
            {

                return;

            }
            CurrentSubjectInfo = info;
            // Content is requested on every tap, not cached, so reopening a subject always reloads
            // it.
            GetSubjectContent(CurrentSubjectInfo, CurrentCircleInfo);

            EventDispatcher.NavigationEvent(null, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.TopicDetail));
        }


        protected void NewSubject(object p)
        {


        }

        protected void DeleteSubject(object p)
        {

        }

        /// <summary>
        /// Runs only with a circle selected, no refresh pending on that circle and no other subject
        /// or reply request holding getMoreSubjectData. The circle's refresh flag tells
        /// SubjectListComplete to replace the list instead of appending.
        /// </summary>
        protected void RefreshSubjectList(object p)
        {
            if (CurrentCircleInfo != null && !CurrentCircleInfo.refresh && !getMoreSubjectData)
            {
                CurrentCircleInfo.refresh = true;
                getMoreSubjectData = true;
                // After a new subject is created the loading popup is skipped, so the creation tip
                // shown by NewSubjectComplete stays on screen.
                if (!newsubject)
                {
                    PopupUtil.Instance.ShowMessageLoading(StringResource.Refreshing);
                }
                // When more than one page is loaded, the whole loaded range is fetched again in
                // one request so the user keeps their scroll depth. For example, 60 cached
                // subjects gives start 0 and page_size 60; 20 or fewer uses the default page of
                // 20.
                if (CurrentCircleInfo.Subjects != null && CurrentCircleInfo.Subjects.Count > 20)
                {
                    GetSubjectList(CurrentCircleInfo, 0, null, CurrentCircleInfo.Subjects.Count);
                }
                else
                {
                    GetSubjectList(CurrentCircleInfo);
                }
            }
        }

        /// <summary>
        /// Shared busy lock for subject paging, search paging, reply loading, new subjects, replies
        /// and resaving. One request of these kinds runs at a time, and each completion handler, or
        /// the early-return branch, clears it.
        /// </summary>
        private bool getMoreSubjectData = false;

        /// <summary>
        /// True between a successful NewSubjectComplete and the next circle SubjectListComplete.
        /// While set, the refresh popup and the RefreshOk tip are suppressed.
        /// </summary>
        private bool newsubject = false;

        /// <summary>
        /// Loads the next page only when the loaded count is a positive multiple of 20, since a
        /// short last page means the server has nothing further. For example, 40 subjects requests
        /// start 40; 35 or 0 sends nothing and releases the lock at once.
        /// </summary>
        protected void MoreSubjectData(object p)
        {
            if (getMoreSubjectData)
            {
                return;
            }
            getMoreSubjectData = true;
            int tcount = CurrentCircleInfo.Subjects == null ? 0 : CurrentCircleInfo.Subjects.Count;
            if (tcount > 0 && tcount % 20 == 0)
            {
                GetSubjectList(CurrentCircleInfo, CurrentCircleInfo.Subjects.Count);
                PopupUtil.Instance.ShowMessageLoading(StringResource.GetMoreDataing);
            }
            else
            {
                getMoreSubjectData = false;
            }
        }

        /// <summary>
        /// The search key is the string in ExCommandParameter.Parameter; an empty key sends
        /// nothing. The refresh flag makes the answer replace any earlier results.
        /// </summary>
        protected void SearchSubject(object p)
        {
            if (p == null)
            {
                return;
            }
            string key = (p as ExCommandParameter).Parameter as string;
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            SubjectSearch.refresh = true;
            GetSubjectList(SubjectSearch, 0, key);
        }

        /// <summary>
        /// Same paging rule as MoreSubjectData, applied to the search holder. Each further page
        /// keeps no query, because GetSubjectList is called here without the key.
        /// </summary>
        protected void MoreSearchSubjectData(object p)
        {
            if (getMoreSubjectData)
            {
                return;
            }
            getMoreSubjectData = true;
            int tcount = SubjectSearch.Subjects == null ? 0 : SubjectSearch.Subjects.Count;
            if (tcount > 0 && tcount % 20 == 0)
            {
                GetSubjectList(SubjectSearch, SubjectSearch.Subjects.Count);
                PopupUtil.Instance.ShowMessageLoading(StringResource.GetMoreDataing);
            }
            else
            {
                getMoreSubjectData = false;
            }
        }

        /// <summary>
        /// Attached files are fetched once per subject; after SubjectAffixFileListComplete sets
        /// AffixFiles, later calls do nothing.
        /// </summary>
        protected void GetSubjectAffixFileList(object p)
        {
            if (CurrentSubjectInfo.AffixFiles == null)
            {
                GetSubjectAffixFileList(CurrentSubjectInfo, CurrentCircleInfo);
            }
        }

        /// <summary>
        /// Takes the shared lock before resaving. ResaveSubjectAffixFile releases it when it
        /// returns early, and ResaveSubjectAffixFileComplete releases it otherwise.
        /// </summary>
        protected void ResaveSubjectAffixFileList(object p)
        {
            if (getMoreSubjectData)
            {
                return;
            }
            getMoreSubjectData = true;
            ResaveSubjectAffixFile(CurrentSubjectInfo, CurrentCircleInfo);
        }

        /// <summary>
        /// Replies are fetched only when none are cached, but navigation happens every time, with
        /// the subject passed as the navigation sender.
        /// </summary>
        protected void GetSubjectReplyList(object p)
        {
            if (CurrentSubjectInfo.SubjectReplies == null)
            {
                GetReplieList(CurrentSubjectInfo, CurrentCircleInfo);
            }
            EventDispatcher.NavigationEvent(CurrentSubjectInfo, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.RespondTopicView));
        }

        /// <summary>
        /// Works like RefreshSubjectList: ReplieRefresh makes ReplieListComplete replace the list,
        /// and more than 20 cached replies are reloaded as one request starting at 0 sized to the
        /// cached count.
        /// </summary>
        protected void RefreshSubjectReplyList(object p)
        {
            if (CurrentSubjectInfo != null && !getMoreSubjectData)
            {
                CurrentSubjectInfo.ReplieRefresh = true;
                getMoreSubjectData = true;
                PopupUtil.Instance.ShowMessageLoading(StringResource.Refreshing);
                if (CurrentSubjectInfo.SubjectReplies != null && CurrentSubjectInfo.SubjectReplies.Count > 20)
                {
                    GetReplieList(CurrentSubjectInfo, CurrentCircleInfo, 0, CurrentSubjectInfo.SubjectReplies.Count);
                }
                else
                {
                    GetReplieList(CurrentSubjectInfo, CurrentCircleInfo);
                }
            }
        }

        /// <summary>
        /// Same paging rule as subjects: only a positive multiple of 20 cached replies asks for
        /// more, starting at the cached count; otherwise the lock is released.
        /// </summary>
        protected void MoreSubjectReplyData(object p)
        {
            if (getMoreSubjectData)
            {
                return;
            }
            getMoreSubjectData = true;
            int tcount = CurrentSubjectInfo.SubjectReplies == null ? 0 : CurrentSubjectInfo.SubjectReplies.Count;
            if (tcount > 0 && tcount % 20 == 0)
            {
                GetReplieList(CurrentSubjectInfo, CurrentCircleInfo, CurrentSubjectInfo.SubjectReplies.Count);
                PopupUtil.Instance.ShowMessageLoading(StringResource.GetMoreDataing);
            }
            else
            {
                getMoreSubjectData = false;
            }
        }

        protected void NewSubjectReplyData(object p)
        {
            


        }


        /// <summary>
        /// Registers a completion handler for each request type fired below, plus the app-level
        /// events that create subjects, send replies, search and reload the circle list.
        /// </summary>
        protected override void StartEventAccept()
        {
            // Unregisters first so calling StartEventAccept again replaces the registrations
            // rather than adding a second copy of each handler.
            StopEventAccept();
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, CoreEventKeys.CircleListComplete, CircleListComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, CoreEventKeys.SubjectListComplete, SubjectListComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, CoreEventKeys.SubjectContentComplete, SubjectContentComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, CoreEventKeys.ReplieListComplete, ReplieListComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, CoreEventKeys.NewSubjectComplete, NewSubjectComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, CoreEventKeys.ReplySubjectComplete, ReplySubjectComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, CoreEventKeys.SubjectAffixFileListComplete, SubjectAffixFileListComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, CoreEventKeys.ResaveSubjectAffixFileComplete, ResaveSubjectAffixFileComplete);
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, SkyDriveEvent.NewSubjectInfo, NewSubjectInfo);
            EventDispatcher.RegisterHandler(CoreEventKeys.Circle, SkyDriveEvent.ReplySubjectInfo, ReplySubjectInfo);
            EventDispatcher.RegisterHandler(SkyDriveEvent.GetCircleRootList, GetCircleRootList);
            EventDispatcher.RegisterHandler(SkyDriveEvent.RefreshCircleRootList, RefreshCircleRootList);
            EventDispatcher.RegisterHandler(SkyDriveEvent.CommentReplySubject, CommentReplySubject);
            EventDispatcher.RegisterHandler(SkyDriveEvent.SubjectSearchInfo, SubjectSearchInfo);
        }

        protected override void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, CoreEventKeys.CircleListComplete, CircleListComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, CoreEventKeys.SubjectListComplete, SubjectListComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, CoreEventKeys.SubjectContentComplete, SubjectContentComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, CoreEventKeys.ReplieListComplete, ReplieListComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, CoreEventKeys.NewSubjectComplete, NewSubjectComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, CoreEventKeys.ReplySubjectComplete, ReplySubjectComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, CoreEventKeys.SubjectAffixFileListComplete, SubjectAffixFileListComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, CoreEventKeys.ResaveSubjectAffixFileComplete, ResaveSubjectAffixFileComplete);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, SkyDriveEvent.NewSubjectInfo, NewSubjectInfo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Circle, SkyDriveEvent.ReplySubjectInfo, ReplySubjectInfo);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.GetCircleRootList, GetCircleRootList);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.RefreshCircleRootList, RefreshCircleRootList);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.CommentReplySubject, CommentReplySubject);
            EventDispatcher.UnRegisterHandler(SkyDriveEvent.SubjectSearchInfo, SubjectSearchInfo);
        }

        /// <summary>
        /// Builds each subject and reply command after the base class registers the list commands;
        /// the commands stay null until this runs.
        /// </summary>
        protected override void RegisterCommand()
        {
            base.RegisterCommand();
            TapSubjectItemCommand = new ActionCommand<object>((p) =>
                {
                    TapSubjectItem(p);
                }
            );
            NewSubjectCommand = new ActionCommand<object>((p) =>
                {
                    NewSubject(p);
                }
            );
            DeleteSubjectCommand = new ActionCommand<object>((p) =>
                {
                    DeleteSubject(p);
                }
            );
            RefreshSubjectListCommand = new ActionCommand<object>((p) =>
                {
                    RefreshSubjectList(p);
                }
            );
            MoreSubjectDataCommand = new ActionCommand<object>((p) =>
                {
                    MoreSubjectData(p);
                }
            );
            SearchSubjectCommand = new ActionCommand<object>((p) =>
                 {
                     SearchSubject(p);
                 }
            );
            MoreSearchSubjectDataCommand = new ActionCommand<object>((p) =>
                 {
                     MoreSearchSubjectData(p);
                 }
            );
            GetSubjectAffixFileListCommand = new ActionCommand<object>((p) =>
                {
                    GetSubjectAffixFileList(p);
                }
            );
            ResaveSubjectAffixFileListCommand = new ActionCommand<object>((p) =>
                {
                    ResaveSubjectAffixFileList(p);
                }
            );
            GetSubjectReplyListCommand = new ActionCommand<object>((p) =>
                {
                    GetSubjectReplyList(p);
                }
            );
            RefreshSubjectReplyListCommand = new ActionCommand<object>((p) =>
                {
                    RefreshSubjectReplyList(p);
                }
            );
            MoreSubjectReplyDataCommand = new ActionCommand<object>((p) =>
                {
                    MoreSubjectReplyData(p);
                }
            );
            NewSubjectReplyDataCommand = new ActionCommand<object>((p) =>
                 {
                     NewSubjectReplyData(p);
                 }
            );
        }

        /// <summary>
        /// The loading popup is stopped and the refresh guard released before the response is
        /// checked, so an error answer still ends the refresh.
        /// </summary>
        private void CircleListComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            if(Disposeing)
            {
                Disposeing = false;
            }
            CircleListResponse response = e.Get<CircleListResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {
                return;
            }

            if (response.data == null)
            {
                return;
            }
           
            // Goes through the property setter, so the list is stored in ApplicationDatas and the
            // view is notified of the new collection.
            CircleList = response.data;
           
            
        }

        /// <summary>
        /// Handles answers for both real circles and the search holder; the sender is the
        /// CircleInfo that GetSubjectList fired with.
        /// </summary>
        private void SubjectListComplete(object sender, CommonEventArgs e)
        {
            if (!newsubject)
            {
                PopupUtil.Instance.Stop();
            }
            // Cleared before the response is checked so that a failed request does not leave
            // paging locked. A failed or empty reply also ends the circle's refresh, so that a
            // later refresh is sent.
            getMoreSubjectData = false;
            SubjectListResponse response = e.Get<SubjectListResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {
                if (sender is CircleInfo) (sender as CircleInfo).refresh = false;
                return;
            }

            if (response.data == null)
            {
                if (sender is CircleInfo) (sender as CircleInfo).refresh = false;
                return;
            }
            
            CircleInfo  info = sender as CircleInfo;
            if (info == null)
            {
                return;
            }

            // Timestamps are converted to display strings before the items reach the bound list.
            foreach (SubjectInfo subjectinfo in response.data)
            {
                subjectinfo.create_time_s = ConvertHelper.GetTime(subjectinfo.create_time);
                subjectinfo.update_time_s = ConvertHelper.GetTime(subjectinfo.update_time);
            }

            // A pending refresh or an empty cache replaces the list; otherwise the page is a
            // "more" page and is appended.
            if (info.refresh || info.Subjects == null)
            {
                if (info.refresh)
                {
                    info.refresh = false;
                    // An empty name marks the search holder. Real circles get the RefreshOk tip,
                    // or have newsubject cleared after a creation; searches only show NoSearch
                    // when nothing matched.
                    if (!string.IsNullOrEmpty(info.name))
                    {
                        if (!newsubject)
                        {
                            PopupUtil.Instance.ShowTip(StringResource.RefreshOk, 0.9, 3000);
                        }
                        else
                        {
                            newsubject = false;
                        }
                    }
                    else 
                    {
                        if (response.data.Count == 0)
                        {
                            PopupUtil.Instance.ShowTip(StringResource.NoSearch, 0.9, 3000);
                        }
                    }
                }
                info.Subjects = response.data;
            }
            else
            {
                info.Subjects.AddRange(response.data);
            }
            
            
        }
        /// <summary>
        /// Fills the tapped subject's body and attachment summary; the sender is the SubjectInfo
        /// passed by GetSubjectContent.
        /// </summary>
        private void SubjectContentComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            getMoreSubjectData = false;
            SubjectContentResponse response = e.Get<SubjectContentResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {
                return;
            }

            SubjectInfo info = sender as SubjectInfo;
            if (info == null)
            {
                return;
            }

            // Appends the user's source, user_id and a method marker as further query parameters.
            // A content_url of "p?t=1" becomes "p?t=1&source=…&user_id=…&method=subjectContent".
            response.content_url = response.content_url + "&source=" + ApplicationDatas.Current.UserInfo.resource + "&user_id=" + ApplicationDatas.Current.UserInfo.user_id + "&method=subjectContent";

            info.content_url = response.content_url;
            info.Content = response.content;
            info.attachment_count = response.attachment_count;
            info.attachment_id = response.attachment_id;
            info.attachment_size = response.attachment_size;
            // Keeps the raw attachment_size and stores a display form from ConvertHelper.GetSize
            // in AttachmentSize.
            info.AttachmentSize = ConvertHelper.GetSize(info.attachment_size);


        }
        /// <summary>
        /// Stores a page of replies on the sender SubjectInfo, replacing or appending with the same
        /// rule as subjects.
        /// </summary>
        private void ReplieListComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            getMoreSubjectData = false;
            ReplieListResponse response = e.Get<ReplieListResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {
                return;
            }

            if (response.replies == null)
            {
                return;
            }

            SubjectInfo info = sender as SubjectInfo;
            if (info == null)
            {
                return;
            }

            // Each reply's timestamp and each nested comment's timestamp are converted, since
            // comments are SubjectReplieInfo items inside the reply.
            foreach (SubjectReplieInfo reply in response.replies)
            {
                reply.create_time_s = ConvertHelper.GetTime(reply.create_time);
                if (reply.comments != null)
                {
                    foreach (SubjectReplieInfo comment in reply.comments)
                    {
                        comment.create_time_s = ConvertHelper.GetTime(comment.create_time);
                    }
                }
            }
            if (info.ReplieRefresh || info.SubjectReplies == null)
            {
                info.SubjectReplies = response.replies;
                if (info.ReplieRefresh)
                {
                    info.ReplieRefresh = false;
                }
            }
            else
            {
                info.SubjectReplies.AddRange(response.replies);
            }
            // ReplieTotal always takes the server's total, even on appended pages.
            info.ReplieTotal = response.total;
            // Fires NotifyReplySubjectList with the updated reply list as sender, so listeners can
            // update their view of it.
            EventDispatcher.FireEvent(info.SubjectReplies, SkyDriveEvent.NotifyReplySubjectList, null);
        }
        /// <summary>
        /// On success, newsubject is set before RefreshSubjectList so that refresh skips its popup
        /// and the creation tip stays. getMoreSubjectData is cleared first so the refresh is not
        /// blocked by its own lock.
        /// </summary>
        private void NewSubjectComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            getMoreSubjectData = false;
            NewSubjectResponse response = e.Get<NewSubjectResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {
                return;
            }
            PopupUtil.Instance.ShowTip(StringResource.SubjectCreateSucces, 0.9, 3000);
            newsubject = true;
            RefreshSubjectList(null);
        }
        /// <summary>
        /// After a sent reply, the reply list is refreshed. The sender is the placeholder
        /// SubjectReplieInfo from ReplySubject, which receives the server's reply_id.
        /// </summary>
        private void ReplySubjectComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            getMoreSubjectData = false;
            ReplySubjectResponse response = e.Get<ReplySubjectResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {
                return;
            }
            PopupUtil.Instance.ShowTip(StringResource.SendSucces, 0.9, 3000);
            RefreshSubjectReplyList(null);
            SubjectReplieInfo info = sender as SubjectReplieInfo;
            if (info == null)
            {
                return;
            }
            info.Id = response.reply_id;

        }
        /// <summary>
        /// Stores the subject's attached files once they arrive. It does not touch
        /// getMoreSubjectData, because GetSubjectAffixFileList never takes that lock.
        /// </summary>
        private void SubjectAffixFileListComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            SubjectAffixFileListResponse response = e.Get<SubjectAffixFileListResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {
                return;
            }

            if (response.data == null)
            {
                return;
            }

            SubjectInfo info = sender as SubjectInfo;
            if (info == null)
            {
                return;
            }
            foreach (AffixFileInfo file in response.data)
            {
                // file_size is overwritten in place with its display form from
                // ConvertHelper.GetSize.
                file.file_size = ConvertHelper.GetSize(file.file_size);
            }
            info.AffixFiles = response.data;


        }
        /// <summary>
        /// Reports the resave outcome. A file whose state is false is listed as "name msg", one
        /// line each, and if none failed the FileResaved tip is shown.
        /// </summary>
        private void ResaveSubjectAffixFileComplete(object sender, CommonEventArgs e)
        {
            PopupUtil.Instance.Stop();
            getMoreSubjectData = false;
            ResaveSubjectAffixFileResponse response = e.Get<ResaveSubjectAffixFileResponse>(BaseEventKeys.Protocol);
            if (!ProtocolUtil.CheckResponseAndShowErr(response))
            {

                return;
            }

            if (response.data == null)
            {
                return;
            }

            string tresavefail = "";
            foreach (AffixFileResponseInfo ainfo in response.data)
            {
                if (ainfo.state == false)
                {
                    tresavefail += ainfo.file_name + " " + ainfo.msg + "\n";
                }
            }
            if (string.IsNullOrEmpty(tresavefail))
            {
                PopupUtil.Instance.ShowTip(StringResource.FileResaved, 0.9, 3000);
            }
            else
            {
                // Drops the trailing newline added after the last failed file.
                PopupUtil.Instance.ShowTip(tresavefail.Substring(0, tresavefail.Length - 1), 0.9, 3000);
            }
        }
        /// <summary>
        /// Handles the compose view's new-subject event and reads title, content, a "piclist" of
        /// pictures and an "affixfiles" list of attached files from the event arguments.
        /// </summary>
        private void NewSubjectInfo(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            string content = e.Get<string>("content");

            string title = e.Get<string>("title");


            string sha1 = null;
            string pickcode = null;
            List<SdFileInfo> piclist = e.Get<List<SdFileInfo>>("piclist");
            // Picture sha1s and pick codes are joined with commas. Two pictures with sha1 "a" and
            // "b" give "a,b," and then "a,b". With no pictures both stay null, so the request
            // carries null rather than an empty string.
            if (piclist != null && piclist.Count > 0)
            {
                foreach (SdFileInfo pic in piclist)
                {
                    sha1 += pic.sha1 + ",";
                    pickcode += pic.pick_code + ",";
                }
                if (!string.IsNullOrEmpty(sha1))
                {
                    sha1 = sha1.Substring(0, sha1.Length - 1);
                    pickcode = pickcode.Substring(0, pickcode.Length - 1);
                }
            }
            string file_id = null;
            string aid = null;
            string cid = null;
            // Attached files are joined the same way into three parallel comma lists of Id,
            // area_id and category_id, all in the same order.
            List<SdFileInfo> files = e.Get<List<SdFileInfo>>("affixfiles");
            if (files != null && files.Count > 0)
            {
                foreach (SdFileInfo pinfo in files)
                {
                    file_id += pinfo.Id + ",";
                    aid += pinfo.area_id + ",";
                    cid += pinfo.category_id + ",";
                }
                if (!string.IsNullOrEmpty(file_id))
                {
                    file_id = file_id.Substring(0, file_id.Length - 1);
                    aid = aid.Substring(0, aid.Length - 1);
                    cid = cid.Substring(0, cid.Length - 1);
                }
            }
            PopupUtil.Instance.ShowMessageLoading(StringResource.SubjectCreating);
            // Posts into CurrentCircleInfo, so a circle must already be selected.
            NewSubject(CurrentCircleInfo, title, content, sha1, pickcode, file_id, aid, cid);
        }


        /// <summary>
        /// Handles the compose view's reply event and builds the picture lists the same way as
        /// NewSubjectInfo before replying to the current subject.
        /// </summary>
        private void ReplySubjectInfo(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            string content = e.Get<string>("content");

         
            string sha1 = null;
            string pickcode = null;
            List<SdFileInfo> piclist = e.Get<List<SdFileInfo>>("piclist");
            if (piclist != null && piclist.Count > 0)
            {
                foreach (SdFileInfo pic in piclist)
                {
                    sha1 += pic.sha1 + ",";
                    pickcode += pic.pick_code + ",";
                }
                if (!string.IsNullOrEmpty(sha1))
                {
                    sha1 = sha1.Substring(0, sha1.Length - 1);
                    pickcode = pickcode.Substring(0, pickcode.Length - 1);
                }
            }
            ReplySubject(CurrentSubjectInfo, CurrentCircleInfo, content, sha1, pickcode);

        }

        /// <summary>
        /// App-level event entry to GetList, which loads circles only when none are cached.
        /// </summary>
        private void GetCircleRootList(object sender, CommonEventArgs e)
        {
            GetList(null);
        }

        /// <summary>
        /// App-level event entry to RefreshList, subject to its in-flight guard.
        /// </summary>
        private void RefreshCircleRootList(object sender, CommonEventArgs e)
        {
            RefreshList(null);
        }

        /// <summary>
        /// Forwards the event's sender, the item being commented on, as the sender of navigation to
        /// the comment view.
        /// </summary>
        private void CommentReplySubject(object sender, CommonEventArgs e)
        {
            EventDispatcher.NavigationEvent(sender, new CommonEventArgs(BaseEventKeys.NavigateKey, NavigaitonEventKeys.CommentTopicView));
        }

        /// <summary>
        /// Event form of SearchSubject, with the key read from "info"; it also needs SubjectSearch
        /// to exist, so a circle must have been tapped first.
        /// </summary>
        private void SubjectSearchInfo(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            string key = e.Get<string>("info");
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            SubjectSearch.refresh = true;
            GetSubjectList(SubjectSearch, 0, key);
        }
        /// <summary>
        /// Fired with a null sender, because CircleListComplete ignores its sender and writes to
        /// CircleList directly.
        /// </summary>
        private void GetCircleList()
        {
            CircleListRequst request = new CircleListRequst();
            ApplicationService.GetRequstBase(request);
            EventDispatcher.FireEvent(null, CoreEventKeys.Circle, CoreEventKeys.CircleList, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        /// <summary>
        /// Defaults request the first page of 20 with no query. sort is set only when given, so
        /// otherwise the request keeps whatever GetRequstBase or its constructor left there.
        /// </summary>
        private void GetSubjectList(CircleInfo info, int start = 0, string query_condition = null, int page_size = 20, string sort = null)
        {
            SubjectListRequst request = new SubjectListRequst();
            ApplicationService.GetRequstBase(request);
            request.gid = info.Id;
            request.start = start;
            request.query_condition = query_condition;
            request.page_size = page_size;
            if (!string.IsNullOrEmpty(sort))
            {
                request.sort = sort;
            }
            // The circle is passed as the event sender, and SubjectListComplete reads the same
            // CircleInfo back as the list to fill.
            EventDispatcher.FireEvent(info, CoreEventKeys.Circle, CoreEventKeys.SubjectList, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        private void GetSubjectContent(SubjectInfo subtid, CircleInfo cirinfo)
        {
            SubjectContentRequst request = new SubjectContentRequst();
            ApplicationService.GetRequstBase(request);
            request.gid = cirinfo.Id;
            request.tid = subtid.Id;
            EventDispatcher.FireEvent(subtid, CoreEventKeys.Circle, CoreEventKeys.SubjectContent, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        /// <summary>
        /// Shows its own loading popup on every call; ReplieListComplete stops it.
        /// </summary>
        private void GetReplieList(SubjectInfo subtid, CircleInfo cirinfo, int start = 0, int page_size = 20)
        {
            PopupUtil.Instance.ShowMessageLoading(StringResource.GetDataing);
            ReplieListRequst request = new ReplieListRequst();
            ApplicationService.GetRequstBase(request);
            request.gid = cirinfo.Id;
            request.tid = subtid.Id;
            request.start = start;
            request.page_size = page_size;
            EventDispatcher.FireEvent(subtid, CoreEventKeys.Circle, CoreEventKeys.ReplieList, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        /// <summary>
        /// The subject request is fired with a new, empty SubjectInfo as sender; NewSubjectComplete
        /// does not read its sender.
        /// </summary>
        private void NewSubject(CircleInfo info, string title, string content, string sha1 = null, string pickcode = null, string file_id = null, string aid = null, string cid = null)
        {
            NewSubjectRequst request = new NewSubjectRequst();
            ApplicationService.GetRequstBase(request);
            request.gid = info.Id;
            request.title = title;
            request.content = content;
            request.sha1 = sha1;
            request.pickcode = pickcode;
            request.file_id = file_id;
            request.aid = aid;
            request.cid = cid;

            SubjectInfo tsinfo = new SubjectInfo();
            EventDispatcher.FireEvent(tsinfo, CoreEventKeys.Circle, CoreEventKeys.NewSubject, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        /// <summary>
        /// The new SubjectReplieInfo sent as sender is the object that ReplySubjectComplete later
        /// gives the server's reply_id.
        /// </summary>
        private void ReplySubject(SubjectInfo subtid, CircleInfo cirinfo, string content, string sha1 = null, string pickcode = null)
        {
            ReplySubjectRequst request = new ReplySubjectRequst();
            ApplicationService.GetRequstBase(request);
            request.content = content;
            request.gid = cirinfo.Id;
            request.tid = subtid.Id;
            request.sha1 = sha1;
            SubjectReplieInfo tinfo = new SubjectReplieInfo();
            EventDispatcher.FireEvent(tinfo, CoreEventKeys.Circle, CoreEventKeys.ReplySubject, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        /// <summary>
        /// The request names the subject's creator and attachment_id together with the circle and
        /// subject ids, and the subject is sent as the sender that receives the file list.
        /// </summary>
        private void GetSubjectAffixFileList(SubjectInfo subtid, CircleInfo cirinfo)
        {
            SubjectAffixFileListRequst request = new SubjectAffixFileListRequst();
            ApplicationService.GetRequstBase(request);
            request.author_uid = subtid.creator_id;
            request.attachment_id = subtid.attachment_id;

            request.gid = cirinfo.Id;
            request.tid = subtid.Id;
            EventDispatcher.FireEvent(subtid, CoreEventKeys.Circle, CoreEventKeys.SubjectAffixFileList, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }
        /// <summary>
        /// Nothing is sent, and the shared lock is released, when there is no subject or no
        /// attached files, or when the subject was created by the current user. The last case shows
        /// the NotResaved tip.
        /// </summary>
        private void ResaveSubjectAffixFile(SubjectInfo subtid, CircleInfo cirinfo, object sender = null)
        {
            if (subtid == null || subtid.AffixFiles == null || subtid.AffixFiles.Count == 0)
            {
                getMoreSubjectData = false;
                return;
            }
            if (subtid.creator_id == ApplicationDatas.Current.UserInfo.user_id)
            {
                PopupUtil.Instance.ShowTip(StringResource.NotResaved, 0.9, 3000);
                getMoreSubjectData = false;
                return;
            }
            ResaveSubjectAffixFileRequst request = new ResaveSubjectAffixFileRequst();
            ApplicationService.GetRequstBase(request);
            string tfile_id = "";
            string tpickcodes = "";
            // File ids and pick codes are joined with commas in the same order, and each list is
            // trimmed of its trailing comma. Files "1" and "2" give file_id "1,2".
            foreach (AffixFileInfo file in subtid.AffixFiles)
            {
                tfile_id += file.file_id + ",";
                tpickcodes += file.pickcode + ",";
            }
            if (!string.IsNullOrEmpty(tfile_id))
            {
                request.file_id = tfile_id.Substring(0, tfile_id.Length - 1);
            }
            if (!string.IsNullOrEmpty(tpickcodes))
            {
                request.pickcodes = tpickcodes.Substring(0, tpickcodes.Length - 1);
            }
            request.gid = cirinfo.Id;
            request.tid = subtid.Id;
            PopupUtil.Instance.ShowMessageLoading(StringResource.Resaving);
            EventDispatcher.FireEvent(subtid, CoreEventKeys.Circle, CoreEventKeys.ResaveSubjectAffixFile, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

        /// <summary>
        /// Fires a category list request for the circle, with an optional sender passed through to
        /// the event.
        /// </summary>
        private void GetCategorieList(CircleInfo cirinfo, object sender = null)
        {
            CategorieListRequst request = new CategorieListRequst();
            ApplicationService.GetRequstBase(request);
            request.gid = cirinfo.Id;
            EventDispatcher.FireEvent(sender, CoreEventKeys.Circle, CoreEventKeys.CategorieList, new CommonEventArgs(BaseEventKeys.Protocol, request));
        }

    }
}
