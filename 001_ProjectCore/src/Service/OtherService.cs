/*
 * A single service instance that turns the DestroyAll and FeedBack dispatcher events into POST
 * requests. StartEventAccept has to run before any request is sent, and each request passes a
 * handler that receives the reply and, through the base Response, fires the matching completion
 * event. StopEventAccept removes the same two registrations.
 */
using System.Windows;
using ProjectBase.Event;
using ProjectCore.Config;
using ProjectCore.Protocol;
using ProjectCore.Protocol.SkyDriveProtocol;
using ProjectCore.Event;
using ProjectCore.Protocol.Msg;

namespace ProjectCore.Service
{
    public class OtherService : NetServiceBase
    {
        #region Singleton
        /// <summary>
        /// Created once by the static constructor the first time the type is used; the private
        /// constructor stops any other instance.
        /// </summary>
        public static readonly OtherService Current;
        static OtherService()
        {
            Current = new OtherService();
        }

        private OtherService()
        {
        } 
        #endregion

        public void RequestDestroyAll(object sender, CommonEventArgs e)
        {
            // The URL joins CoreConfig.CommonUrl with the DestroyAll path, and ResponseDestroyAll
            // handles the reply.
            Request<DestroyAllRequest>(e, CoreConfig.CommonUrl + CoreConfig.DestroyAll, new Handler(ResponseDestroyAll), sender, Datatype.POST);
        }

        public void RequestFeedBack(object sender, CommonEventArgs e)
        {
            Request<FeedBackRequst>(e, CoreConfig.FeedBackUrl, new Handler(ResponseFeedBack), sender, Datatype.POST, true);
        }

        #region Response
        /// <summary>
        /// Passes sender on, so DestroyAllComplete carries the original sender; ResponseFeedBack
        /// does not pass it.
        /// </summary>
        public void ResponseDestroyAll(object sender, CommonEventArgs e)
        {
            base.Response<DestroyAllResponse>(e, CoreEventKeys.DestroyAllComplete, sender);
        }

        public void ResponseFeedBack(object sender, CommonEventArgs e)
        {
            Response<FeedBackResponse>(e, CoreEventKeys.FeedBackComplete);
        }
        #endregion

        #region Override
        public override void StartEventAccept()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.DestroyAll, RequestDestroyAll);
            EventDispatcher.RegisterHandler(CoreEventKeys.FeedBack, RequestFeedBack);
        }

        public override void StopEventAccept()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.DestroyAll, RequestDestroyAll);
            EventDispatcher.UnRegisterHandler(CoreEventKeys.FeedBack, RequestFeedBack);
        } 
        #endregion
    }
}
