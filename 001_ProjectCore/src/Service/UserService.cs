/*
 * Turns app events into HTTP calls for user features and routes the server's replies back as
 * completion events. StartEventAccept attaches request handlers to event keys and registers
 * request/reply pairs through RegisterNetService, and StopEventAccept removes the same ones. Each
 * request handler builds or forwards a protocol object and calls Request with a CoreConfig URL and
 * a reply handler. Each reply handler calls Response with the matching completion key, some after
 * patching the raw JSON text so it fits the reply classes. The friend list service is registered
 * again each time LoginSucced fires.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;
using Microsoft.Phone.Info;
using Microsoft.Phone.Net.NetworkInformation;
using ProjectBase.Event;
using ProjectBase.net;
using ProjectBase.Util;
using ProjectCore.Config;
using ProjectCore.Event;
using ProjectCore.Model;
using ProjectCore.Protocol.SkyDriveProtocol.File;
using ProjectCore.Protocol.UserProtocol;
using ProjectCore.Util;
using ProjectCore.Protocol.Sync;
using UserProtocol = ProjectCore.Protocol.UserProtocol;

namespace ProjectCore.Service
{
    public class UserService : NetServiceBase
    {
        /// <summary>
        /// Created once by the static constructor; the private constructor blocks other instances,
        /// so every caller shares these handlers and registrations.
        /// </summary>
        public static readonly UserService Current;
        static UserService()
        {
            Current = new UserService();
        }
        private UserService()
        {

        }
//=============================EventHandler============================//
        /// <summary>
        /// 用户登录请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestLogin(object sender, CommonEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            string username = e.Get<string>(CoreConfig.UserName);
            string passworld = e.Get<string>(CoreConfig.Password);

            // A null argument, an empty username or an empty password ends the call quietly: no
            // request is sent and LoginComplete is never raised.
            if (String.IsNullOrEmpty(username) || String.IsNullOrEmpty(passworld))
            {
                return;
            }
            UserProtocol.LoginRequest requestModel = new UserProtocol.LoginRequest();
            requestModel.account = username;

            // The time is read once and used both in the request and in the sign below, so the two
            // always carry the same value.
            requestModel._time = TimerUtil.GetTime();

            // The password itself is not set on the request. Only this MD5 digest is: over the
            // account, the SHA-1 hash of the password, _time and the private key, joined in that
            // order. Changing the order or any part changes the digest.
            requestModel.sign = MD5.GetMd5String(requestModel.account + UtilTools.GetHashCodeSha1(passworld) + requestModel._time + CoreConfig.PrivateKey);

            requestModel.m_type = DeviceStatus.DeviceName;
            NetworkInterfaceType net = NetService.NetworkInterfaceType;
            // Three network types get fixed labels; any other falls back to the enum name, e.g.
            // NetworkInterfaceType.Ethernet gives "Ethernet".
            switch (net)
            {
                case NetworkInterfaceType.Wireless80211:
                    requestModel.n_type = "WIFI";
                    break;
                case NetworkInterfaceType.MobileBroadbandCdma:
                    requestModel.n_type = "3G";
                    break;
                case NetworkInterfaceType.MobileBroadbandGsm:
                    requestModel.n_type = "GPGS";
                    break;
                default:
                    requestModel.n_type = net.ToString();
                    break;
            }

            requestModel.os_ver = Environment.OSVersion.Version.ToString();

            // Posted with a null sender; the raw reply goes to ResponseLogin, which patches it
            // before it is parsed.
            Request<UserProtocol.LoginRequest>(new CommonEventArgs(BaseEventKeys.Protocol, requestModel), CoreConfig.CommonUrl + CoreConfig.Login, ResponseLogin, null, Datatype.POST);
        }

        /// <summary>
        /// 微博请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestWeibo(object sender, CommonEventArgs e)
        {
            // The caller's args are forwarded unchanged along with the sender. No Datatype is
            // given, so the base's default method applies.
            Request<UserProtocol.WeiboRequest>(e, CoreConfig.CommonUrl + CoreConfig.Wibo, ResponseWibo, sender);
        }

        /// <summary>
        /// 更新微博
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestUpdataWeibo(object sender, CommonEventArgs e)
        {
            // Unlike most handlers here, this one passes a null sender and forces POST.
            Request<UserProtocol.UpdataWeiboRequest>(e, CoreConfig.CommonUrl + CoreConfig.WiboUpdate, ResponseUpdataWibo, null, Datatype.POST);
        }

        /// <summary>
        /// 请求用户信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestUserInfo(object sender, CommonEventArgs e)
        {
            Request<UserProtocol.UserInfoRequest>(e, CoreConfig.CommonUrl + CoreConfig.UserInfo, ResponseUserInfo, sender);
        }

        /// <summary>
        /// 请求用户资料
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestSpace(object sender, CommonEventArgs e)
        {
            Request<UserProtocol.SpaceRequest>(e, CoreConfig.CommonUrl + CoreConfig.UserSpace, ResponseUserSpace, sender);
        }

        /// <summary>
        /// 请求用户空间信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RequestTakespc(object sender, CommonEventArgs e)
        {
            Request<UserProtocol.TakespcRequest>(e, CoreConfig.CommonUrl + CoreConfig.UserTakespc, ResponseUserTakespc, sender);
        }

        /// <summary>
        /// 更新用户头像
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UpdataUserFace(object sender, CommonEventArgs e)
        {
            Request<UserProtocol.UpdataFaceRequst>(e, CoreConfig.CommonUrl + CoreConfig.UpdataFace, ResponseUpdataFace, sender);
        }

        /// <summary>
        /// 登录回复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ResponseLogin(object sender, CommonEventArgs e)
        {

            // fix space field
            HttpEngineResult data = e.Get<HttpEngineResult>(BaseEventKeys.RequstComplete);
            // Only the text is checked for null; the edits must run before Response parses it into
            // LoginResponse.
            if (data.Data != null)
            {
                // fix "*"
                data.Data = data.Data.Replace("\"*\"", "[\"*\"]");

                // Collapses the "sapce" object to the content of its last inner braces. For
                // example, "sapce":{"a":{"b":1}} becomes "sapce":{"b":1}: ".+" takes "a": and the
                // capture takes "b":1. Without Singleline, "." stops at a line break, so the match
                // must sit on one line.
                data.Data = Regex.Replace(data.Data, "\"sapce\":{.+{(.+)}}", "\"sapce\":{$1}");
            }

            Response<UserProtocol.LoginResponse>(e, CoreEventKeys.LoginComplete);
        }

        /// <summary>
        /// 微博回复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ResponseWibo(object sender, CommonEventArgs e)
        {
            Response<UserProtocol.WeiboResponse>(e, CoreEventKeys.WiboComplete);
        }

        /// <summary>
        /// 更新微博回复
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ResponseUpdataWibo(object sender, CommonEventArgs e)
        {
            Response<UserProtocol.UpdataWeiboResponse>(e, CoreEventKeys.WiboUpdateComplete);
        }

        /// <summary>
        /// Like the reply handlers above, each handler from here on only deserializes into its
        /// reply type and raises the paired completion key.
        /// </summary>
        public void ResponseUserInfo(object sender, CommonEventArgs e)
        {
            Response<UserProtocol.UserInfoResponse>(e, CoreEventKeys.UserInfoComplete);
        }

        public void ResponseUserTakespc(object sender, CommonEventArgs e)
        {
            Response<UserProtocol.TakespcResponse>(e, CoreEventKeys.UserTakespcComplete);
        }

        /// <summary>
        /// 回复请求用户协议
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ResponseUserSpace(object sender, CommonEventArgs e)
        {
            Response<UserProtocol.SpaceResponse>(e, CoreEventKeys.UserSpaceComplete);
        }

        public void ResponseUpdataFace(object sender, CommonEventArgs e)
        {
            Response<UserProtocol.UpdataFaceResponse>(e, CoreEventKeys.UpdataUserFaceComplete);
        }

        /// <summary>
        /// The friend list URL comes with the login reply (friends_url), so the service is
        /// registered again after each login.
        /// </summary>
        private void ReStartFriendList(object sender, CommonEventArgs e)
        {
            // Unregistering first keeps a single registration for GetFriendList.
            // CoreConfig.FriendListUrl is read when this call is made, so the value current at
            // LoginSucced is the one used.
            UnRegisterNetService<UserProtocol.FriendListRequst, UserProtocol.FriendListResponse>(CoreEventKeys.GetFriendList);
            RegisterNetService<UserProtocol.FriendListRequst, UserProtocol.FriendListResponse>(CoreEventKeys.GetFriendList, CoreEventKeys.GetFriendListComplete
                , CoreConfig.FriendListUrl, Datatype.GET);
        }

        public void ResponseMobilShareFileList(object sender, CommonEventArgs e)
        {
            HttpEngineResult data = e.Get<HttpEngineResult>(BaseEventKeys.RequstComplete);
            if (data.Data != null)
            {
                // Only the exact text "data":"" with no spaces is matched, e.g. {"data":""}
                // becomes {"data":[]}, so data parses as an empty collection.
                data.Data = Regex.Replace(data.Data, "\"data\":\"\"", "\"data\":[]");
            }
            Response<MobilShareFileListResponse>(e, CoreEventKeys.MobilShareFileListComplete);
        }
//=============================EventHandler============================//
        public override void StartEventAccept()
        {
            // Each handler attached here is removed in StopEventAccept with the same method, so
            // the two lists must change together.
            EventDispatcher.RegisterHandler(CoreEventKeys.Login, RequestLogin);
            EventDispatcher.RegisterHandler(CoreEventKeys.Wibo, RequestWeibo);
            EventDispatcher.RegisterHandler(CoreEventKeys.WiboUpdate, RequestUpdataWeibo);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserInfo, RequestUserInfo);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserSpace, RequestSpace);
            EventDispatcher.RegisterHandler(CoreEventKeys.UserTakespc, RequestTakespc);
            EventDispatcher.RegisterHandler(CoreEventKeys.UpdataUserFace, UpdataUserFace);
            EventDispatcher.RegisterHandler(CoreEventKeys.LoginSucced, ReStartFriendList);

            RegisterNetService<UserProtocol.MobilShareRequst, UserProtocol.MobilShareResponse>(CoreEventKeys.MobilShare, CoreEventKeys.MobilShareComplete
                , CoreConfig.CommonUrl + CoreConfig.UserMobilShare, Datatype.POST);
            // Uses the overload that takes a reply handler instead of a completion key.
            // ResponseMobilShareFileList patches the JSON and then raises
            // MobilShareFileListComplete itself.
            RegisterNetService<UserProtocol.MobilShareFileListRequst, UserProtocol.MobilShareFileListResponse>(CoreEventKeys.MobilShareFileList, CoreConfig.CommonUrl + CoreConfig.UserMobilShare, ResponseMobilShareFileList);
            RegisterNetService<UserProtocol.MobilShareResaveRequst, UserProtocol.MobilShareResaveResponse>(CoreEventKeys.MobilShareFileResave, CoreEventKeys.MobilShareFileResaveComplete
                , CoreConfig.CommonUrl + CoreConfig.UserMobilShare, Datatype.POST);
            // The delete call goes to the share URL with MobilShareDelete appended and passes one
            // extra false argument that the other registrations leave out.
            RegisterNetService<UserProtocol.MobilShareRemoveRequst, UserProtocol.MobilShareRemoveResponse>(CoreEventKeys.MobilShareFileDelete, CoreEventKeys.MobilShareFileDeleteComplete
                , CoreConfig.CommonUrl + CoreConfig.UserMobilShare + CoreConfig.MobilShareDelete, Datatype.POST, false);
            RegisterNetService<UserProtocol.RegisterRequst, UserProtocol.RegisterResponse>(CoreEventKeys.Register, CoreEventKeys.RegisterComplete
                , CoreConfig.CommonUrl + CoreConfig.Register, Datatype.POST);
            RegisterNetService<UserProtocol.MobileCodeRequst, UserProtocol.MobileCodeResponse>(CoreEventKeys.MobileValicode, CoreEventKeys.MobileValicodeComplete
                , CoreConfig.CommonUrl + CoreConfig.Valicode, Datatype.POST);
            // The mail code goes to the same Valicode URL as the mobile code, but by GET instead
            // of POST.
            RegisterNetService<UserProtocol.MailCodeRequst, UserProtocol.MailCodeResponse>(CoreEventKeys.MailValicode, CoreEventKeys.MailValicodeComplete
                , CoreConfig.CommonUrl + CoreConfig.Valicode, Datatype.GET);
            // The friend list uses FriendListUrl on its own, without CommonUrl; ReStartFriendList
            // registers it again with the URL of the login reply.
            RegisterNetService<UserProtocol.FriendListRequst, UserProtocol.FriendListResponse>(CoreEventKeys.GetFriendList, CoreEventKeys.GetFriendListComplete
                , CoreConfig.FriendListUrl, Datatype.GET);
            RegisterNetService<UserProtocol.UpdataNickRequst, UserProtocol.UpdataNickResponse>(CoreEventKeys.UpdataUserNick, CoreEventKeys.UpdataUserNickComplete
                , CoreConfig.CommonUrl + CoreConfig.UpdataNick, Datatype.POST);
            RegisterNetService<UserProtocol.UpdataPasswordRequst, UserProtocol.UpdataPasswordResponse>(CoreEventKeys.UpdataUserPassword, CoreEventKeys.UpdataUserPasswordComplete
                , CoreConfig.CommonUrl + CoreConfig.UpdataPassword, Datatype.POST);
            RegisterNetService<UserProtocol.UserQuestionRequst, UserProtocol.UserQuestionResponse>(CoreEventKeys.UserQuestion, CoreEventKeys.UserQuestionComplete
                  , CoreConfig.CommonUrl + CoreConfig.UserQuestion, Datatype.POST);
        }

        public override void StopEventAccept()
        {
            // Removes each of the eight handlers and unregisters each of the eleven services that
            // StartEventAccept added, one for one.
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Login, RequestLogin);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.Wibo, RequestWeibo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.WiboUpdate, RequestUpdataWeibo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserInfo, RequestUserInfo);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserSpace, RequestSpace);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UserTakespc, RequestTakespc);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.UpdataUserFace, UpdataUserFace);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.LoginSucced, ReStartFriendList);

            UnRegisterNetService<UserProtocol.MobilShareRequst, UserProtocol.MobilShareResponse>(CoreEventKeys.MobilShare);
            UnRegisterNetService<UserProtocol.MobilShareFileListRequst, UserProtocol.MobilShareFileListResponse>(CoreEventKeys.MobilShareFileList);
            UnRegisterNetService<UserProtocol.MobilShareResaveRequst, UserProtocol.MobilShareResaveResponse>(CoreEventKeys.MobilShareFileResave);
            UnRegisterNetService<UserProtocol.MobilShareRemoveRequst, UserProtocol.MobilShareRemoveResponse>(CoreEventKeys.MobilShareFileDelete);
            UnRegisterNetService<UserProtocol.RegisterRequst, UserProtocol.RegisterResponse>(CoreEventKeys.Register);
            UnRegisterNetService<UserProtocol.MobileCodeRequst, UserProtocol.MobileCodeResponse>(CoreEventKeys.MobileValicode);
            UnRegisterNetService<UserProtocol.MailCodeRequst, UserProtocol.MailCodeResponse>(CoreEventKeys.MailValicode);
            UnRegisterNetService<UserProtocol.FriendListRequst, UserProtocol.FriendListResponse>(CoreEventKeys.GetFriendList);
            UnRegisterNetService<UserProtocol.UpdataNickRequst, UserProtocol.UpdataNickResponse>(CoreEventKeys.UpdataUserNick);
            UnRegisterNetService<UserProtocol.UpdataPasswordRequst, UserProtocol.UpdataPasswordResponse>(CoreEventKeys.UpdataUserPassword);
            UnRegisterNetService<UserProtocol.UserQuestionRequst, UserProtocol.UserQuestionResponse>(CoreEventKeys.UserQuestion);

        }

        private void AnalyzingTypr(string type)
        {
            
        }

        /// <summary>
        /// A match evaluator that rewrites every quoted string inside the matched text through
        /// CapText.
        /// </summary>
        private string ReplaceText(Match m)
        {
            string strOriginalKeyJson = m.ToString();

            return Regex.Replace(strOriginalKeyJson, @"""[^""]+""", CapText);
        }

        private string CapText(Match m)
        {
            // Wraps the matched quoted string in braces, e.g. "a":"b" passed through ReplaceText
            // becomes {"a"}:{"b"}.
            return "{" + m.ToString() + "}";
        }
    }
}
