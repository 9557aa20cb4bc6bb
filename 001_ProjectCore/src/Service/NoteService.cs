/*
 * Singleton that wires note events to HTTP endpoints. StartEventAccept registers five
 * request/response pairs. Each pair links a request event key, its Complete key, a URL built from
 * NoteUrl plus a path, and a verb. StopEventAccept removes the same five by request key. The
 * constructor only subscribes to LoginSucced. Each successful login then runs ReStartEventAccept,
 * which unregisters and registers again.
 */
using ProjectBase.Event;
using ProjectCore.Config;
using ProjectCore.Event;
using ProjectCore.Protocol.Note;

namespace ProjectCore.Service
{
    public class NoteService : NetServiceBase
    {
        /// <summary>
        /// Created in the static constructor, so the first use of NoteService builds the single
        /// instance and hooks the login event.
        /// </summary>
        public static readonly NoteService Current;

        static NoteService()
        {
            Current = new NoteService();
        }

        private NoteService()
        {
            StartEvent();
        }


        public override void StartEventAccept()
        {
            // CreatNote is the only pair sent as POST; the other four use GET.
            RegisterNetService<CreatNoteRequst, CreatNoteResponse>(CoreEventKeys.CreatNote, CoreEventKeys.CreatNoteComplete, CoreConfig.NoteUrl + CoreConfig.CreateNote, Datatype.POST, false);

            RegisterNetService<NoteInfoRequst, NoteInfoResponse>(CoreEventKeys.NoteDetail, CoreEventKeys.NoteDetailComplete, CoreConfig.NoteUrl + CoreConfig.NoteDetail, Datatype.GET, false);

            RegisterNetService<NoteListRequst, NoteListResponse>(CoreEventKeys.NoteList, CoreEventKeys.NoteListComplete, CoreConfig.NoteUrl + CoreConfig.NoteList, Datatype.GET, false);

            RegisterNetService<DeleteNoteRequst, DeleteNoteResponse>(CoreEventKeys.DeletetNote, CoreEventKeys.DeletetNoteComplete, CoreConfig.NoteUrl + CoreConfig.DeleteNote, Datatype.GET, false);

            RegisterNetService<NoteSearchRequst, NoteSearchResponse>(CoreEventKeys.NoteSearch, CoreEventKeys.NoteSearchComplete, CoreConfig.NoteUrl + CoreConfig.NoteSearch, Datatype.GET, false);
        }

        /// <summary>
        /// Any pair added to StartEventAccept needs its matching call here, or it stays registered
        /// after a restart.
        /// </summary>
        public override void StopEventAccept()
        {
            UnRegisterNetService<CreatNoteRequst, CreatNoteResponse>(CoreEventKeys.CreatNote);

            UnRegisterNetService<NoteInfoRequst, NoteInfoResponse>(CoreEventKeys.NoteDetail);

            UnRegisterNetService<NoteListRequst, NoteListResponse>(CoreEventKeys.NoteList);

            UnRegisterNetService<DeleteNoteRequst, DeleteNoteResponse>(CoreEventKeys.DeletetNote);

            UnRegisterNetService<NoteSearchRequst, NoteSearchResponse>(CoreEventKeys.NoteSearch);
        }

        public void StartEvent()
        {
            EventDispatcher.RegisterHandler(CoreEventKeys.LoginSucced, ReStartEventAccept);
        }


        /// <summary>
        /// Removes only the login hook; the five service registrations remain until StopEventAccept
        /// runs.
        /// </summary>
        public void StopEvent()
        {
            EventDispatcher.UnRegisterHandler(CoreEventKeys.LoginSucced, ReStartEventAccept);
        }

        /// <summary>
        /// Stopping first clears earlier registrations before the same five keys are registered
        /// again for the new login.
        /// </summary>
        private void ReStartEventAccept(object sender, CommonEventArgs e)
        {
            StopEventAccept();
            StartEventAccept();
        }
    }
}
