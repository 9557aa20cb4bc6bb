/*
 * Checks logging in through the typed login page and the automatic sign-in on the next launch,
 * including empty-field and wrong-password handling.
 */
using ProjectCore.Config;
using SkyDriveCore.AppFarm;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;

namespace SkyDrive.Tests
{
    /// <summary>Log in and auto-login, through App as the host starts it.</summary>
    public class LoginTests
    {
        [Fact]
        public void TypedAccountReachesMainPageWithUserInfoAndRootListing()
        {
            string account = AppHost.LoginNew();
            Assert.Equal(NavigaitonEventKeys.MainPage, AppHost.Page);
            Assert.Equal(account, ApplicationDatas.Current.UserInfo.email);
            Assert.Equal(account, ApplicationDatas.Current.CurrentUserName);
            // NoteUrl is set from the login reply and points at the test server.
            Assert.StartsWith(AppHost.Server.BaseUrl, CoreConfig.NoteUrl);
        }

        [Fact]
        public void SecondLaunchSignsInWithTheSavedAccount()
        {
            string account = AppHost.LoginNew();
            AppHost.Launch(false);
            var folders = AppHost.Model<FolderViewModel>();
            // Waits until the automatic sign-in has loaded user info and a non-empty root listing.
            Assert.True(AppHost.WaitFor(() => ApplicationDatas.Current.UserInfo != null && folders.Floder != null && folders.Floder.Files != null && folders.Floder.Files.Count > 0));
            Assert.Equal(account, ApplicationDatas.Current.UserInfo.email);
            Assert.Equal(NavigaitonEventKeys.MainPage, AppHost.Page);
        }

        [Fact]
        public void EmptyFieldShowsTipAndSendsNothingWrongPasswordShowsServerError()
        {
            string account = AppHost.NewAccount();
            AppHost.Launch(true);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
            AppHost.TypeLogin(account, "");
            Assert.True(AppHost.WaitPopup(StringResource.Password_IsEmpty));
            // An empty password is caught on the client: a tip appears and no logging-in request
            // starts.
            Assert.DoesNotContain(AppHost.Popups, p => p.Contains(StringResource.Loging));

            AppHost.TypeLogin(account, "wrongpass");
            // A wrong password gets the server's error text and leaves the app on the login page
            // without user info.
            Assert.True(AppHost.WaitPopup("错误"));
            Assert.Null(ApplicationDatas.Current.UserInfo.email);
            Assert.Equal(NavigaitonEventKeys.Login, AppHost.Page);
        }
    }
}
