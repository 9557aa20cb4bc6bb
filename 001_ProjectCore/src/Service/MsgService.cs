/*
 * Singleton that maps message-related request events to HTTP calls through NetServiceBase.
 * Building Current only subscribes to LoginSucced, and each login success stops and then restarts
 * all ten service registrations, so the message, unread-count, topic and attachment request events
 * are wired only after a login. Each registration ties a request event key to a URL, an HTTP verb
 * and a completion event key. GetSysMsgInfo is the exception: its reply first passes through
 * ResponseSysInfo, which rewrites the body, and is then deserialized and fired as
 * GetSysMsgInfoComplete.
 */
namespace ProjectCore.Service
{
    using ProjectBase.Event;
    using ProjectBase.net;
    using ProjectBase.Util;
    using ProjectCore.Config;
    using ProjectCore.Event;
    using ProjectCore.Model;
    using ProjectCore.Protocol.Msg;
    using ProjectCore.Util;
    using System;
    using System.Text.RegularExpressions;

    /// <summary>
    /// 消息服务
    /// </summary>
    public class MsgService : NetServiceBase
    {
        /// <summary>
        /// Single shared instance, created once by the static constructor.
        /// </summary>
        public static readonly MsgService Current;

        static MsgService()
        {
            Current = new MsgService();    
        }

        /// <summary>
        /// Private, so Current is the only instance; it subscribes to LoginSucced and registers no
        /// service yet.
        /// </summary>
        private MsgService()
        {
            StartEvent();
        }
        
        //接受临时消息添加朋友
        //处理消息
        public void ResponseSysInfo(object sender, CommonEventArgs e)
        {
            // Turns the first "body":{...} object into a display string before normal
            // deserialization. Example: user_name "a" and message "hi" become "body":"a
            // 加您为好友\r\nhi", written as a JSON string, so quotes in it are escaped. The
            // non-greedy match ends at the first "}". If anything throws, Data keeps its original
            // text, and the response event fires either way.
            HttpEngineResult  callBackResult = e.Get<HttpEngineResult>(BaseEventKeys.RequstComplete);
            if (callBackResult.Data != null)
            {
                try
                {
                    // With no match, indexing mc[0] throws, which is how a reply without a body
                    // object passes on unchanged.
                    MatchCollection mc = Regex.Matches(callBackResult.Data, @"""body"":{.+?}");
                    string bodyjson = mc[0].Value;
                    if (!string.IsNullOrEmpty(bodyjson))
                    {
                        // Skips past the first ':' so only the {...} object is deserialized, not
                        // the "body" key.
                        SysFriend body = SerializerHelper.Deserialize<SysFriend>(bodyjson.Substring(bodyjson.IndexOf(":")+1));
                        string confstr = body.user_name + " 加您为好友\r\n" + body.message;
                       
                        // string.Replace swaps every occurrence of the matched text, not only the
                        // first.
                        callBackResult.Data = callBackResult.Data.Replace(bodyjson, @"""body"":" + SerializerHelper.Serialize(confstr));
                    }
                }
                catch (Exception)
                {
                   
                }
            }
            
            // Also runs when Data is null; Response then fires GetSysMsgInfoComplete carrying
            // NetErr instead of a result.
            Response<SysMsgInfoResponse>(e, CoreEventKeys.GetSysMsgInfoComplete, sender);
        }
        
