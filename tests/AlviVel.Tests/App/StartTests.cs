using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Pages.UserAccount;
using AlviVel.Mobile.UI.Pages.UserAccount.Auth;
using Xamarin.Forms;
using Xunit;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The app started through the headless host as its Program does, on a fresh data folder: a first start with
    /// nobody signed in. Its start-up calls go to the configured server (127.0.0.1:5080) and may fail quietly; the
    /// start screen needs none of them.
    /// </summary>
    [Collection("Forms")]
    public class StartTests
    {
        [Fact]
        public async Task AFirstStartShowsTheStartScreenAndSignInOpensAndGoesBack()
        {
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await AssertShown<StartScreenPage>("Create account", "Sign in");

            Assert.Null(await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Tap("Sign in"))));
            HeadlessApp.Settle();
            await AssertShown<SignInPage>();

            Assert.Null(await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Back())));
            HeadlessApp.Settle();
            await AssertShown<StartScreenPage>("Create account", "Sign in");
        }

        /// <summary>
        /// The page shown is a <typeparamref name="TPage"/> with a visible, enabled button for each text; what is shown
        /// is looked at again each time the main thread settles, for at most 30 s (a busy machine slows the app).
        /// </summary>
        private static async Task AssertShown<TPage>(params string[] buttons) where TPage : Page
        {
            for (var waited = Stopwatch.StartNew(); ; HeadlessApp.Settle())
            {
                var (page, missing, screen) = await HeadlessApp.OnMain(() =>
                {
                    var current = HeadlessApp.CurrentPage();
                    var shownButtons = (current == null ? Enumerable.Empty<Element>() : HeadlessApp.VisibleElements(current)).OfType<Button>().Where(b => b.IsEnabled).Select(b => b.Text).ToList();
                    return Task.FromResult((current, buttons.Where(b => !shownButtons.Contains(b)).ToList(), HeadlessApp.Screen.Show()));
                });
                if (page is TPage && missing.Count == 0)
                    return;
                if (waited.Elapsed > TimeSpan.FromSeconds(30))
                {
                    Assert.True(page is TPage, $"Expected {typeof(TPage).Name}, shown {page?.GetType().Name ?? "no page"}:\n{screen}");
                    Assert.Fail($"No {string.Join(", ", missing.Select(b => $"'{b}'"))} button on {typeof(TPage).Name}:\n{screen}");
                }
            }
        }
    }
}
