using System.Threading.Tasks;
using AlviVel.Mobile.UI.Pages.UserAccount;
using AlviVel.Mobile.UI.Pages.UserAccount.Auth;
using Xunit;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The app started through the headless host as its Program does, on a fresh data folder: a first start with
    /// nobody signed in.
    /// </summary>
    [Collection("Forms")]
    public class StartTests
    {
        [Fact]
        public async Task AFirstStartShowsTheStartScreenAndSignInOpensAndGoesBack()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await HeadlessApp.AssertShown<StartScreenPage>("Create account", "Sign in");

            await HeadlessApp.Do("tap Sign in");
            await HeadlessApp.AssertShown<SignInPage>();

            await HeadlessApp.Do("back");
            await HeadlessApp.AssertShown<StartScreenPage>("Create account", "Sign in");
        }
    }
}
