using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AlviVel.Common.Time;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Pages.Dogs;
using AlviVel.Mobile.UI.Pages.Dogs.Summary;
using AlviVel.Mobile.UI.Pages.UserAccount;
using AlviVel.Mobile.UI.Pages.UserAccount.Auth;
using AlviVel.Mobile.UI.Pages.UserAccount.Onboarding;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The account jobs through the headless app from its start screen: creating and verifying an account with the
    /// owner's details, signing in, the forgotten password, the password check when the stored session stops
    /// working, the owner's profile, and signing out.
    /// </summary>
    [Collection("Forms")]
    public class AccountTests
    {
        /// <summary>A password the sign-up form takes (8 characters or more, with a number and a letter).</summary>
        internal const string Password = "Sausages-42";

        private readonly FormsCollection.AppServer _server;

        public AccountTests(FormsCollection.AppServer server)
        {
            _server = server;
        }

        [Fact]
        public async Task ANewOwnerCreatesAnAccountVerifiesItAndGivesTheirDetails()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());

            var email = await SignUp(_server.Server.Http);

            await HeadlessApp.AssertShown<DogLoadingPage>("No dogs");
            // The agreement times AboutMePage takes reach the server with the new user.
            var user = await ServerUser(_server.Server.Http, email);
            Assert.DoesNotContain(default(DateTime), new[] { (DateTime)user["TermsOfUseAgreedToAt"], (DateTime)user["PrivacyPolicyUnderstoodAt"] });
        }

        [Fact]
        public async Task SignInRefusesAWrongPasswordThenTakesTheRightOne()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await MonitorJobTests.SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await HeadlessApp.Do("tap Sign in");
            await HeadlessApp.Do("type Password " + Password);
            await HeadlessApp.AssertShown<SignInPage>("button (disabled): Sign In");

            await HeadlessApp.Do("type Email Address " + email);
            await HeadlessApp.Do("type Password wrong-" + Password);
            await HeadlessApp.Do("tap Sign In");
            await HeadlessApp.AssertShown<SignInPage>("We could not sign you in");

            await HeadlessApp.Do("type Password " + Password);
            await HeadlessApp.Do("tap Sign In");
            await PastTheTour();
        }

        [Fact]
        public async Task AForgottenPasswordSendsTheResetMail()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await MonitorJobTests.SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await HeadlessApp.Do("tap Sign in");
            await HeadlessApp.Do("tap Forgot password");
            await HeadlessApp.Do("type ForgotPasswordEmailAddressEntry " + email);
            await HeadlessApp.Do("tap NEXT");

            await HeadlessApp.AssertShown<PasswordReminderEmailPage>();
            Assert.Contains(await Mails(_server.Server.Http, email), m => (string)m["Subject"] == "Reset your AlviVel password");
        }

        [Fact]
        public async Task ThePasswordCheckOpensWhenTheServerRefusesToRenewTheStoredSession()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await MonitorJobTests.SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            var data = HeadlessApp.NewDataFolder();
            await HeadlessApp.Start(data);
            await SignIn(email);

            // The owner sets a new password through the mailed reset link, so the server refuses the app's refresh
            // token; the app next starts after its access token has run out (an hour on, as its stored expiry says).
            await SetNewPassword(_server.Server.Http, email, "New-" + Password);
            await HeadlessApp.OnMain(() =>
            {
                AppState().OAuthAccessTokenExpiry = DateTime.UtcNow.AddMinutes(-1).ToUtcTime();
                return Task.CompletedTask;
            });
            await HeadlessApp.Start(data);

            await HeadlessApp.AssertShown<PasswordCheckPage>(email);
            await HeadlessApp.Do("type Password New-" + Password);
            await HeadlessApp.Do("tap Sign In");
            await PastTheTour();
        }

        [Fact]
        public async Task TheOwnersSavedDetailsReachTheServerAndTheClosureMailIsSent()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await MonitorJobTests.SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await SignIn(email);
            await HeadlessApp.Do("tap Menu");
            await HeadlessApp.Do("tap Manage my account");
            await HeadlessApp.Do("tap YOUR DETAILS");
            await HeadlessApp.AssertShown<UserDetailsPage>("Walker");
            await HeadlessApp.Do("type FirstNameEntry Adele");
            await HeadlessApp.Do("tap CountryPicker");
            await HeadlessApp.Do("tap France");
            await HeadlessApp.Do("tap SAVE");

            await HeadlessApp.AssertShown<UserProfilePage>("Adele Walker");
            var user = await ServerUser(_server.Server.Http, email);
            Assert.Equal(("Adele", "FR"), ((string)user["FirstName"], (string)user["Address"]["CountryAlpha2Code"]));

            await HeadlessApp.Do("tap Request deletion");
            await HeadlessApp.Do("tap Yes");
            await HeadlessApp.AssertShown<UserProfilePage>("Email sent");
            Assert.Contains(await Mails(_server.Server.Http, email), m => (string)m["Subject"] == "Closing your AlviVel account");
        }

        [Fact]
        public async Task ASecondStartIsSignedInUntilTheOwnerSignsOutThenItOpensTheStartScreen()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await MonitorJobTests.SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            var data = HeadlessApp.NewDataFolder();
            await HeadlessApp.Start(data);
            await SignIn(email);

            await HeadlessApp.Start(data);
            await PastTheTour();
            await HeadlessApp.AssertShown<SummaryPage>("Biscuit");
            await HeadlessApp.Do("tap Menu");
            await HeadlessApp.Do("tap Side menu sign out");
            await HeadlessApp.Do("tap OK");
            await HeadlessApp.AssertShown<StartScreenPage>("Create account", "Sign in");
            Assert.Equal((false, false, false), await StoredSession());

            await HeadlessApp.Start(data);
            await HeadlessApp.AssertShown<StartScreenPage>("Create account", "Sign in");
        }

        // ---- Shared steps, for other tests too ----------------------------------------------------------------------

        /// <summary>
        /// From the start screen: Create account, the e-mail and password, the agreement, then the code from the
        /// stand-in's mail (as the owner opening the mailed link) until the app sees the account verified and asks
        /// about the owner (AboutMePage). Returns the e-mail address.
        /// </summary>
        internal static async Task<string> CreateVerifiedAccount(HttpClient http, string email = null)
        {
            email ??= $"owner-{Guid.NewGuid():N}@example.com";
            await HeadlessApp.AssertShown<StartScreenPage>("Create account");
            await HeadlessApp.Do("tap Create account");
            await HeadlessApp.AssertShown<WelcomePage>();
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("type Email Address " + email);
            await HeadlessApp.Do("type Please choose a password " + Password);
            await HeadlessApp.Do("type Password " + Password);
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<AccountAgreementPage>();
            await HeadlessApp.Do("tap CreateAccountTermsOfUseCheckbox");
            await HeadlessApp.Do("tap CreateAccountPrivacyPolicyCheckbox");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<ConfirmEmailPage>(email);

            var body = (string)(await Mails(http, email)).Last(m => ((string)m["Body"]).Contains("code="))["Body"];
            var verify = Regex.Match(body, @"userId=(\S+) code=(\d+)");
            (await http.GetAsync($"/identity/accountapi/verify?userId={verify.Groups[1].Value}&code={verify.Groups[2].Value}")).EnsureSuccessStatusCode();
            await HeadlessApp.AssertShown<AboutMePage>();
            return email;
        }

        /// <summary>
        /// On AboutMePage: the owner's names, the UK with a postcode looked up (no address known for it, so the
        /// address is typed), then marketing consent; ends on AllDonePage.
        /// </summary>
        internal static async Task EnterOwnerDetails(string firstName = "Ann", string lastName = "Owner")
        {
            await HeadlessApp.Do("type FirstNameEntry " + firstName);
            await HeadlessApp.Do("type LastNameEntry " + lastName);
            await HeadlessApp.Do("tap CountryPicker");
            await HeadlessApp.Do("tap United Kingdom");
            await HeadlessApp.Do("type PostcodeEntry SW1A 1AA");
            await HeadlessApp.Do("tap VerifyPostcodeButton");
            await HeadlessApp.Do("tap AddressPicker");
            await HeadlessApp.Do("tap Cancel");
            await HeadlessApp.Do("type AddressFirstLineEntry 1 High Street");
            await HeadlessApp.Do("type TownOrCityEntry London");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<MarketingConsentPage>();
            await HeadlessApp.Do("tap I have read and agreed to the {0} Privacy Policy, and I confirm that I am at least 16 years of age.");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<AllDonePage>("Add dog", "Skip");
        }

        /// <summary>
        /// A new owner signed up from the start screen (account, verification, owner's details), left on AllDonePage
        /// when <paramref name="skipDog"/> is false, else on the no-dogs page. Returns the e-mail address.
        /// </summary>
        internal static async Task<string> SignUp(HttpClient http, bool skipDog = true)
        {
            var email = await CreateVerifiedAccount(http);
            await EnterOwnerDetails();
            if (skipDog)
                await HeadlessApp.Do("tap Skip");
            return email;
        }

        /// <summary>
        /// Signs the owner (with a dog, <see cref="Password"/>) in from the start screen and waits for the dog's
        /// summary, past the tour a first start shows over it.
        /// </summary>
        internal static async Task SignIn(string email)
        {
            await HeadlessApp.AssertShown<StartScreenPage>("Sign in");
            await HeadlessApp.Do("tap Sign in");
            await HeadlessApp.Do("type Email Address " + email);
            await HeadlessApp.Do("type Password " + Password);
            await HeadlessApp.Do("tap Sign In");
            await PastTheTour();
        }

        /// <summary>
        /// Closes the tour HomePageModel shows over the dog's summary on a first launch of the version (in the test
        /// process, whose version tracking is static, on each start), then waits for the summary.
        /// </summary>
        internal static async Task PastTheTour()
        {
            await HeadlessApp.AssertShown<TourPage>();
            await HeadlessApp.Do("tap TourSelectorClose");
            await HeadlessApp.AssertShown<SummaryPage>();
        }

        /// <summary>The owner's user as the server keeps it, read with the owner's own sign-in.</summary>
        private static async Task<JObject> ServerUser(HttpClient http, string email)
        {
            var signIn = await http.PostAsync("/identity/connect/token", Form(("client_id", "AlviVelApp"), ("grant_type", "password"), ("username", email), ("password", Password)));
            var token = (string)JObject.Parse(await signIn.Content.ReadAsStringAsync())["access_token"];
            async Task<JObject> Get(string path)
            {
                var request = new HttpRequestMessage(HttpMethod.Get, path);
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                return JObject.Parse(await (await http.SendAsync(request)).EnsureSuccessStatusCode().Content.ReadAsStringAsync());
            }

            return await Get("/legacy/Users/" + (await Get("/legacy/Settings"))["UserId"]);
        }

        /// <summary>What the stand-in has "mailed" to the address, oldest first.</summary>
        internal static async Task<JArray> Mails(HttpClient http, string email) =>
            JArray.Parse(await http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(email)));

        /// <summary>
        /// The forgotten-password mail, then the reset page its link opens (the stand-in's setpassword route) with the
        /// mailed token and a new password.
        /// </summary>
        internal static async Task SetNewPassword(HttpClient http, string email, string newPassword)
        {
            (await http.PostAsync("/identity/accountapi/resetpassword", Form(("username", email)))).EnsureSuccessStatusCode();
            var token = Regex.Match((string)(await Mails(http, email)).Last()["Body"], @"reset token=(\S+)").Groups[1].Value;
            (await http.PostAsync("/identity/accountapi/setpassword", Form(("username", email), ("token", token), ("password", newPassword)))).EnsureSuccessStatusCode();
        }

        private static FormUrlEncodedContent Form(params (string Name, string Value)[] fields) =>
            new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Name, f.Value)));

        private static IApplicationState AppState() => AlviVel.Mobile.DependencyInjection.StaticServiceProvider.GetRequiredService<IApplicationState>();

        /// <summary>The app's stored session (application state), read on the main thread.</summary>
        private static Task<(bool AccessToken, bool RefreshToken, bool UserId)> StoredSession() =>
            HeadlessApp.OnMain(() =>
            {
                var state = AppState();
                return Task.FromResult((!string.IsNullOrEmpty(state.OAuthAccessToken), !string.IsNullOrEmpty(state.OAuthRefreshToken), state.HasUserId));
            });
    }
}
