/*
 * Serves as the base view model for list screens. It exposes eight commands that each forward
 * their parameter to a virtual method that does nothing by default. Subclasses override the
 * methods they need and can hook events through StartEventAccept and StopEventAccept.
 */
using ProjectCore.mvvm;

namespace SkyDriveCore.ViewModel
{
    public class ListViewModel : BaseNotify
    {
        /// <summary>
        /// Both calls are virtual and made from the constructor, so a subclass override runs before
        /// the subclass constructor body. Such an override can rely on the subclass's field
        /// initializers but not on anything its constructor assigns.
        /// </summary>
        public ListViewModel()
        {
            StartEventAccept();
            RegisterCommand();
        }

        /// <summary>
        /// All command properties are assigned only in RegisterCommand. An override of
        /// RegisterCommand that skips base leaves any it does not set as null.
        /// </summary>
        public ActionCommand<object> TapItemCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> NewItemCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> DeleteItemCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> EditItemCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> SearchItemCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> GetListCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> MoreDataCommand
        {
            get;
            private set;
        }

        public ActionCommand<object> RefreshListCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// These defaults do nothing, so a bound command whose method is not overridden has no
        /// effect.
        /// </summary>
        protected virtual void TapItem(object p)
        {
        }

        protected virtual void NewItem(object p)
        {
        }

        protected virtual void DeleteItem(object p)
        {
        }       
        
        protected virtual void EditItem(object p)
        {
        }  
        
        protected virtual void SearchItem(object p)
        {
        }

        protected virtual void GetList(object p)
        {
        }

        protected virtual void MoreData(object p)
        {
        }

        protected virtual void RefreshList(object p)
        {
        }

        protected virtual void StartEventAccept()
        {
        }

        /// <summary>
        /// Nothing in this class calls StopEventAccept. A subclass that registers handlers must
        /// call it itself to remove them.
        /// </summary>
        protected virtual void StopEventAccept()
        {
        }

        protected virtual void RegisterCommand()
        {
            // Each lambda calls the virtual method when the command executes, so the subclass
            // override is the one that runs.
            this.TapItemCommand = new ActionCommand<object>(
                (p) =>
                {
                    this.TapItem(p);
                }
            );

            this.NewItemCommand = new ActionCommand<object>(
                (p) =>
                {
                    this.NewItem(p);
                }
            );

            this.DeleteItemCommand = new ActionCommand<object>(
                (p) =>
                {
                    this.DeleteItem(p);
                }
            );

            this.EditItemCommand = new ActionCommand<object>(
                (p) =>
                {
                    this.EditItem(p);
                }
            );

            this.SearchItemCommand = new ActionCommand<object>(
                (p) =>
                {
                    this.SearchItem(p);
                }
            );

            this.GetListCommand = new ActionCommand<object>(
                (p) =>
                {
                    this.GetList(p);
                }
            );

            this.MoreDataCommand = new ActionCommand<object>(
                (p) =>
                {
                    this.MoreData(p);
                }
            );

            this.RefreshListCommand = new ActionCommand<object>(
                (p) =>
                {
                    this.RefreshList(p);
                }
            );
        }
    }
}