        /// <summary>
        /// 启动注册事件来接受用户的请求
        /// </summary>
        public override void StartEventAccept()
        {
            // The POST services here pass needq false, so their parameters are joined with '&' to
            // URLs that must already hold a query part; the GET services use MsgUrl with '?'.
            RegisterNetService<ResaveFileToSkyDriveRequst, ResaveFileToSkyDriveResponse>(CoreEventKeys.ResaveFileToSkyDrive, CoreEventKeys.ResaveFileToSkyDriveComplete, CoreConfig.AttachmentSaveUrl, Datatype.POST, false);
            
            
            RegisterNetService<SendUserMsgRequst, SendUserMsgResponse>(CoreEventKeys.SendUserMsg, CoreEventKeys.SendUserMsgComplete, CoreConfig.MsgUrl + CoreConfig.Msg, Datatype.POST, false);
            RegisterNetService<SysMsgFeedBackRequst, SysMsgFeedBackResponse>(CoreEventKeys.SysMsgFeedBack, CoreEventKeys.SysMsgFeedBackComplete, CoreConfig.MsgUrl, Datatype.GET);
            // Handler overload: the raw reply goes to ResponseSysInfo instead of being
            // deserialized directly, and no completion key is stored in the registration.
            RegisterNetService<SysMsgInfoRequst,SysMsgInfoResponse>(CoreEventKeys.GetSysMsgInfo, CoreConfig.MsgUrl, ResponseSysInfo, Datatype.GET);
            RegisterNetService<SysMsgListRequst, SysMsgListResponse>(CoreEventKeys.GetSysMsgList, CoreEventKeys.GetSysMsgListComplete, CoreConfig.MsgUrl, Datatype.GET);
            RegisterNetService<TopicListRequst, TopicListResponse>(CoreEventKeys.GetTopicList, CoreEventKeys.GetTopicListComplete, CoreConfig.MsgUrl, Datatype.GET);
            RegisterNetService<UnreadSysMsgCountRequst, UnreadSysMsgCountResponse>(CoreEventKeys.CheckUnreadSysMsgCount, CoreEventKeys.CheckUnreadSysMsgCountComplete, CoreConfig.MsgUrl, Datatype.GET);
            RegisterNetService<UnreadUserMsgCountRequst, UnreadUserMsgCountResponse>(CoreEventKeys.CheckUnreadUserMsgCount, CoreEventKeys.CheckUnreadUserMsgCountComplete, CoreConfig.MsgUrl, Datatype.GET);
            RegisterNetService<UserMsgAffixFileListRequst, UserMsgAffixFileListResponse>(CoreEventKeys.GetUserMsgAffixFileList, CoreEventKeys.GetUserMsgAffixFileListComplete, CoreConfig.AttachmentListUrl, Datatype.POST, false);
            RegisterNetService<UserMsgListRequst, UserMsgListResponse>(CoreEventKeys.GetUserMsgList, CoreEventKeys.GetUserMsgListComplete, CoreConfig.MsgUrl, Datatype.GET);


            

        }

        /// <summary>
        /// 停止注册事件来接受用户的请求
        /// </summary>
        public override void StopEventAccept()
        {
            // Each call removes the request subscription and the entry keyed by the response type;
            // a type with no entry is skipped.
            UnRegisterNetService<ResaveFileToSkyDriveRequst, ResaveFileToSkyDriveResponse>(CoreEventKeys.ResaveFileToSkyDrive);
            UnRegisterNetService<SendUserMsgRequst, SendUserMsgResponse>(CoreEventKeys.SendUserMsg);
            UnRegisterNetService<SysMsgFeedBackRequst,SysMsgFeedBackResponse>(CoreEventKeys.SysMsgFeedBack);
            UnRegisterNetService<SysMsgInfoRequst,SysMsgInfoResponse>(CoreEventKeys.GetSysMsgInfo);
            UnRegisterNetService<SysMsgListRequst, SysMsgListResponse>(CoreEventKeys.GetSysMsgList);
            UnRegisterNetService<TopicListRequst, TopicListResponse>(CoreEventKeys.GetTopicList);
            UnRegisterNetService<UnreadSysMsgCountRequst, UnreadSysMsgCountResponse>(CoreEventKeys.CheckUnreadSysMsgCount);
            UnRegisterNetService<UnreadUserMsgCountRequst, UnreadUserMsgCountResponse>(CoreEventKeys.CheckUnreadUserMsgCount);
            UnRegisterNetService<UserMsgAffixFileListRequst,UserMsgAffixFileListResponse>(CoreEventKeys.GetUserMsgAffixFileList);
            UnRegisterNetService<UserMsgListRequst,UserMsgListResponse>(CoreEventKeys.GetUserMsgList);
        

        }
        /// <summary>
        /// 启动事件监听
        /// </summary>
        public void StartEvent()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.LoginSucced, ReStartEventAccept);
        }


        /// <summary>
        /// 停止事件监听
        /// </summary>
        public void StopEvent()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.LoginSucced, ReStartEventAccept);
        }

        /// <summary>
        /// 重启用户事件
        /// </summary>
        /// <param name="sender">发送对象</param>
        /// <param name="e">消息</param>
        private void ReStartEventAccept(object sender, CommonEventArgs e)
        {
            // Stopping first matters: the handler-based registration for SysMsgInfoResponse uses
            // Dictionary.Add, which throws if that type is still present from an earlier login.
            StopEventAccept();
            StartEventAccept();
        }
        
        
        
    }
}
