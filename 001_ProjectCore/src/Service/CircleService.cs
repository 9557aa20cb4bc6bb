
/*
 * Binds the circle protocol calls to the network layer inherited from NetServiceBase.
 * StartEventAccept registers nine request/response type pairs under the Circle event group. Each
 * pair is tied to an event key, a matching Complete key, a URL, an HTTP verb and a boolean flag.
 * StopEventAccept removes the same nine by group and event key. One shared instance is reached
 * through Current, so the two lists must be kept in step when a call is added or removed.
 */
namespace ProjectCore.Service
{
    public class CircleService : NetServiceBase
    {
        /// <summary>
        /// Assigned once in the static constructor, so every caller shares this same instance and
        /// its registrations.
        /// </summary>
        public static readonly CircleService Current;
        static CircleService()
        {
            Current = new CircleService();
        }

       /// <summary>
       /// Sent as POST: CircleList, NewSubject, ReplySubject, SubjectAffixFileList and
       /// ResaveSubjectAffixFile. Sent as GET: SubjectList, SubjectContent, ReplieList and
       /// CategorieList.
       /// </summary>
       public override void StartEventAccept()
        {
           RegisterNetService<Protocol.Circle.CircleListRequst, Protocol.Circle.CircleListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.CircleList, Event.CoreEventKeys.CircleListComplete,Config.CoreConfig.CircleUrl,Datatype.POST,true);
           RegisterNetService<Protocol.Circle.SubjectListRequst, Protocol.Circle.SubjectListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.SubjectList, Event.CoreEventKeys.SubjectListComplete, Config.CoreConfig.CircleUrl, Datatype.GET,true);
           // SubjectContent uses SubjectContentRequst, whose gid and tid travel with a GET to
           // CircleUrl.
           RegisterNetService<Protocol.Circle.SubjectContentRequst, Protocol.Circle.SubjectContentResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.SubjectContent, Event.CoreEventKeys.SubjectContentComplete, Config.CoreConfig.CircleUrl, Datatype.GET,true);
           RegisterNetService<Protocol.Circle.ReplieListRequst, Protocol.Circle.ReplieListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.ReplieList, Event.CoreEventKeys.ReplieListComplete, Config.CoreConfig.CircleUrl, Datatype.GET, true);
           RegisterNetService<Protocol.Circle.NewSubjectRequst, Protocol.Circle.NewSubjectResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.NewSubject, Event.CoreEventKeys.NewSubjectComplete, Config.CoreConfig.CircleUrl, Datatype.POST, true);
           RegisterNetService<Protocol.Circle.ReplySubjectRequst, Protocol.Circle.ReplySubjectResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.ReplySubject, Event.CoreEventKeys.ReplySubjectComplete, Config.CoreConfig.CircleUrl, Datatype.POST, true);
           RegisterNetService<Protocol.Circle.SubjectAffixFileListRequst, Protocol.Circle.SubjectAffixFileListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.SubjectAffixFileList, Event.CoreEventKeys.SubjectAffixFileListComplete, Config.CoreConfig.CircleUrl, Datatype.POST, true);
           // This is the only registration that targets CircleResaveUrl instead of CircleUrl, and
           // the only one that passes false as the last flag.
           RegisterNetService<Protocol.Circle.ResaveSubjectAffixFileRequst, Protocol.Circle.ResaveSubjectAffixFileResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.ResaveSubjectAffixFile, Event.CoreEventKeys.ResaveSubjectAffixFileComplete, Config.CoreConfig.CircleResaveUrl,Datatype.POST, false);
           RegisterNetService<Protocol.Circle.CategorieListRequst, Protocol.Circle.CategorieListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.CategorieList, Event.CoreEventKeys.CategorieListComplete, Config.CoreConfig.CircleUrl, Datatype.GET,true);
           
        }

        /// <summary>
        /// Each line uses the same type pair and Circle/event key as its registration. A service
        /// added to StartEventAccept without a matching line here is not removed by this method.
        /// </summary>
        public override void StopEventAccept()
        {
            UnRegisterNetService<Protocol.Circle.CircleListRequst, Protocol.Circle.CircleListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.CircleList);
            UnRegisterNetService<Protocol.Circle.SubjectListRequst, Protocol.Circle.SubjectListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.SubjectList);
            UnRegisterNetService<Protocol.Circle.SubjectContentRequst, Protocol.Circle.SubjectContentResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.SubjectContent);
            UnRegisterNetService<Protocol.Circle.ReplieListRequst, Protocol.Circle.ReplieListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.ReplieList);
            UnRegisterNetService<Protocol.Circle.NewSubjectRequst, Protocol.Circle.NewSubjectResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.NewSubject);
            UnRegisterNetService<Protocol.Circle.ReplySubjectRequst, Protocol.Circle.ReplySubjectResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.ReplySubject);
            UnRegisterNetService<Protocol.Circle.SubjectAffixFileListRequst, Protocol.Circle.SubjectAffixFileListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.SubjectAffixFileList);
            UnRegisterNetService<Protocol.Circle.ResaveSubjectAffixFileRequst, Protocol.Circle.ResaveSubjectAffixFileResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.ResaveSubjectAffixFile);
            UnRegisterNetService<Protocol.Circle.CategorieListRequst, Protocol.Circle.CategorieListResponse>(Event.CoreEventKeys.Circle, Event.CoreEventKeys.CategorieList);
        }
    }
}
