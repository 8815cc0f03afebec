using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Pages.Dogs.Activity;
using AlviVel.Mobile.UI.Pages.Dogs.Summary;
using AlviVel.Mobile.UI.Pages.UserAccount;
using AlviVel.Mobile.UI.Pages.Dogs.Profile;
using AlviVel.Mobile.UI.Pages.Monitor;
using AlviVel.Mobile.UI.Pages.Monitor.Pair;
using AlviVel.Mobile.UI.Pages.Monitor.Pair.Location;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Pages.UserAccount.Onboarding;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using Xunit.Abstractions;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The monitor jobs through the headless app: pairing the simulated Bluetooth monitor, attaching a GPS monitor
    /// by its code, fetching from the monitor, and the nudge to fetch.
    /// </summary>
    [Collection("Forms")]
    public class MonitorJobTests
    {
        private const string Password = AccountTests.Password;

        private readonly FormsCollection.AppServer _server;
        private readonly ITestOutputHelper _output;

        public MonitorJobTests(FormsCollection.AppServer server, ITestOutputHelper output)
        {
            _server = server;
            _output = output;
        }

        [Fact]
        public async Task PairingTheBluetoothMonitorFromTheAddDogStepsAttachesItToTheNewDogOnTheServer()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await PackLocationTests.SignIn(email);
            await AddDogUpToThePairingOffer("Rex");

            await HeadlessApp.Do("tap Grab your AlviVel lets do it");
            await HeadlessApp.AssertShown<PairSelectionPage>();
            await HeadlessApp.Do("tap SelectBluetoothMonitor");
            // A monitor still linked by an earlier test of this process is taken over when the owner agrees.
            await AnswerAlerts("Attach");
            await HeadlessApp.AssertShown<ProfileComponentPage>("All done finish");

            var rex = (await ServerDogs(_server.Server.Http, email)).Single(d => (string)d["Name"] == "Rex");
            Assert.Equal(SimulatedMonitorAddress, (string)rex["Monitor"]?["IeeeAddress"]);
        }

        [Fact]
        public async Task AGpsMonitorCodeIsCheckedByItsCheckLetterThenAttachedOnTheServer()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await PackLocationTests.SignIn(email);
            await HeadlessApp.Do("tap Heading");
            await HeadlessApp.Do("tap Advert activate");
            await HeadlessApp.Do("tap Manual code entry");

            // PAWTRACKS takes the check letter Y by the base-26 Luhn rule: A is refused before any request.
            await HeadlessApp.Do("type Manual entry PAWTRACKSA");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<InvalidCodePage>("Invalid code try again");
            await HeadlessApp.Do("tap Invalid code try again");
            await HeadlessApp.Do("type Manual entry PAWTRACKSY");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<PairCompletePage>();

            var dog = (await ServerDogs(_server.Server.Http, email)).Single();
            var monitor = await ServerGet(_server.Server.Http, email, $"/legacy/Users/{dog["UserId"]}/Dogs/{dog["Id"]}/Monitors");
            Assert.Equal("PAWTRACKSY", (string)monitor["Monitor"]["SerialNumber"]);
        }

        /// <summary>
        /// The fetch through the app after a day of wear uploads the day to the server, and the dog's activity
        /// history then lists it.
        /// </summary>
        [Fact]
        public async Task AFetchUploadsTheMonitorsDayAndTheActivityTabShowsIt()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await PackLocationTests.SignIn(email);

            await PairAndFetch();

            var dog = (await ServerDogs(_server.Server.Http, email)).Single();
            Assert.NotNull((string)dog["LastSyncTime"]);
            var days = JArray.Parse((await ServerGet(_server.Server.Http, email, $"/activity/api/Users/{dog["UserId"]}/Dogs/{dog["Id"]}/AllActivityDays", raw: true)).Value<string>("Raw"));
            Assert.NotEmpty(days);
            var latest = days.Select(d => (DateTime)d["Date"]).Max();
            await HeadlessApp.AssertShown<HistoryPage>(latest.ToString("MMMM yyyy", CultureInfo.InvariantCulture), latest.ToString("dddd d MMMM", CultureInfo.InvariantCulture));
        }

        [Fact]
        public async Task AMonitorReportingALowBatteryGetsTheLowBatteryWarningAfterTheFetch()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await PackLocationTests.SignIn(email);
            await PairTheShownDog(TimeSpan.FromHours(12));
            await HeadlessApp.Do("battery 2400");
            await FetchFromTheActivityTab();
            await HeadlessApp.AssertShown<LowBatteryWarningPage>("Biscuit");
        }

        /// <summary>A disposed activity tab (as an out-of-date app disposes it) no longer pushes the low-battery warning.</summary>
        [Fact]
        public async Task ADisposedActivityTabNoLongerWarnsOfALowBattery()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await PackLocationTests.SignIn(email);
            await HeadlessApp.Do("tap Activity");
            var page = await HeadlessApp.AssertShown<HistoryPage>();

            await HeadlessApp.OnMain(() =>
            {
                ((IDisposable)page.BindingContext).Dispose();
                StaticServiceProvider.GetRequiredService<AlviVel.Mobile.Messaging.IMessenger>().Send(new AlviVel.Mobile.Messaging.LowBatteryMessage(new[] { "Biscuit" }));
                return Task.CompletedTask;
            });
            await Task.Delay(1000);
            HeadlessApp.Settle();

            Assert.IsType<HistoryPage>(await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.CurrentPage())));
        }

        /// <summary>
        /// A second fetch after another day of wear adds the monitor's new day: each ten-minute stamp of the monitor is
        /// one block, so the two days counted span two days and no day holds more blocks than a day has.
        /// </summary>
        [Fact]
        public async Task ASecondFetchAddsTheNewDayWithoutCountingADayTwice()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await PackLocationTests.SignIn(email);
            await PairAndFetch();
            var clock = Plugin.BLE.CrossBluetoothLE.SimulatedUtcNow;
            Plugin.BLE.CrossBluetoothLE.SimulatedUtcNow = () => clock().AddHours(24);
            try
            {
                await FetchFromTheActivityTab();
            }
            finally
            {
                Plugin.BLE.CrossBluetoothLE.SimulatedUtcNow = clock;
            }

            var dog = (await ServerDogs(_server.Server.Http, email)).Single();
            var days = JArray.Parse((await ServerGet(_server.Server.Http, email, $"/activity/api/Users/{dog["UserId"]}/Dogs/{dog["Id"]}/AllActivityDays", raw: true)).Value<string>("Raw"));
            Assert.All(days, day => Assert.InRange((int)day["Blocks"], 1, 144));
            Assert.InRange(days.Max(day => (DateTime)day["LatestDataTime"]) - days.Min(day => (DateTime)day["EarliestDataTime"]), TimeSpan.FromHours(47), TimeSpan.FromHours(48));
        }

        /// <summary>
        /// A fetch with the phone offline stops at the gatekeeper's offline view; once the phone is back online,
        /// the next fetch goes through.
        /// </summary>
        [Fact]
        public async Task AFetchWhileOfflineShowsTheOfflineViewAndTheNextFetchOnlineGoesThrough()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            await PackLocationTests.SignIn(email);
            await PairTheShownDog(TimeSpan.FromDays(1));
            await HeadlessApp.Do("tap Activity");

            AlviVel.Mobile.Headless.Services.HeadlessConnectivity.NetworkEnabled = false;
            await HeadlessApp.Do("tap FetchBannerButton");
            await HeadlessApp.AssertShown<AlviVel.Mobile.UI.Pages.Monitor.Fetch.FetchPage>("You are offline", "OK");
            AlviVel.Mobile.Headless.Services.HeadlessConnectivity.NetworkEnabled = true;
            await HeadlessApp.Do("tap OK");
            await FetchFromTheActivityTab();

            Assert.NotNull((string)(await ServerDogs(_server.Server.Http, email)).Single()["LastSyncTime"]);
        }

        /// <summary>
        /// A fetch made while the server's clock stood three days back is, on the next start, two or more days old: the
        /// app opens the nudge to fetch again.
        /// </summary>
        [Fact]
        public async Task ADogWhoseLastFetchIsTwoDaysOldGetsTheFetchNudgeOnTheNextStart()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            using var server = new Server.ServerStandInTests.StandInServer();
            Environment.SetEnvironmentVariable("ALVIVEL_SERVER", server.BaseUrl);
            (await server.Http.PostAsync("/stand-in/clock/-72", null)).EnsureSuccessStatusCode();
            var email = await SeedOwnerWithDog(server.Http, "Biscuit");
            await PackLocationTests.SignIn(email);
            await PairAndFetch();

            await StartupTests.Start(AlviVel.Mobile.Headless.HeadlessOptions.DataFolder);

            await HeadlessApp.AssertShown<AlviVel.Mobile.UI.Pages.Dogs.Notifications.FetchNudgePage>("Fetch now", "Postpone");
        }

        /// <summary>
        /// An upload the server does not take (the app's requests pass a proxy that answers 503 to the upload) leaves
        /// the fetched data on the phone: the Activity tab offers to send it, and sends it once the server takes it.
        /// </summary>
        [Fact]
        public async Task AFetchWhoseUploadFailsIsKeptAndSentByTheRetry()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var email = await SeedOwnerWithDog(_server.Server.Http, "Biscuit");
            var appServer = Environment.GetEnvironmentVariable("ALVIVEL_SERVER");
            using var proxy = new UploadRefusingProxy(_server.Server.BaseUrl);
            Environment.SetEnvironmentVariable("ALVIVEL_SERVER", proxy.BaseUrl);
            try
            {
                await PackLocationTests.SignIn(email);
                await PairTheShownDog(TimeSpan.FromHours(12));
                await HeadlessApp.Do("tap Activity");
                await HeadlessApp.Do("tap FetchBannerButton");
                await HeadlessApp.AssertShown<AlviVel.Mobile.UI.Pages.Monitor.Fetch.FetchPage>("OK");
                Assert.True(proxy.RefusedUploads > 0);
                await HeadlessApp.Do("tap OK");
                await HeadlessApp.AssertShown<HistoryPage>("Some fetched data has not been uploaded yet.", "Upload now");

                proxy.RefuseUploads = false;
                await HeadlessApp.Do("tap PendingFetchUploadButton");
                await HeadlessApp.AssertShown<HistoryPage>(DateTime.UtcNow.ToString("dddd d MMMM", CultureInfo.InvariantCulture));
                var dog = (await ServerDogs(_server.Server.Http, email)).Single();
                Assert.NotNull((string)dog["LastSyncTime"]);
            }
            finally
            {
                Environment.SetEnvironmentVariable("ALVIVEL_SERVER", appServer);
            }
        }

        /// <summary>
        /// Passes the app's requests on to the server stand-in, answering 503 (the service unavailable) to the fetch
        /// upload while RefuseUploads is set.
        /// </summary>
        private sealed class UploadRefusingProxy : IDisposable
        {
            private static readonly string[] HopHeaders = { "Host", "Connection", "Content-Length", "Transfer-Encoding", "Expect", "Keep-Alive" };
            private readonly HttpListener _listener = new HttpListener();
            private readonly HttpClient _server;
            private int _refused;

            public UploadRefusingProxy(string serverBaseUrl)
            {
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                BaseUrl = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}";
                free.Stop();
                _server = new HttpClient { BaseAddress = new Uri(serverBaseUrl) };
                _listener.Prefixes.Add(BaseUrl + "/");
                _listener.Start();
                Task.Run(Serve);
            }

            public string BaseUrl { get; }

            public bool RefuseUploads { get; set; } = true;

            public int RefusedUploads => _refused;

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    _ = Task.Run(() => Pass(context));
                }
            }

            private async Task Pass(HttpListenerContext context)
            {
                try
                {
                    if (RefuseUploads && context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.StartsWith("/activity/api/Fetch/"))
                    {
                        Interlocked.Increment(ref _refused);
                        context.Response.StatusCode = 503;
                        context.Response.Close();
                        return;
                    }

                    var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url.PathAndQuery);
                    if (context.Request.HasEntityBody)
                    {
                        var body = new MemoryStream();
                        await context.Request.InputStream.CopyToAsync(body);
                        request.Content = new ByteArrayContent(body.ToArray());
                    }

                    foreach (string name in context.Request.Headers)
                        if (!HopHeaders.Contains(name, StringComparer.OrdinalIgnoreCase) && !request.Headers.TryAddWithoutValidation(name, context.Request.Headers.GetValues(name)))
                            request.Content?.Headers.TryAddWithoutValidation(name, context.Request.Headers.GetValues(name));

                    using var response = await _server.SendAsync(request);
                    context.Response.StatusCode = (int)response.StatusCode;
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                        if (!HopHeaders.Contains(header.Key, StringComparer.OrdinalIgnoreCase))
                            context.Response.Headers[header.Key] = string.Join(",", header.Value);
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    if (bytes.Length > 0)
                        await context.Response.OutputStream.WriteAsync(bytes);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    context.Response.Abort();
                }
            }

            public void Dispose()
            {
                _listener.Close();
                _server.Dispose();
            }
        }

        /// <summary>The simulated monitor's IEEE address (its serial number), stubs/Plugin.BLE.</summary>
        private const string SimulatedMonitorAddress = "C4:7F:51:0A:11:01";

        /// <summary>
        /// Pairs the simulated monitor with the dog shown, then fetches from the Activity tab (the fetch banner,
        /// the fetch page and its done screen) a day of the dog's activity; ends on the Activity tab. Pairing goes
        /// through the app's own IPairService, as its pairing page calls it, with the monitor's clock a day back
        /// so that the fetch finds a day of data.
        /// </summary>
        internal static async Task PairAndFetch()
        {
            await PairTheShownDog(TimeSpan.FromDays(1));
            await FetchFromTheActivityTab();
            await HeadlessApp.AssertShown<HistoryPage>();
        }

        /// <summary>
        /// Links the simulated monitor with the current dog (a forced pair, so a link left by an earlier test is
        /// erased first) through the app's IPairService, the monitor's clock the given time back meanwhile.
        /// </summary>
        private static async Task PairTheShownDog(TimeSpan linkedAgo)
        {
            var clock = Plugin.BLE.CrossBluetoothLE.SimulatedUtcNow;
            Plugin.BLE.CrossBluetoothLE.SimulatedUtcNow = () => DateTime.UtcNow - linkedAgo;
            try
            {
                var error = await HeadlessApp.OnMain(async () =>
                {
                    var dogId = StaticServiceProvider.GetRequiredService<AlviVel.Mobile.State.ICurrentChanger<AlviVel.Common.Domain.Dog>>().Current.Value;
                    var dog = (await StaticServiceProvider.GetRequiredService<AlviVel.Sdk.IValvoLiodk>().Domain.Get<AlviVel.Common.Domain.Dog>(dogId.AsGuid)).Value;
                    return await StaticServiceProvider.GetRequiredService<AlviVel.Mobile.Monitor.Pairing.IPairService>()
                        .ForcePair(new AlviVel.Mobile.Monitor.Status.StatusUpdater(_ => { }), dog, new AlviVel.Common.Support.IeeeAddress(SimulatedMonitorAddress));
                });
                Assert.False(error.HasValue, "Pairing failed: " + error);
            }
            finally
            {
                Plugin.BLE.CrossBluetoothLE.SimulatedUtcNow = clock;
            }
        }

        /// <summary>The Activity tab's fetch banner, the fetch page until its done screen closes.</summary>
        private static async Task FetchFromTheActivityTab()
        {
            await HeadlessApp.Do("tap Activity");
            await HeadlessApp.AssertShown<HistoryPage>("Fetch banner");
            await HeadlessApp.Do("tap FetchBannerButton");
            await HeadlessApp.AssertShown<AlviVel.Mobile.UI.Pages.Monitor.Fetch.FetchPage>();
            // The done screen closes itself; a warning may follow it.
            await HeadlessApp.AssertShown<Page>();
            for (var waited = 0; waited < 60 && await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.CurrentPage() is AlviVel.Mobile.UI.Pages.Monitor.Fetch.FetchPage)); waited++)
                await Task.Delay(500);
        }

        /// <summary>Taps the given answer on each alert shown while the main thread settles.</summary>
        private static async Task AnswerAlerts(string answer)
        {
            for (var tries = 0; tries < 5; tries++)
            {
                HeadlessApp.Settle();
                var screen = await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Show()));
                if (!screen.Contains("== alert"))
                    return;
                await HeadlessApp.Do("tap " + answer);
            }
        }

        /// <summary>The owner's dogs as the server keeps them, each with its owner's user id as "UserId".</summary>
        private static async Task<JArray> ServerDogs(HttpClient http, string email)
        {
            var userId = (string)(await ServerGet(http, email, "/legacy/Settings"))["UserId"];
            var dogs = JArray.Parse((await ServerGet(http, email, $"/legacy/Users/{userId}/Dogs", raw: true)).Value<string>("Raw"));
            foreach (var dog in dogs)
                dog["UserId"] = userId;
            return dogs;
        }

        /// <summary>A GET with the owner's own sign-in; a body that is not an object comes back as {"Raw": body} when asked.</summary>
        private static async Task<JObject> ServerGet(HttpClient http, string email, string path, bool raw = false)
        {
            var token = (string)(await Form(http, "/identity/connect/token", ("client_id", "AlviVelApp"), ("grant_type", "password"), ("username", email), ("password", Password)))["access_token"];
            var request = new HttpRequestMessage(HttpMethod.Get, path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var response = await http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + text);
            return raw ? new JObject { ["Raw"] = text } : JObject.Parse(text);
        }

        /// <summary>
        /// The add-dog steps (as DogTests.AddDog takes them) from the side menu up to the pairing offer.
        /// </summary>
        private static async Task AddDogUpToThePairingOffer(string name)
        {
            await HeadlessApp.Do("tap Menu");
            await HeadlessApp.Do("tap Add dog");
            await HeadlessApp.AssertShown<ProfileComponentPage>("Guard first time");
            await HeadlessApp.Do("tap Guard first time");
            await HeadlessApp.Do("tap NEXT");
            await DogTests.StepsToThePairingOffer(name, "Beagle");
        }

        /// <summary>
        /// A new owner with a dog, made through the server stand-in's routes as the app's sign-up and add-dog steps
        /// make them (register, the mailed code, the owner's details, the dog); returns the e-mail address.
        /// </summary>
        internal static async Task<string> SeedOwnerWithDog(HttpClient http, string dogName)
        {
            var email = $"owner-{Guid.NewGuid():N}@example.com";
            var registered = await Form(http, "/identity/accountapi/register", ("username", email), ("password", Password));
            var authId = (string)registered["userid"];
            var mails = JArray.Parse(await http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(email)));
            var code = Regex.Match((string)mails.Last()["Body"], @"code=(\d+)").Groups[1].Value;
            (await http.GetAsync($"/identity/accountapi/verify?userId={authId}&code={code}")).EnsureSuccessStatusCode();
            var token = (string)(await Form(http, "/identity/connect/token", ("client_id", "AlviVelApp"), ("grant_type", "password"), ("username", email), ("password", Password)))["access_token"];
            var user = await Post(http, token, "/legacy/Users", new JObject { ["FirstName"] = "Ada", ["LastName"] = "Walker", ["Email"] = email, ["TermsAgreed"] = true, ["Culture"] = "en-GB",
                ["Address"] = new JObject { ["AddressLineOne"] = "Storgatan 1", ["TownOrCity"] = "Lund", ["PostalCode"] = "222 22", ["CountryAlpha2Code"] = "SE" } });
            await Post(http, token, $"/legacy/Users/{user["Id"]}/Dogs", new JObject { ["Name"] = dogName, ["BirthDate"] = "2019-05-17", ["IsFemale"] = true, ["Weight"] = 12.5, ["IanaTimeZoneName"] = "Europe/London" });
            return email;
        }

        /// <summary>Signs the owner in from the start screen and waits for the dog's summary (AccountTests.SignIn).</summary>
        internal static Task SignIn(string email) => AccountTests.SignIn(email);

        private static async Task<JObject> Form(HttpClient http, string path, params (string, string)[] fields)
        {
            var response = await http.PostAsync(path, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + body);
            return JObject.Parse(body);
        }

        private static async Task<JObject> Post(HttpClient http, string token, string path, JObject body)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json") };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var response = await http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + text);
            return JObject.Parse(text);
        }
    }
}
