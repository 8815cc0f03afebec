using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Globalization;
using AlviVel.Mobile.UI.Pages.Dogs.Activity;
using AlviVel.Mobile.UI.Pages.Dogs.Food;
using AlviVel.Mobile.UI.Pages.Dogs.Summary;
using AlviVel.Mobile.UI.Pages.Dogs.Weight.IdealWeight;
using Xamarin.Forms;
using WeightChangeWarningPage = AlviVel.Mobile.UI.Pages.Dogs.Weight.WeightChangeWarningPage;
using WeightHistoryPage = AlviVel.Mobile.UI.Pages.Dogs.Weight.HistoryPage;
using WeightDetailPage = AlviVel.Mobile.UI.Pages.Dogs.Weight.DetailPage;
using AlviVel.Mobile.UI.Pages.UserAccount;
using AlviVel.Mobile.UI.Pages.UserAccount.Onboarding;
using Newtonsoft.Json.Linq;
using Xunit;
using Xunit.Abstractions;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The dog's health jobs through the headless app: the summary figures, the activity history and a day's detail,
    /// the distance calibration, the food recommendation (UK), weights and the ideal weight, the weight-change warning.
    /// </summary>
    [Collection("Forms")]
    public class HealthTests
    {
        private readonly FormsCollection.AppServer _server;
        private readonly ITestOutputHelper _output;

        public HealthTests(FormsCollection.AppServer server, ITestOutputHelper output)
        {
            _server = server;
            _output = output;
        }

        [Fact]
        public async Task SummaryShowsFiguresFromTheUploadedDataAndTheFilterChangesThePeriod()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var dog = await SeedOwnerWithDog("Biscuit");
            await UploadActivity(dog, daysAgo: 20, days: 1, heavy: true);
            await UploadActivity(dog, daysAgo: 3);
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(dog.Email);

            // The best day of the last 7 days: two hours' walking and one running, each day.
            await HeadlessApp.AssertShown<SummaryPage>("Total distance", "180 / ", "Walking", "120 mins", "Running", "60 mins");
            Assert.DoesNotContain("Attach an AlviVel", await Screen());
            await HeadlessApp.Do("tap Last 7 days");
            await HeadlessApp.Do("tap Last 30 days");
            // 20 days ago three more hours of running.
            await HeadlessApp.AssertShown<SummaryPage>("Last 30 days", "360 / ", "240 mins");
        }

        [Fact]
        public async Task SummaryWithoutANetworkShowsTheRetryStateAndRetryReloadsOnceBack()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var dog = await SeedOwnerWithDog("Biscuit");
            await UploadActivity(dog, daysAgo: 3);
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(dog.Email);
            await HeadlessApp.Do("tap Activity");

            AlviVel.Mobile.Headless.Services.HeadlessConnectivity.NetworkEnabled = false;
            await HeadlessApp.Do("tap Summary");
            await HeadlessApp.AssertShown<SummaryPage>("No connection", "TRY AGAIN");
            AlviVel.Mobile.Headless.Services.HeadlessConnectivity.NetworkEnabled = true;
            await HeadlessApp.Do("tap TRY AGAIN");
            await HeadlessApp.AssertShown<SummaryPage>("Total distance", "120 mins");
        }

        [Fact]
        public async Task ActivityHistoryListsTheDaysLoadsOlderMonthsOnScrollAndOpensADay()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var dog = await SeedOwnerWithDog("Biscuit");
            await UploadActivity(dog, daysAgo: 100, days: 1);
            // A month of days, more than the screen shows.
            await UploadActivity(dog, daysAgo: 30);
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(dog.Email);

            await HeadlessApp.Do("tap Activity");
            var yesterday = DayText(DateTime.UtcNow.Date.AddDays(-1));
            var older = DayText(DateTime.UtcNow.Date.AddDays(-100));
            await HeadlessApp.AssertShown<HistoryPage>(yesterday);
            Assert.DoesNotContain(older, await Screen());
            // The owner swipes to the end of the list (the host's scroll command).
            Assert.Null(await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Scroll())));
            await HeadlessApp.AssertShown<HistoryPage>(older);

            await HeadlessApp.Do("tap " + yesterday);
            await HeadlessApp.AssertShown<DayPage>("Yesterday", "Walking", "120 mins", "Running", "60 mins", "Tune distance");
        }

        [Fact]
        public async Task ADistanceCalibrationChangesTheDaysDistance()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            // A calibration holds from the day it is made: today's walk, in the last two whole hours. Near midnight UTC
            // the dog lives in Tokyo, where the day began at 15:00 UTC.
            var dog = await SeedOwnerWithDog("Biscuit", DateTime.UtcNow.Hour < 2 ? "Asia/Tokyo" : "Europe/London");
            await UploadActivity(dog, daysAgo: 1, walkHour: (DateTime.UtcNow.Hour + 22) % 24);
            var today = DateTime.UtcNow.Date.ToString("yyyy-MM-dd");
            var path = $"/activity/api/Users/{dog.UserId}/Dogs/{dog.DogId}/Activity/Days?startDate={today}&endDate={today}";
            var uncalibrated = (double)(await Send(HttpMethod.Get, dog.Email, path))[0]["TotalDistance"];
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            try
            {
                await OnMainInCulture(new CultureInfo("en-GB"));
                await HeadlessApp.Start(HeadlessApp.NewDataFolder());
                await AccountTests.SignIn(dog.Email);

                await HeadlessApp.Do("tap Activity");
                await HeadlessApp.AssertShown<HistoryPage>(DayText(DateTime.UtcNow.Date));
                await HeadlessApp.Do("tap " + DayText(DateTime.UtcNow.Date));
                await HeadlessApp.AssertShown<DayPage>("Today", "Miles", "Tune distance");
                var miles = MilesShown(await Screen());
                await HeadlessApp.Do("tap Tune distance");
                await HeadlessApp.Do("type DistanceCalibrationPercentagePicker 50");
                await HeadlessApp.Do("tap Close");
                // Half as much again: the dog's stride for today, 50% longer (each figure shown to a tenth of a mile).
                var calibrated = miles;
                for (var tries = 0; tries < 40 && calibrated == miles; tries++, HeadlessApp.Settle())
                {
                    await HeadlessApp.AssertShown<DayPage>("Today", "Miles");
                    calibrated = MilesShown(await Screen());
                }
                Assert.InRange(calibrated, 1.5 * miles - 0.13, 1.5 * miles + 0.13);

                // The calibration goes up with the next upload and the server's day total follows it.
                await HeadlessApp.OnMain(() => { Application.Current.SendSleep(); Application.Current.SendResume(); return Task.CompletedTask; });
                JToken days = null;
                for (var tries = 0; tries < 40 && (days == null || (double)days[0]["TotalDistance"] == uncalibrated); tries++, await Task.Delay(250))
                    days = await Send(HttpMethod.Get, dog.Email, path);
                Assert.Equal(1.5 * uncalibrated, (double)days[0]["TotalDistance"], 0);
            }
            finally
            {
                await OnMainInCulture(culture ?? CultureInfo.InvariantCulture);
            }
        }

        [Fact]
        public async Task OnAPhoneWhoseLanguageHasNoRegionTheDaysDistanceIsInKilometres()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var dog = await SeedOwnerWithDog("Biscuit");
            await UploadActivity(dog, daysAgo: 3);
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            try
            {
                // The Android head falls back to the language alone for a locale .NET does not know.
                await OnMainInCulture(new CultureInfo("en"));
                await HeadlessApp.Start(HeadlessApp.NewDataFolder());
                await AccountTests.SignIn(dog.Email);

                await HeadlessApp.Do("tap Activity");
                var yesterday = DayText(DateTime.UtcNow.Date.AddDays(-1));
                await HeadlessApp.AssertShown<HistoryPage>(yesterday);
                await HeadlessApp.Do("tap " + yesterday);
                await HeadlessApp.AssertShown<DayPage>("Yesterday", "Walking", "120 mins", "Kilometer");
            }
            finally
            {
                await OnMainInCulture(culture ?? CultureInfo.InvariantCulture);
            }
        }

        [Fact]
        public async Task FoodRecommendsARecipeAndAmountUnderEnGb()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var dog = await SeedOwnerWithDog("Biscuit");
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            try
            {
                await OnMainInCulture(new CultureInfo("en-GB"));
                await HeadlessApp.Start(HeadlessApp.NewDataFolder());
                await AccountTests.SignIn(dog.Email);

                await HeadlessApp.Do("tap Food");
                await HeadlessApp.AssertShown<FoodPage>("AlviVel Adult", "CALCULATION GRAMS PER DAY", "Why this amount");
                await HeadlessApp.Do("tap Why this amount");
                await HeadlessApp.AssertShown<FoodCalculationPage>("Info which dog Biscuit", "AlviVel Adult");
                await HeadlessApp.Do("back");
                await HeadlessApp.Do("tap Recommendation");
                await HeadlessApp.AssertShown<FoodRecipeInfoPage>("AlviVel Adult", "Buy");
            }
            finally
            {
                await OnMainInCulture(culture ?? CultureInfo.InvariantCulture);
            }
        }

        [Fact]
        public async Task AWeightIsAddedAndTheIdealWeightSetThroughBodyConditionReachesTheServer()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var dog = await SeedOwnerWithDog("Biscuit");
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(dog.Email);

            await HeadlessApp.Do("tap Weight");
            // Once its (still empty) weights have loaded, the panel asks for the current weight.
            await HeadlessApp.AssertShown<WeightHistoryPage>("Weight selector update current weight prompt");
            await EnterWeight("21");
            await HeadlessApp.AssertShown<WeightHistoryPage>("21.0");

            await HeadlessApp.Do("tap Ideal weight menu set ideal weight");
            await HeadlessApp.Do("tap Continue");
            await HeadlessApp.AssertShown<IdealWeightMenuPage>();
            await HeadlessApp.Do("tap Ideal weight menu set ideal weight");
            await HeadlessApp.Do("type DogSetIdealWeightEntry 18");
            await HeadlessApp.Do("type DogSetIdealWeightWeeklyWeightChangePicker 1.0%");
            await HeadlessApp.Do("tap Save");
            await HeadlessApp.AssertShown<WeightHistoryPage>("18.0", "Ideal weight");

            // The dog saved locally goes up with the next upload (the app's return to the foreground).
            await HeadlessApp.OnMain(() => { Application.Current.SendSleep(); Application.Current.SendResume(); return Task.CompletedTask; });
            JToken saved = null;
            for (var tries = 0; tries < 40 && (double?)saved?["IdealWeightKg"] != 18; tries++, await Task.Delay(250))
                saved = (await Send(HttpMethod.Get, dog.Email, $"/legacy/Users/{dog.UserId}/Dogs/{dog.DogId}"));
            Assert.Equal(18, (double)saved["IdealWeightKg"]);
            Assert.Equal(0.01, (double)saved["ProportionalWeeklyChange"], 3);
        }

        /// <summary>
        /// A dog with one weight day: the weight tab shows the weight with its unit, and the day's detail (the
        /// carousel's first and only item) shows them too.
        /// </summary>
        [Fact]
        public async Task ASingleWeightDaysDetailShowsTheWeightWithItsUnit()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var dog = await SeedOwnerWithDog("Biscuit");
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(dog.Email);

            await HeadlessApp.Do("tap Weight");
            await HeadlessApp.AssertShown<WeightHistoryPage>("Weight selector update current weight prompt");
            await EnterWeight("20");
            // The weight and its unit, a no-break space between.
            await HeadlessApp.AssertShown<WeightHistoryPage>("20.0\u00a0kg");
            await HeadlessApp.Do("tap 20.0");
            await HeadlessApp.AssertShown<WeightDetailPage>("20.0", "kg");
        }

        [Fact]
        public async Task AWeightMoreThanATenthFromTheBaselineShowsTheWeightChangeWarning()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var dog = await SeedOwnerWithDog("Biscuit");
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(dog.Email);

            await HeadlessApp.Do("tap Weight");
            // Once its (still empty) weights have loaded, the panel asks for the current weight.
            await HeadlessApp.AssertShown<WeightHistoryPage>("Weight selector update current weight prompt");
            // The first weight of an adult dog becomes its baseline; 22 kg is within a tenth of 20 kg.
            await EnterWeight("20");
            await HeadlessApp.AssertShown<WeightHistoryPage>("20.0");
            await EnterWeight("22");
            await HeadlessApp.AssertShown<WeightHistoryPage>("22.0");
            await EnterWeight("22.1");
            await HeadlessApp.AssertShown<WeightChangeWarningPage>();
        }

        private const string Password = AccountTests.Password;

        private sealed class SeededDog
        {
            public string Email;
            public string UserId;
            public string DogId;
        }

        private static async Task<string> Screen() => await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Show()));

        /// <summary>The day's distance as the day page shows it: the figure above "Miles".</summary>
        private static double MilesShown(string screen)
        {
            var lines = screen.Split('\n').Select(l => l.Trim()).ToList();
            return double.Parse(lines[lines.IndexOf("label: Miles") - 1].Substring("label: ".Length), CultureInfo.InvariantCulture);
        }

        /// <summary>A date as the history lists it (en-GB, the server's day text for the app's culture).</summary>
        private static string DayText(DateTime date) => date.ToString("dddd d MMMM", CultureInfo.GetCultureInfo("en-GB"));

        /// <summary>The machine's culture as the app reads it (LC_ALL for the headless host): the region rule follows it.</summary>
        private static Task OnMainInCulture(CultureInfo culture) => HeadlessApp.OnMain(() =>
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentCulture.ClearCachedData();
            return Task.CompletedTask;
        });

        /// <summary>On the weight tab: the current weight's editor, the weight in kilograms, save.</summary>
        private static async Task EnterWeight(string kg)
        {
            var screen = await Screen();
            await HeadlessApp.Do(screen.Contains("Weight selector update current weight prompt") ? "tap Weight selector update current weight prompt" : "tap Weight selector current weight");
            await HeadlessApp.Do("type DogWeightEntryEntry " + kg);
            await HeadlessApp.Do("tap SAVE");
        }

        /// <summary>
        /// A new owner with a dog, made through the server stand-in's routes as the app's sign-up and add-dog steps
        /// make them (register, the mailed code, the owner's details, the dog); returns the e-mail address.
        /// </summary>
        private async Task<SeededDog> SeedOwnerWithDog(string dogName, string timeZone = "Europe/London")
        {
            var http = _server.Server.Http;
            var email = $"health-{Guid.NewGuid():N}@example.com";
            var authId = (string)(await Form("/identity/accountapi/register", ("username", email), ("password", Password)))["userid"];
            var mails = JArray.Parse(await http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(email)));
            var code = Regex.Match((string)mails.Last()["Body"], @"code=(\d+)").Groups[1].Value;
            (await http.GetAsync($"/identity/accountapi/verify?userId={authId}&code={code}")).EnsureSuccessStatusCode();
            var user = await Send(HttpMethod.Post, email, "/legacy/Users", new JObject { ["FirstName"] = "Hana", ["LastName"] = "Heal", ["Email"] = email, ["TermsAgreed"] = true, ["Culture"] = "en-GB" });
            var beagle = JArray.Parse(await http.GetStringAsync("/legacy/DogBreeds")).First(b => (string)b["Name"] == "Beagle");
            var dog = await Send(HttpMethod.Post, email, $"/legacy/Users/{user["Id"]}/Dogs", new JObject { ["Name"] = dogName, ["Breed"] = beagle, ["BirthDate"] = "2019-05-17", ["IsFemale"] = true, ["Weight"] = 20.0, ["IanaTimeZoneName"] = timeZone });
            return new SeededDog { Email = email, UserId = (string)user["Id"], DogId = (string)dog["Id"] };
        }

        /// <summary>
        /// A fetch from the dog's Bluetooth monitor uploaded as the app uploads it (the monitor made and attached as
        /// pairing makes it the first time): from midnight UTC <paramref name="daysAgo"/> days back, for
        /// <paramref name="days"/> days or until now, each day two hours' walking (from <paramref name="walkHour"/>, 8-10) and one hour running (17),
        /// else resting, or with <paramref name="heavy"/> three more hours running (11-14); steps only while walking.
        /// Older data goes up first, as a monitor gives it.
        /// </summary>
        private async Task UploadActivity(SeededDog dog, int daysAgo, int days = 0, bool heavy = false, int walkHour = 8)
        {
            var monitor = (await Send(HttpMethod.Get, dog.Email, $"/legacy/Users/{dog.UserId}/Dogs/{dog.DogId}"))["Monitor"];
            if (monitor == null || monitor.Type == JTokenType.Null)
            {
                monitor = await Send(HttpMethod.Post, dog.Email, "/legacy/Monitors", new JObject { ["IeeeAddress"] = "C0:FF:EE:00:00:01", ["ConnectionKey"] = Guid.NewGuid().ToString("N"), ["Model"] = 6, ["MonitorType"] = 0 });
                await Send(HttpMethod.Post, dog.Email, $"/legacy/Users/{dog.UserId}/Dogs/{dog.DogId}/Monitors/{monitor["Id"]}");
            }

            var now = DateTime.UtcNow;
            var epoch = now.Date.AddDays(-daysAgo);
            var stamps = days > 0 ? days * 144 : (int)((now - epoch).TotalSeconds / 600);
            var activity = new List<byte> { 0, 0 };
            var steps = new List<byte> { 0, 0 };
            for (var stamp = 0; stamp < stamps; stamp++)
            {
                var hour = stamp / 6 % 24;
                activity.Add(hour >= walkHour && hour < walkHour + 2 ? (byte)0x55 : hour == 17 || (heavy && hour >= 11 && hour < 14) ? (byte)0xF8 : (byte)0x01);
                if (stamp % 6 == 5)
                    steps.Add(hour >= walkHour && hour < walkHour + 2 ? (byte)0xF8 : (byte)0x00);
            }

            var fetch = new JObject
            {
                ["Timestamp"] = now.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                ["MonitorEpoch"] = epoch.ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                ["ActivityData"] = new JArray(Convert.ToBase64String(activity.ToArray())),
                ["StepsData"] = new JArray(Convert.ToBase64String(steps.ToArray())),
                ["MonitorId"] = monitor["Id"],
                ["DogId"] = dog.DogId,
                ["MonitorModel"] = 6
            };
            var processed = await Send(HttpMethod.Post, dog.Email, $"/activity/api/Fetch/{dog.UserId}", new JObject { ["Fetches"] = new JArray(fetch) });
            Assert.NotEmpty(processed["Fetches"][0]["ActivityBlocks"]);
        }

        private async Task<JObject> Form(string path, params (string Name, string Value)[] fields)
        {
            var response = await _server.Server.Http.PostAsync(path, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Name, f.Value))));
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + body);
            return JObject.Parse(body);
        }

        /// <summary>A call to the server stand-in with the owner's own sign-in (the app's OAuth client).</summary>
        private async Task<JToken> Send(HttpMethod method, string email, string path, JToken body = null)
        {
            var token = (string)(await Form("/identity/connect/token", ("client_id", "AlviVelApp"), ("grant_type", "password"), ("username", email), ("password", Password)))["access_token"];
            var request = new HttpRequestMessage(method, path);
            if (body != null)
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var response = await _server.Server.Http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + text);
            return string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
        }
    }
}
