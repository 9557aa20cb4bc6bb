using System.Windows;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using SkyDriveCore.AppFarm;
using SkyDriveCore.ViewModel;

namespace SkyDriveCore
{
    /// <summary>
    /// The application class the phone host creates. It holds the view models the pages bind, as
    /// application resources, and runs ApplicationService on the lifecycle events.
    /// </summary>
    public class App : Application
    {
        public App()
        {
            RootVisual = new PhoneApplicationFrame();
            Resources.Add("UserModel", new UserModel());
            Resources.Add("UserInfoModel", new UserInfoModel());
            Resources.Add("FolderViewModel", new FolderViewModel());
            Resources.Add("SyncViewModel", new SyncViewModel());
            Resources.Add("DownloadViewMode", new DownloadViewMode());
            Resources.Add("NoteViewModel", new NoteViewModel());
            Resources.Add("CircleViewModel", new CircleViewModel());
            PhoneApplicationService service = PhoneApplicationService.Current;
            service.Launching += (s, e) =>
            {
                ApplicationService.ApplicationInitialize();
                ApplicationService.ApplicationStart();
            };
            service.Deactivated += (s, e) => ApplicationService.ApplicationTombstone();
            service.Closing += (s, e) => ApplicationService.ApplicationTombstone();
            // A preserved instance still holds everything. A tombstoned one comes back in a new
            // process without Launching, so it starts as Launching does and then restores.
            service.Activated += (s, e) =>
            {
                if (e.IsApplicationInstancePreserved)
                {
                    return;
                }
                ApplicationService.ApplicationInitialize();
                ApplicationService.ApplicationRestore();
            };
        }
    }
}
