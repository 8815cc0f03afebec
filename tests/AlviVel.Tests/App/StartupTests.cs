using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Headless.Services;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.Pages.Dogs;
using AlviVel.Mobile.UI.Pages.Dogs.Life;
using AlviVel.Mobile.UI.Pages.Dogs.Notifications;
using AlviVel.Mobile.UI.Pages.Dogs.Summary;
using AlviVel.Mobile.UI.Pages.Dogs.Weight;
using AlviVel.Mobile.UI.Pages.Permissions;
using AlviVel.Mobile.UI.Pages.Subscription;
using AlviVel.Mobile.UI.Pages.UserAccount;
using AlviVel.Mobile.UI.Pages.UserAccount.Onboarding;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The app's start and what comes with it, through the headless host: where a start leads, the lifecycle,
    /// notifications and remote messages, background sync and the permission prompts. (The first start with nobody
    /// signed in is StartTests'.)
    /// </summary>
    [Collection("Forms")]
    public class StartupTests
    {
        private const string Password = AccountTests.Password;

        private readonly FormsCollection.AppServer _server;

        public StartupTests(FormsCollection.AppServer server) => _server = server;

        private Server.ServerStandInTests.StandInServer _ownServer;

        private HttpClient Http => (_ownServer ?? _server.Server).Http;

        [Fact]
        public async Task ASecondStartOfAnOwnerWithADogGoesToTheDogsHome()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await Seed("Rex");
            var data = HeadlessApp.NewDataFolder();
            await Start(data);
            await AccountTests.SignIn(email);

            await Start(data);

            await AssertShownPastTheTour<SummaryPage>("Rex");
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task ASecondStartGoesBackToWhatTheOwnerStillHasToDo(bool hasUser)
        {
            if (HeadlessApp.RanInOwnProcess(this, $"hasUser: {hasUser}"))
                return;
            var email = await Seed(hasUser ? "" : null);
            var data = HeadlessApp.NewDataFolder();
            await Start(data);
            await TapSignIn(email);
            await AssertShownFor(hasUser);

            await Start(data);

            await AssertShownFor(hasUser);
        }

        /// <summary>An owner without dogs waits for one on the no-dogs page; an account without a user gives the owner's details.</summary>
        private static async Task AssertShownFor(bool hasUser)
        {
            if (hasUser)
                await HeadlessApp.AssertShown<DogLoadingPage>("No dogs add my dog");
            else
                await HeadlessApp.AssertShown<AboutMePage>("About me");
        }

        [Fact]
        public async Task AStartOnACorruptDatabaseShowsTheErrorPage()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var data = HeadlessApp.NewDataFolder();
            Directory.CreateDirectory(data);
            File.WriteAllBytes(Path.Combine(data, "AlviVelPet.db3"), Enumerable.Range(0, 4096).Select(i => (byte)(i * 37)).ToArray());

            await Start(data);

            await HeadlessApp.AssertShown<ErrorPage>("(E5003)");
        }

        [Fact]
        public async Task AForcedUpgradeShowsTheUpgradePageOnly()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var previous = Environment.GetEnvironmentVariable("ALVIVEL_SERVER");
            Environment.SetEnvironmentVariable("UpgradeCheck__MinimumAppVersion", "99.0");
            var upgradeServer = new Server.ServerStandInTests.StandInServer();
            Environment.SetEnvironmentVariable("UpgradeCheck__MinimumAppVersion", null);
            try
            {
                Environment.SetEnvironmentVariable("ALVIVEL_SERVER", upgradeServer.BaseUrl);
                await Start(HeadlessApp.NewDataFolder());

                await HeadlessApp.AssertShown<ForceUpgradePage>("Please upgrade AlviVel to continue");
                // Nothing else of a start ran: no opening message made the app foregrounded.
                Assert.False(await HeadlessApp.OnMain(() => Task.FromResult(StaticServiceProvider.GetRequiredService<IApplicationLifecycle>().Foregrounded)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ALVIVEL_SERVER", previous);
                upgradeServer.Dispose();
            }
        }

        [Fact]
        public async Task AResumeShowsTheServiceMessagePutUpWhileAsleep()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await Seed("Rex");
            await Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(email);
            try
            {
                await HeadlessApp.OnMain(() =>
                {
                    Application.Current.SendSleep();
                    return Task.CompletedTask;
                });
                await PutServiceMessage("Walks are off today");
                await HeadlessApp.OnMain(() =>
                {
                    Application.Current.SendResume();
                    return Task.CompletedTask;
                });

                await HeadlessApp.AssertShown<ServiceMessagePage>("Walks are off today");
            }
            finally
            {
                await PutServiceMessage("");
            }
        }

        [Fact]
        public async Task ATappedFetchNudgeOpensItsPageAndSignInRegistersForPushes()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await Seed("Rex");
            await Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(email);
            var (userId, dogId, _) = await Ids(email);

            var registration = Assert.Single(JObject.Parse(await Http.GetStringAsync("/stand-in/push/user_" + userId)).Properties()).Value;
            Assert.Equal("Android", (string)registration["Platform"]);

            await OpenNotification("FetchNudge", new JObject { ["Ids"] = new JArray(dogId) });

            await HeadlessApp.AssertShown<FetchNudgePage>("Description Rex", "Fetch now", "Postpone");
        }

        [Fact]
        public async Task ARemoteMessageSentByTheBackOfficeIsShownOnTheNextStart()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await Seed("Rex");
            var data = HeadlessApp.NewDataFolder();
            await Start(data);
            await AccountTests.SignIn(email);
            var (userId, dogId, _) = await Ids(email);
            // The app's first look only notes the latest message there is (older ones are not replayed).
            await SendRemoteMessage(userId, "TierChange", new JObject { ["DogId"] = dogId, ["TierId"] = "a5d7033a-2ffd-46f0-9ae9-248872465272" });
            await Start(data);
            await AssertShownPastTheTour<SummaryPage>("Rex");

            await SendRemoteMessage(userId, "TierChange", new JObject { ["DogId"] = dogId, ["TierId"] = "125b29bc-198f-4bd3-9a3a-df786fbc5a89" });
            await Start(data);

            await AssertShownPastTheTour<TierChangeNotificationPage>("Points moved tier Rex");
        }

        [Fact]
        public async Task AMessageShownAfterOneThatNoLongerHoldsIsRecordedAsTheLastHandled()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await Seed("Rex");
            var data = HeadlessApp.NewDataFolder();
            await Start(data);
            await AccountTests.SignIn(email);
            var (userId, dogId, _) = await Ids(email);
            await SendRemoteMessage(userId, "TierChange", new JObject { ["DogId"] = dogId, ["TierId"] = "a5d7033a-2ffd-46f0-9ae9-248872465272" });
            await Start(data);
            await AssertShownPastTheTour<SummaryPage>("Rex");

            // Rex has no GPS monitor, so the lost contact message no longer holds and is skipped.
            await SendRemoteMessage(userId, "LostContact", new JObject { ["DogId"] = dogId });
            var tierChangeId = Guid.Parse(await SendRemoteMessage(userId, "TierChange", new JObject { ["DogId"] = dogId, ["TierId"] = "125b29bc-198f-4bd3-9a3a-df786fbc5a89" }));
            await Start(data);
            await AssertShownPastTheTour<TierChangeNotificationPage>("Points moved tier Rex");

            // The next start asks for the messages after this one, so the tier change is not shown again.
            Assert.Equal(tierChangeId, StaticServiceProvider.GetRequiredService<IApplicationState>().LastHandledRemoteMessageId);
        }

        [Fact]
        public async Task LowBatteryAndLostContactMessagesForTheDogsGpsMonitorAreShownOnTheNextStartWhileTheyHold()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            // A server of its own, whose clock is moved on below.
            using var server = _ownServer = new Server.ServerStandInTests.StandInServer();
            Environment.SetEnvironmentVariable("ALVIVEL_SERVER", server.BaseUrl);
            var email = await Seed("Rex");
            var (userId, dogId, token) = await Ids(email);
            // A GPS monitor attached by its code, whose last report to the IoT hub says its battery is at 10% (the page shows the exact level).
            var validator = new AlviVel.Common.Location.Utilities.Base26LuhnAlgorithmChecksumValidator();
            var letters = new string(Guid.NewGuid().ToString("N").Select(h => (char)('A' + h % 26)).Take(7).ToArray());
            var serial = Enumerable.Range('A', 26).Select(c => letters + (char)c).First(validator.IsValid);
            var pair = new HttpRequestMessage(HttpMethod.Post, $"/legacy/Users/{userId}/Dogs/{dogId}/Monitors")
                { Content = new StringContent(new JObject { ["PairRequest"] = new JObject { ["Type"] = "Location", ["SerialNumber"] = serial } }.ToString(), Encoding.UTF8, "application/json") };
            pair.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            (await Http.SendAsync(pair)).EnsureSuccessStatusCode();
            var report = new JObject { ["Latitude"] = 51.501, ["Longitude"] = -0.121, ["AccuracyMetres"] = 8, ["BatteryLevelFraction"] = 0.1 };
            (await Http.PostAsync($"/devices/{serial}/messages/events", new StringContent(report.ToString(), Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();

            var data = HeadlessApp.NewDataFolder();
            await Start(data);
            await AccountTests.SignIn(email);
            // The app's first look only notes the latest message there is (older ones are not replayed).
            await SendRemoteMessage(userId, "TierChange", new JObject { ["DogId"] = dogId, ["TierId"] = "a5d7033a-2ffd-46f0-9ae9-248872465272" });
            await Start(data);
            await AssertShownPastTheTour<SummaryPage>("Rex");

            await SendRemoteMessage(userId, "LowBattery", new JObject { ["DogId"] = dogId, ["LowBatteryLevel"] = 0.2 });
            await Start(data);
            await AssertShownPastTheTour<AlviVel.Mobile.UI.Pages.Dogs.Location.LowBatteryNotificationPage>("Low battery notification subheading known battery level");

            // An hour without a report is past the monitor's cadence (ten minutes) times the server's multiplier.
            await SendRemoteMessage(userId, "LostContact", new JObject { ["DogId"] = dogId });
            (await Http.PostAsync("/stand-in/clock/1", null)).EnsureSuccessStatusCode();
            await Start(data);
            await AssertShownPastTheTour<AlviVel.Mobile.UI.Pages.Dogs.Location.LostContactNotificationPage>("Lost contact notification", "Lost contact notification what should i do");
        }

        [Fact]
        public async Task AWeightSavedInTheAppReachesTheServerThroughTheBackgroundSync()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await Seed("Rex");
            var data = HeadlessApp.NewDataFolder();
            await Start(data);
            await AccountTests.SignIn(email);
            await HeadlessApp.Do("tap Weight");
            await HeadlessApp.AssertShown<HistoryPage>("Weight selector update current weight prompt");
            await HeadlessApp.Do("tap Weight selector update current weight prompt");
            await HeadlessApp.Do("type DogWeightEntryEntry 14.2");
            await HeadlessApp.Do("tap SAVE");
            await HeadlessApp.AssertShown<HistoryPage>("14.2 |");

            // The next start's background upload sends the changed dog; the weight itself went through the data sync.
            await Start(data);
            var (userId, dogId, token) = await Ids(email);
            for (var waited = System.Diagnostics.Stopwatch.StartNew(); ; await Task.Delay(500))
            {
                var dog = JObject.Parse(await Get(token, $"/legacy/Users/{userId}/Dogs/{dogId}"));
                if ((double)dog["Weight"] == 14.2)
                    break;
                Assert.True(waited.Elapsed < TimeSpan.FromSeconds(20), "The server's dog still weighs " + dog["Weight"]);
            }

            var request = new JObject { ["ParentId"] = dogId, ["DataTypeQualifier"] = "Weight" };
            var sync = new JObject { ["DataPackages"] = new JArray(new JObject { ["Qualifier"] = "OccurrenceRangeRequest", ["Payload"] = request.ToString() }) };
            var answer = JObject.Parse(await Post(token, "/handler/Data", sync));
            var occurrences = JObject.Parse((string)answer["DataPackages"][0]["Payload"])["Occurrences"];
            Assert.Contains("14.2", occurrences.ToString());
        }

        [Fact]
        public async Task ADeniedLocationPermissionIsAskedForAndTheFetchGoesOnOnceGranted()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await Seed("Rex");
            await Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(email);
            var (_, dogId, _) = await Ids(email);
            try
            {
                HeadlessSystemServiceChecker.SetLocationPermission(false);
                await OpenNotification("FetchNudge", new JObject { ["Ids"] = new JArray(dogId) });
                await HeadlessApp.AssertShown<FetchNudgePage>("Fetch now");
                await HeadlessApp.Do("tap Fetch now");
                await HeadlessApp.AssertShown<LocationPermissionPage>("Confirmation");

                HeadlessSystemServiceChecker.SetLocationPermission(true);
                await HeadlessApp.Do("tap Confirmation");

                // The fetch it was asked for goes on: this dog has no monitor to fetch from.
                await HeadlessApp.AssertShown<Page>("Fetch unpaired no monitor");
            }
            finally
            {
                HeadlessSystemServiceChecker.SetLocationPermission(true);
            }
        }

        /// <summary>
        /// The permission step that let the fetch go on is done with once it closes: the app's next return from the
        /// background starts no second fetch over what the owner went back to.
        /// </summary>
        [Fact]
        public async Task AClosedPermissionStepStartsNoSecondFetchWhenTheAppComesBack()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await Seed("Rex");
            await Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(email);
            var (_, dogId, _) = await Ids(email);
            try
            {
                HeadlessSystemServiceChecker.SetLocationPermission(false);
                await OpenNotification("FetchNudge", new JObject { ["Ids"] = new JArray(dogId) });
                await HeadlessApp.Do("tap Fetch now");
                HeadlessSystemServiceChecker.SetLocationPermission(true);
                await HeadlessApp.Do("tap Confirmation");
                await HeadlessApp.AssertShown<Page>("Fetch unpaired no monitor");
                await HeadlessApp.Do("tap Cancel");
                await HeadlessApp.AssertShown<SummaryPage>();

                await HeadlessApp.OnMain(() => { Application.Current.SendSleep(); Application.Current.SendResume(); return Task.CompletedTask; });
                HeadlessApp.Settle();

                await HeadlessApp.AssertShown<SummaryPage>();
                Assert.DoesNotContain("Fetch unpaired no monitor", await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Show())));
            }
            finally
            {
                HeadlessSystemServiceChecker.SetLocationPermission(true);
            }
        }

        [Fact]
        public async Task TheSideMenuOpensItsLinksAndTheMembershipAdvertAndSignsOut()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            // A UK device (the advert's region rule), for this test's own process.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            var email = await Seed("Rex");
            await Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(email);

            await HeadlessApp.Do("tap Menu");
            var printed = Console.Out;
            var opened = new StringWriter();
            Console.SetOut(opened);
            try
            {
                await HeadlessApp.Do("tap Help feedback");
            }
            finally
            {
                Console.SetOut(printed);
            }

            Assert.Matches(@"\[open\] https?://\S+", opened.ToString());
            // An owner with a dog and no membership, on a device with no purchase, is shown the advert.
            await HeadlessApp.Do("tap MembershipAdvert");
            await HeadlessApp.AssertShown<JoinNowPage>();
            await HeadlessApp.Do("back");
            await HeadlessApp.Do("tap Menu");
            await HeadlessApp.Do("tap Side menu sign out");
            await HeadlessApp.Do("tap OK");
            await HeadlessApp.AssertShown<StartScreenPage>("Sign in");
        }

        // ---- Steps ----------------------------------------------------------------------------------------------

        /// <summary>
        /// HeadlessApp.Start after closing the app running before (sent to sleep, as the host's quit does, which keeps
        /// its properties) and emptying the breed list BreedFacade keeps in a static, as a new process would have it:
        /// left from an app started earlier in this process, it would keep a new install's sign-in from storing the
        /// breeds, and the dogs read back without one crash the mapping.
        /// </summary>
        internal static async Task Start(string data)
        {
            if (StaticServiceProvider.IsInitialised)
                await HeadlessApp.OnMain(() =>
                {
                    Application.Current?.SendSleep();
                    StaticServiceProvider.GetRequiredService<IBreedFacade>().Clear();
                    return Task.CompletedTask;
                });
            await HeadlessApp.Start(data);
        }

        /// <summary>
        /// A verified account made on the server as the app's sign-up leaves it: with a user unless
        /// <paramref name="dogName"/> is null, and a dog of that name unless it is empty. Returns the e-mail address.
        /// </summary>
        private async Task<string> Seed(string dogName)
        {
            var email = $"start-{Guid.NewGuid():N}@example.com";
            var authId = (string)JObject.Parse(await Form("/identity/accountapi/register", ("username", email), ("password", Password)))["userid"];
            var mail = (string)JArray.Parse(await Http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(email))).Last()["Body"];
            (await Http.GetAsync($"/identity/accountapi/verify?userId={authId}&code={Regex.Match(mail, @"code=(\d+)").Groups[1].Value}")).EnsureSuccessStatusCode();
            if (dogName == null)
                return email;
            var token = await Token(email);
            var user = JObject.Parse(await Post(token, "/legacy/Users", new JObject { ["FirstName"] = "Ada", ["LastName"] = "Walker", ["Email"] = email, ["TermsAgreed"] = true, ["Culture"] = "en-GB" }));
            if (dogName.Length > 0)
                await Post(token, $"/legacy/Users/{user["Id"]}/Dogs", new JObject { ["Name"] = dogName, ["BirthDate"] = "2019-05-17", ["IsFemale"] = true, ["Weight"] = 12.5, ["IanaTimeZoneName"] = "Europe/London" });
            return email;
        }

        /// <summary>Signs in from the start screen (the taps only).</summary>
        private static async Task TapSignIn(string email)
        {
            await HeadlessApp.AssertShown<StartScreenPage>("Sign in");
            await HeadlessApp.Do("tap Sign in");
            await HeadlessApp.Do("type Email Address " + email);
            await HeadlessApp.Do("type Password " + Password);
            await HeadlessApp.Do("tap Sign In");
        }

        /// <summary>
        /// Waits for the page, closing the tour whenever it is shown over the dog's summary (VersionTracking counts one
        /// launch per test process, so every app started in it is on its first launch of this version).
        /// </summary>
        private static async Task AssertShownPastTheTour<TPage>(params string[] texts) where TPage : Page
        {
            for (var waited = System.Diagnostics.Stopwatch.StartNew(); waited.Elapsed < TimeSpan.FromSeconds(25); HeadlessApp.Settle())
            {
                var page = await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.CurrentPage()));
                if (page is TourPage)
                    await HeadlessApp.Do("tap TourSelectorClose");
                else if (page is TPage)
                    break;
            }

            await HeadlessApp.AssertShown<TPage>(texts);
        }

        /// <summary>As the device hands the app the notification the owner tapped (the headless host's push command).</summary>
        private static async Task OpenNotification(string type, JObject value)
        {
            await HeadlessApp.OnMain(() => HeadlessNotifications.Open(type, value.ToString()));
            HeadlessApp.Settle();
        }

        /// <summary>The back office's send of a message of the type given to the owner; returns the message's id.</summary>
        private async Task<string> SendRemoteMessage(string userId, string typeName, JObject value)
        {
            var message = new JObject
            {
                ["UserIds"] = new JArray(userId),
                ["Data"] = new JObject { ["TypeName"] = typeName, ["Value"] = value }
            };
            var response = (await Http.PostAsync("/handler/RemoteMessage", new StringContent(message.ToString(), Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            return (string)Assert.Single(JObject.Parse(await response.Content.ReadAsStringAsync()).Properties()).Value;
        }

        private async Task PutServiceMessage(string text) =>
            (await Http.PutAsync("/storage/service-status/service-status-message.txt", new StringContent(text))).EnsureSuccessStatusCode();

        /// <summary>The owner's user id and first dog's id on the server, and a token of the owner's.</summary>
        private async Task<(string UserId, string DogId, string Token)> Ids(string email)
        {
            var token = await Token(email);
            var userId = (string)JObject.Parse(await Get(token, "/legacy/Settings"))["UserId"];
            var dogId = (string)JArray.Parse(await Get(token, $"/legacy/Users/{userId}/Dogs")).First()["Id"];
            return (userId, dogId, token);
        }

        private async Task<string> Token(string email) =>
            (string)JObject.Parse(await Form("/identity/connect/token", ("client_id", "AlviVelApp"), ("grant_type", "password"), ("username", email), ("password", Password)))["access_token"];

        private async Task<string> Form(string path, params (string Name, string Value)[] fields)
        {
            var response = await Http.PostAsync(path, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Name, f.Value))));
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + text);
            return text;
        }

        private Task<string> Get(string token, string path) => Send(token, new HttpRequestMessage(HttpMethod.Get, path));

        private Task<string> Post(string token, string path, JObject body) =>
            Send(token, new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json") });

        private async Task<string> Send(string token, HttpRequestMessage request)
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var response = await Http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, request.RequestUri + ": " + text);
            return text;
        }
    }
}
