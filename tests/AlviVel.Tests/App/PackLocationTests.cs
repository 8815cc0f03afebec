using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AlviVel.Common.Location.Utilities;
using AlviVel.Mobile.UI.Pages.Dogs.Header;
using AlviVel.Mobile.UI.Pages.Dogs.Location;
using AlviVel.Mobile.UI.Pages.Dogs.Location.Walks;
using AlviVel.Mobile.UI.Pages.Dogs.Summary;
using AlviVel.Mobile.UI.Pages.Pack.Leaderboards;
using AlviVel.Mobile.UI.Pages.Pack.Statistics;
using AlviVel.Mobile.UI.Pages.Subscription;
using AlviVel.Mobile.UI.Pages.UserAccount;
using AlviVel.Mobile.UI.Pages.UserAccount.Onboarding;
using AlviVel.Mobile.UI.Views.Location.Maps;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xunit;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The pack tab (statistics, leaderboards) and the location tab (GPS monitor status, find my dog, walks) through
    /// the headless app, signed in as an owner with a dog; a GPS monitor is attached and reports its position through
    /// the server stand-in's routes, as the app's attach flow and the device do.
    /// </summary>
    [Collection("Forms")]
    public class PackLocationTests
    {
        private const string Password = AccountTests.Password;

        private readonly HttpClient _http;

        public PackLocationTests(FormsCollection.AppServer server) => _http = server.Server.Http;

        [Fact]
        public async Task PackStatisticsComeFromTheDogsHeldAndPullToRefreshShowsANewDog()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var name = "Pip" + Suffix();
            var owner = await SeedOwnerWithDog(name, "Beagle");
            await SeedOwnerWithDog(name, "Beagle");
            await SignIn(owner.Email);

            await HeadlessApp.Do("tap Pack parent");
            await HeadlessApp.AssertShown<StatisticsPage>("Statistics popular names", name, "Statistics popular breeds", "Beagle");
            // The name is listed among the popular names, not only as the newest dog.
            var shown = await Screen();
            Assert.Contains(name, shown.Substring(shown.IndexOf("Statistics popular names", StringComparison.Ordinal)));

            var newcomer = "Newt" + Suffix();
            await SeedOwnerWithDog(newcomer, "Beagle");
            Assert.DoesNotContain(newcomer, await Screen());
            await HeadlessApp.Do("pull");
            await HeadlessApp.AssertShown<StatisticsPage>("Statistics newest dogs", newcomer);
        }

        /// <summary>
        /// Leaderboards are for members: without a membership the join advert shows instead, and its button opens
        /// joining; a member (here through an insurance policy) sees the boards, one card at a time, the next brought by a swipe.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task LeaderboardsShowForAMemberAndTheJoinAdvertOtherwise(bool member)
        {
            if (HeadlessApp.RanInOwnProcess(this, $"member: {member}"))
                return;
            var owner = await SeedOwnerWithDog("Rex", "Beagle");
            if (member)
                await InsureForMembership(owner);
            await SignIn(owner.Email);

            await HeadlessApp.Do("tap Pack parent");
            await HeadlessApp.Do("tap Leaderboards");
            if (member)
            {
                await HeadlessApp.AssertShown<LeaderboardsPage>("Most active");
                Assert.DoesNotContain("Leaderboards PPL advert", await Screen());
                await HeadlessApp.Do("swipe left");
                await HeadlessApp.AssertShown<LeaderboardsPage>("Furthest travelled");
                return;
            }

            await HeadlessApp.AssertShown<LeaderboardsPage>("Leaderboards PPL advert");
            Assert.DoesNotContain("Most active", await Screen());
            await HeadlessApp.Do("tap DogPointsFindOutMoreButton");
            await HeadlessApp.AssertShown<JoinNowPage>();
        }

        [Fact]
        public async Task LocationTabShowsTheMonitorAsTheHubPushesItAndLiveTrackingTurnsOff()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var owner = await SeedOwnerWithDog("Rex", "Beagle");
            var serial = await AttachGpsMonitor(owner);
            await DeviceReports(serial, 51.5010, -0.1210, battery: 0.8);
            await SignIn(owner.Email);

            await HeadlessApp.Do("tap Heading");
            await HeadlessApp.AssertShown<LocationPage>("80%", "Has contact", "Button start a walk");

            // The monitor's next report reaches the open page through the hub.
            await DeviceReports(serial, 51.5011, -0.1211, battery: 0.55);
            await HeadlessApp.AssertShown<LocationPage>("55%", "Has contact");

            // Live tracking started (as find my dog starts it) and a fix: the tab shows it live, with its snooze.
            await Send(HttpMethod.Put, owner.Token, $"/location/api/user/{owner.UserId}/dog/{owner.DogId}/livetracking/start/find");
            await DeviceReports(serial, 51.5012, -0.1212, battery: 0.5);
            await HeadlessApp.AssertShown<LocationPage>("Live tracking", "Live tracking snooze");

            await HeadlessApp.Do("tap Live tracking snooze");
            await HeadlessApp.AssertShown<TurnOffLiveTrackingPage>("Snooze confirm");
            await HeadlessApp.Do("tap Confirm");
            await HeadlessApp.AssertShown<LocationPage>("Has contact", "Button start a walk");
            Assert.Equal(0, (int)(await Monitor(owner))["LiveTrackingReason"]);
        }

        [Fact]
        public async Task GpsSettingsChosenFromTheDogsMonitorPanelAreSaved()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var owner = await SeedOwnerWithDog("Rex", "Beagle");
            var serial = await AttachGpsMonitor(owner);
            await DeviceReports(serial, 51.5010, -0.1210, battery: 0.8);
            await SignIn(owner.Email);

            // The dog's picture in the header opens its profile.
            await HeadlessApp.Do("tap Rex");
            await HeadlessApp.AssertShown<DogProfilePage>("Adjust settings");
            await HeadlessApp.Do("tap DogMonitorAdjustSettings");
            await HeadlessApp.AssertShown<AlviVelGpsSettingsPage>();
            await HeadlessApp.Do("tap UrgentOption");
            await HeadlessApp.Do("tap Save");
            await HeadlessApp.AssertShown<DogProfilePage>();
            Assert.Equal(2, (int)(await Monitor(owner))["PhoneHomeCadence"]);
        }

        [Fact]
        public async Task FindMyDogTracksLiveAndShowsTheDogAndThePhoneOnTheMap()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var owner = await SeedOwnerWithDog("Rex", "Beagle");
            var serial = await AttachGpsMonitor(owner);
            await DeviceReports(serial, 51.5010, -0.1210, battery: 0.8);
            await SignIn(owner.Email);
            await HeadlessApp.Do("tap Heading");
            await HeadlessApp.AssertShown<LocationPage>("Has contact");

            await HeadlessApp.Do("tap FindMyDogButton");
            await HeadlessApp.AssertShown<FindMyDogPage>("Turning on", "Cancel live tracking");
            Assert.Equal(1, (int)(await Monitor(owner))["LiveTrackingReason"]);

            // The collar's fix arrives through the hub: after the ready-to-show step the map shows it.
            const double dogLatitude = 51.5030, dogLongitude = -0.1250;
            await DeviceReports(serial, dogLatitude, dogLongitude, battery: 0.8);
            await HeadlessApp.AssertShown<FindMyDogPage>("Lost dog map button active");

            var (pin, region, mapType) = await HeadlessApp.OnMain(() =>
            {
                var map = Only<DogLocationMap>(HeadlessApp.CurrentPage());
                return Task.FromResult((map.Pins.Single().Position, map.VisibleRegion, map.MapType));
            });
            Assert.Equal(new Position(dogLatitude, dogLongitude), pin);
            // Centred between the dog and the phone (the device's fixed position, 51.5080, -0.1281).
            Assert.Equal((dogLatitude + 51.5080) / 2, region.Center.Latitude, 6);
            Assert.Equal((dogLongitude + -0.1281) / 2, region.Center.Longitude, 6);
            Assert.Equal(MapType.Street, mapType);

            // The map toolbar's map-type button and the notch's sound button (its picture: sound on), tapped.
            await HeadlessApp.Do("tap map_toggle");
            await HeadlessApp.AssertShown<FindMyDogPage>("map [Hybrid]");
            await HeadlessApp.Do("tap pinging_button");
            await HeadlessApp.AssertShown<FindMyDogPage>("image: muted_button");
        }

        [Fact]
        public async Task AWalkWithoutAMembershipIsTrackedButNotRecordedAndTheAdvertShows()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var owner = await SeedOwnerWithDog("Rex", "Beagle");
            var serial = await AttachGpsMonitor(owner);
            await DeviceReports(serial, 51.5010, -0.1210, battery: 0.8);
            await SignIn(owner.Email);
            await HeadlessApp.Do("tap Heading");
            await HeadlessApp.AssertShown<LocationPage>("Button start a walk", "Walks advert");

            await WalkFrom(serial);

            await HeadlessApp.AssertShown<LocationPage>("Button start a walk", "Walks advert");
            Assert.DoesNotContain("Near 51.501", await Screen());
            await HeadlessApp.Do("tap Walks advert");
            await HeadlessApp.AssertShown<RecordWalksAdvertPage>("Record walks advert", "Learn more");
        }

        [Fact]
        public async Task AMembersWalkIsRecordedShownInDetailAndDeleted()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            // A phone set to a language with a region (the walk page picks miles or kilometres from it).
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-GB");
            try
            {
                var owner = await SeedOwnerWithDog("Rex", "Beagle");
                await InsureForMembership(owner);
                var serial = await AttachGpsMonitor(owner);
                await DeviceReports(serial, 51.5010, -0.1210, battery: 0.8);
                await SignIn(owner.Email);
                await HeadlessApp.Do("tap Heading");
                await HeadlessApp.AssertShown<LocationPage>("Button start a walk", "Record walks list empty");

                await WalkFrom(serial);

                await HeadlessApp.AssertShown<LocationPage>("This month", "Near 51.501, -0.121");
                await HeadlessApp.Do("tap Near 51.501, -0.121");
                await HeadlessApp.AssertShown<WalkPage>("Today", "Delete");

                await HeadlessApp.Do("tap map");
                var detail = await HeadlessApp.AssertShown<WalkDetailPage>();
                var route = await Eventually(() => Descendants(detail).OfType<DogLocationMap>().SingleOrDefault()?.MapElements.OfType<Polyline>().SingleOrDefault()?.Geopath.ToList());
                Assert.Equal(new[] { 51.501, 51.502, 51.503 }, route.Select(p => Math.Round(p.Latitude, 3)));
                await HeadlessApp.Do("back");

                await HeadlessApp.AssertShown<WalkPage>("Delete");
                await HeadlessApp.Do("tap DeleteWalkButton");
                await HeadlessApp.Do("tap Delete walk prompt confirm");
                await HeadlessApp.AssertShown<LocationPage>("Record walks list empty");
                Assert.DoesNotContain("Near 51.501", await Screen());
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
            }
        }

        /// <summary>Starts a walk from the location tab, the collar reports three fixes, then the walk is ended.</summary>
        private async Task WalkFrom(string serial)
        {
            await HeadlessApp.Do("tap Button start a walk");
            await HeadlessApp.AssertShown<StartWalkPage>("Start walk not started", "YES");
            await HeadlessApp.Do("tap YES");
            await HeadlessApp.AssertShown<LocationPage>("Start walk in progress");
            for (var i = 1; i <= 3; i++)
                await DeviceReports(serial, 51.500 + i / 1000.0, -0.120 - i / 1000.0, battery: 0.8);
            await HeadlessApp.AssertShown<LocationPage>("Live tracking", "Button end walk");
            await HeadlessApp.Do("tap Button end walk");
            await HeadlessApp.AssertShown<EndWalkPage>("End walk");
            await HeadlessApp.Do("tap YES");
        }

        private record Owner(string Email, string UserId, string DogId, string Token);

        /// <summary>
        /// A new owner with a dog, made through the server stand-in's routes as the app's sign-up and add-dog steps
        /// make them: register, the mailed code, the token, the owner's details, the dog.
        /// </summary>
        private async Task<Owner> SeedOwnerWithDog(string dogName, string breedName)
        {
            var email = $"pack-{Guid.NewGuid():N}@example.com";
            var authId = (string)(await Form("/identity/accountapi/register", ("username", email), ("password", Password)))["userid"];
            var mails = JArray.Parse(await _http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(email)));
            var code = Regex.Match((string)mails.Last()["Body"], @"code=(\d+)").Groups[1].Value;
            (await _http.GetAsync($"/identity/accountapi/verify?userId={authId}&code={code}")).EnsureSuccessStatusCode();
            var token = (string)(await Form("/identity/connect/token", ("client_id", "AlviVelApp"), ("grant_type", "password"), ("username", email), ("password", Password)))["access_token"];
            var user = await Send(HttpMethod.Post, token, "/legacy/Users", new JObject { ["FirstName"] = "Ada", ["LastName"] = "Walker", ["Email"] = email, ["TermsAgreed"] = true, ["Culture"] = "en-GB" });
            var breed = JArray.Parse(await _http.GetStringAsync("/legacy/DogBreeds")).Single(b => (string)b["Name"] == breedName);
            var dog = await Send(HttpMethod.Post, token, $"/legacy/Users/{user["Id"]}/Dogs", new JObject
            {
                ["Name"] = dogName, ["Breed"] = breed, ["BirthDate"] = "2019-05-17", ["IsFemale"] = true, ["Weight"] = 12.5,
                ["IanaTimeZoneName"] = "Europe/London", ["IsVisibleInPack"] = true
            });
            return new Owner(email, (string)user["Id"], (string)dog["Id"], token);
        }

        /// <summary>Attaches a new GPS monitor by its code as the app's manual-entry step does; returns its serial number.</summary>
        private async Task<string> AttachGpsMonitor(Owner owner)
        {
            var letters = new string(Guid.NewGuid().ToString("N").Select(c => (char)('A' + c % 26)).Take(7).ToArray());
            var validator = new Base26LuhnAlgorithmChecksumValidator();
            var serial = Enumerable.Range('A', 26).Select(c => letters + (char)c).First(validator.IsValid);
            var paired = await Send(HttpMethod.Post, owner.Token, $"/legacy/Users/{owner.UserId}/Dogs/{owner.DogId}/Monitors",
                new JObject { ["PairRequest"] = new JObject { ["Type"] = "Location", ["SerialNumber"] = serial } });
            Assert.True(paired["MaybeDogMonitor"]?.HasValues == true, paired.ToString());
            return serial;
        }

        /// <summary>The GPS monitor's report to the IoT hub, by its serial number, as the device sends it.</summary>
        private async Task DeviceReports(string serial, double latitude, double longitude, double battery)
        {
            var body = new JObject { ["Latitude"] = latitude, ["Longitude"] = longitude, ["AccuracyMetres"] = 8, ["BatteryLevelFraction"] = battery };
            (await _http.PostAsync($"/devices/{serial}/messages/events", new StringContent(body.ToString(), Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
        }

        private async Task<JObject> Monitor(Owner owner) =>
            (JObject)(await Send(HttpMethod.Get, owner.Token, $"/legacy/Users/{owner.UserId}/Dogs/{owner.DogId}/Monitors"))["Monitor"];

        /// <summary>A membership as the stand-in gives one: an insurance policy bought on a quote (insured dogs are members).</summary>
        private async Task InsureForMembership(Owner owner)
        {
            var quote = await Send(HttpMethod.Get, owner.Token, $"/insurance/api/user/{owner.UserId}/dog/{owner.DogId}/quote");
            var quoteId = (string)quote.SelectTokens("$..QuoteId").First();
            var sale = await Send(HttpMethod.Post, owner.Token, $"/insurance/api/user/{owner.UserId}/dog/{owner.DogId}/policy", new JObject
            {
                ["QuoteId"] = quoteId, ["DeclarationAgreedToAt"] = DateTime.UtcNow,
                ["PaymentDetails"] = new JObject { ["SortCode"] = "12-34-56", ["BankAccountNumber"] = "12345678", ["HolderName"] = "Ada Walker" }
            });
            Assert.Equal("SuccessfulPolicySale", (string)sale["PolicySaleResponse"]["Type"]);
        }

        /// <summary>Starts the app on a new data folder and signs the owner in, closing the first sign-in's tour.</summary>
        internal static async Task SignIn(string email)
        {
            // A new install in a new process starts with no breeds cached; an earlier app in this test process left its
            // breeds in BreedFacade's static cache, which would keep the new app from storing them (its dogs then have no breed).
            if (Application.Current != null)
                await HeadlessApp.OnMain(() =>
                {
                    new AlviVel.Mobile.UI.Facades.Breeds.BreedFacade().Clear();
                    return Task.CompletedTask;
                });
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(email);
        }

        /// <summary>Reads on the main thread until the value is there (at most 10 s, as the page loads it).</summary>
        private static async Task<T> Eventually<T>(Func<T> read) where T : class
        {
            for (var waited = System.Diagnostics.Stopwatch.StartNew(); ; HeadlessApp.Settle())
            {
                var value = await HeadlessApp.OnMain(() => Task.FromResult(read()));
                if (value != null)
                    return value;
                Assert.True(waited.Elapsed < TimeSpan.FromSeconds(10), "Not shown:\n" + await Screen());
                await Task.Delay(200);
            }
        }

        private static Task<string> Screen() => HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Show()));

        private static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        private static T Only<T>(Element page) where T : Element => Descendants(page).OfType<T>().Single();

        private static string Suffix() => Guid.NewGuid().ToString("N").Substring(0, 6);

        private async Task<JObject> Form(string path, params (string, string)[] fields)
        {
            var response = await _http.PostAsync(path, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + body);
            return JObject.Parse(body);
        }

        private async Task<JObject> Send(HttpMethod method, string token, string path, JObject body = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null) request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var response = await _http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + text);
            return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        }
    }
}
