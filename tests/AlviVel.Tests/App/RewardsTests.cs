using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using AlviVel.Mobile.UI.Pages.Dogs.Badges;
using AlviVel.Mobile.UI.Pages.Dogs.Life;
using AlviVel.Mobile.UI.Pages.Subscription;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// Badges and the Life rewards: a signed-in owner whose dog's monitor uploaded four days of
    /// activity (the goal met each day, about 4.4 km walked), the award stand-in awarding from it by the shared rules.
    /// </summary>
    [Collection("Forms")]
    public class RewardsTests : IDisposable
    {
        private const string Password = AccountTests.Password;
        private readonly HttpClient _http;
        private readonly CultureInfo _culture = CultureInfo.DefaultThreadCurrentCulture;

        public RewardsTests(FormsCollection.AppServer server) => _http = server.Server.Http;

        public void Dispose() => CultureInfo.DefaultThreadCurrentCulture = _culture;

        [Fact]
        public async Task TheAlbumShowsBadgesAwardedFromUploadedActivityOpensOneAndOffersLifeWithoutAMembership()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var owner = await OwnerWithActivity(days: 4);
            await SignIn(owner);

            await HeadlessApp.Do("tap Badges");
            await HeadlessApp.AssertShown<BadgesAlbumPage>("3 day streak | Stonehenge", "Learn more");
            await HeadlessApp.Do("tap 3 day streak");
            await HeadlessApp.AssertShown<BadgeDetailPage>("3 day streak", "Meet the daily activity goal 3 days running");
            await HeadlessApp.Do("back");

            // Not a member: the upsell under the album opens the join page with the plan.
            await HeadlessApp.AssertShown<BadgesAlbumPage>("Learn more");
            await HeadlessApp.Do("tap Learn more");
            await HeadlessApp.AssertShown<JoinNowPage>("£0.00 per month One dog");
        }

        [Fact]
        public async Task AMembersLifePageShowsPointsFromTheActivityTheTariffAndOpensThePrizeStoreAndVetCall()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var owner = await OwnerWithActivity(days: 4, member: true);
            await SignIn(owner);

            await HeadlessApp.Do("tap Points");
            await HeadlessApp.AssertShown<LifePage>("Points lifetime total 10", "Points remaining for next tier 490 Silver",
                "Daily activity goal achieved");

            await HeadlessApp.Do("tap Points ways to earn more");
            await HeadlessApp.AssertShown<TariffPage>("SILVER HOUND", "PLATINUM LEGEND", "Daily activity goal achieved | 10");
            await HeadlessApp.Do("back");
            await HeadlessApp.AssertShown<LifePage>("Visit Prize Store", "Book video vet call");

            var output = Console.Out;
            var opened = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(opened));
            try
            {
                await HeadlessApp.Do("tap Visit Prize Store");
                await HeadlessApp.Do("tap Book video vet call");
            }
            finally
            {
                Console.SetOut(output);
            }

            var lines = opened.ToString().Split('\n').Select(l => l.TrimEnd()).Where(l => l.StartsWith("[open] ")).ToList();
            Assert.Contains(lines, l => l.Contains("prizes"));
            Assert.Contains("[open] https://firstvet.com/uk", lines);
        }

        /// <summary>
        /// A new owner (registered, verified by the mailed code, the owner's details) with a Beagle, an activity monitor attached and, for <paramref name="days"/>
        /// above 0, that many days of ten-minute blocks up to now uploaded through the activity service's fetch route as
        /// the app uploads a fetch (all active, about 250 steps an hour); a member when insured (the insurance
        /// stand-in's policy sale makes the dog an AlviVel Life member). Returns the e-mail address.
        /// </summary>
        private async Task<string> OwnerWithActivity(int days, bool member = false)
        {
            var email = $"owner-{Guid.NewGuid():N}@example.com";
            var authId = (string)JObject.Parse(await Form("/identity/accountapi/register", ("username", email), ("password", Password)))["userid"];
            var mail = (string)JArray.Parse(await _http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(email))).Last()["Body"];
            (await _http.GetAsync($"/identity/accountapi/verify?userId={authId}&{mail.Substring(mail.IndexOf("code=", StringComparison.Ordinal))}")).EnsureSuccessStatusCode();
            var token = (string)JObject.Parse(await Form("/identity/connect/token", ("client_id", "AlviVelApp"), ("grant_type", "password"), ("username", email), ("password", Password)))["access_token"];
            var userId = (string)(await Send(token, HttpMethod.Post, "/legacy/Users", new JObject { ["FirstName"] = "Ada", ["LastName"] = "Walker", ["Email"] = email, ["TermsAgreed"] = true, ["Culture"] = "en-GB" }))["Id"];
            var breed = JArray.Parse(await _http.GetStringAsync("/legacy/DogBreeds")).Single(b => (string)b["Name"] == "Beagle");
            var dogId = (string)(await Send(token, HttpMethod.Post, $"/legacy/Users/{userId}/Dogs", new JObject
                { ["Name"] = "Biscuit", ["Breed"] = breed, ["BirthDate"] = "2019-05-17", ["IsFemale"] = true, ["Weight"] = 12.5,
                    // Near midnight UTC the dog lives in Tokyo, where the day (and the member's first day of points) began at 15:00 UTC.
                    ["IanaTimeZoneName"] = DateTime.UtcNow.Hour < 2 ? "Asia/Tokyo" : "Europe/London" }))["Id"];

            var monitor = await Send(token, HttpMethod.Post, "/legacy/Monitors", new JObject { ["IeeeAddress"] = "00:11:22:33:44:55", ["ConnectionKey"] = "A1B2C3D4E5F60718", ["Model"] = 0 });
            await Send(token, HttpMethod.Post, $"/legacy/Users/{userId}/Dogs/{dogId}/Monitors/{monitor["Id"]}");
            if (days > 0)
            {
                var now = DateTime.UtcNow;
                var stamps = days * 144;
                byte[] Chunk(int count, byte value) => new byte[] { 0, 0 }.Concat(Enumerable.Repeat(value, count)).ToArray();
                await Send(token, HttpMethod.Post, $"/activity/api/Fetch/{userId}", new JObject
                {
                    ["Fetches"] = new JArray(new JObject
                    {
                        ["Timestamp"] = now.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                        ["MonitorEpoch"] = now.AddDays(-days).ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                        // One activity chunk (walking then running each ten minutes) and one hourly step chunk.
                        ["ActivityData"] = new JArray(Convert.ToBase64String(Chunk(stamps, 0xD5))),
                        ["StepsData"] = new JArray(Convert.ToBase64String(Chunk(stamps / 6, 0xF4))),
                        ["MonitorId"] = monitor["Id"], ["DogId"] = dogId, ["MonitorModel"] = 0
                    })
                });
            }

            if (member)
            {
                var quote = (JObject)await Send(token, HttpMethod.Get, $"/insurance/api/user/{userId}/dog/{dogId}/quote");
                var quoteId = quote.Descendants().OfType<JProperty>().First(p => p.Name == "QuoteId").Value;
                var sale = await Send(token, HttpMethod.Post, $"/insurance/api/user/{userId}/dog/{dogId}/policy", new JObject
                {
                    ["QuoteId"] = quoteId, ["DeclarationAgreedToAt"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
                    ["PaymentDetails"] = new JObject { ["SortCode"] = "123456", ["BankAccountNumber"] = "12345678", ["HolderName"] = "Ada Walker" }
                });
                Assert.Equal("SuccessfulPolicySale", (string)sale["PolicySaleResponse"]["Type"]);
            }

            return email;
        }

        /// <summary>
        /// A fresh install in the UK (the Life pages' region rule), signed in past the first start's tour. The app
        /// started before in this test process is sent to sleep first, and as a new process would, the new one starts
        /// with no breeds cached (the earlier app left them in BreedFacade's static list, which would keep the new app
        /// from storing them; see StartupTests).
        /// </summary>
        private static async Task SignIn(string email)
        {
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("en-GB");
            if (Xamarin.Forms.Application.Current != null)
                await HeadlessApp.OnMain(() =>
                {
                    Xamarin.Forms.Application.Current.SendSleep();
                    new AlviVel.Mobile.UI.Facades.Breeds.BreedFacade().Clear();
                    // The app's messenger is Forms' process-wide MessagingCenter: the earlier app's pages would hear
                    // the new app's messages (and read its signed-in user from their own, older store).
                    typeof(Xamarin.Forms.MessagingCenter).GetMethod("ClearSubscribers", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                        .Invoke(null, null);
                    return Task.CompletedTask;
                });
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await AccountTests.SignIn(email);
        }

        private async Task<string> Form(string path, params (string Name, string Value)[] fields)
        {
            var response = await _http.PostAsync(path, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Name, f.Value))));
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + text);
            return text;
        }

        private async Task<JToken> Send(string token, HttpMethod method, string path, JObject body = null)
        {
            var request = new HttpRequestMessage(method, path);
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            if (body != null)
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            var response = await _http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + text);
            return string.IsNullOrEmpty(text) ? null : JToken.Parse(text);
        }
    }
}
