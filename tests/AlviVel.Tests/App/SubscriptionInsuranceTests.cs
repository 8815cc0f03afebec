/*
 * Drives the headless app through the membership and insurance journeys from start to finish, and
 * checks each screen and the server's record of what happened. Each test returns at once when
 * HeadlessApp.RanInOwnProcess reports true. Otherwise it runs its steps inside OnAUkPhone. It
 * creates an owner and dog with SeedOwner, buys a policy through BuyPolicy when needed, then
 * starts the app and signs in with SignIn. UI steps go through HeadlessApp.Do, Until waits for app
 * state, and Opened captures what the app prints to the console. Form and Send share the fixture's
 * HTTP client and fail the test on any non-success status.
 */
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
using AlviVel.Mobile.UI.PageModels.Subscription;
using AlviVel.Mobile.UI.Pages.Dogs.Activity;
using AlviVel.Mobile.UI.Pages.Dogs.Insurance;
using AlviVel.Mobile.UI.Pages.Dogs.Summary;
using AlviVel.Mobile.UI.Pages.UserAccount.Onboarding;
using AlviVel.Mobile.UI.Pages.Subscription;
using AlviVel.Mobile.UI.ViewModels.Insurance.Component;
using AlviVel.Mobile.UI.ViewModels.Subscription.Restore;
using AlviVel.Mobile.UI.Views.Library.Pages;
using Newtonsoft.Json.Linq;
using Plugin.InAppBilling;
using Xamarin.Forms;
using Xunit;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The AlviVel Life subscription (join, restore, manage, stop) and the dog's insurance (quote, buy, documents,
    /// claim, too-old alert) through the headless app on a UK phone, for owners made through the server stand-in's
    /// routes. Each runs in a process of its own (a device of its own, with its own store account).
    /// </summary>
    [Collection("Forms")]
    public class SubscriptionInsuranceTests
    {
        /// <summary>
        /// The seeded address uses this postcode, and the information-check and contact-details
        /// pages are asserted to show it, so one value keeps both sides in step.
        /// </summary>
        private const string Postcode = "SW1A 1AA";

        /// <summary>
        /// The fixture's server, whose Http client carries every call made by SeedOwner, BuyPolicy,
        /// Form and Send.
        /// </summary>
        private readonly FormsCollection.AppServer _server;

        public SubscriptionInsuranceTests(FormsCollection.AppServer server)
        {
            _server = server;
        }

        [Fact]
        public async Task AnUnpaidMembershipPurchaseIsRefusedAndGrantsNoMembership()
        {
            // When RanInOwnProcess returns true, the test returns here without running its steps
            // in this process; every test in the class begins this way.
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await OnAUkPhone(async () =>
            {
                var owner = await SeedOwner("2020-03-01");
                await SignIn(owner.Email);
                var joinNow = await OpenJoinNow();

                // The server's one-dog plan, priced by the store.
                var option = Assert.Single(joinNow.SubscriptionOptions);
                Assert.Equal(("alvivel_life_1_dog", 1), (option.ProductId, option.ForNumberOfDogs));
                // CrossInAppBilling.PaymentsAccepted is not set to true here, unlike the paid
                // test, so tapping the plan is expected to end in the verification-failed overlay.
                await HeadlessApp.Do("tap " + option.DisplayLabel);

                await HeadlessApp.AssertShown<JoinNowPage>("Manage subscription failed");
                Assert.Equal(JoinNowBottomDisplayOverlayOption.PurchaseVerificationFailed, joinNow.CurrentOverlayOption);
                // The user's membership route must return an empty array, which shows the refused
                // purchase left nothing on the server.
                Assert.Empty(await Send(HttpMethod.Get, owner, $"/handler/Membership/User/{owner.UserId}"));
            });
        }

        [Fact]
        public async Task RestoreFindsNoPurchaseAndSaysSo()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await OnAUkPhone(async () =>
            {
                var owner = await SeedOwner("2020-03-01");
                await SignIn(owner.Email);
                await OpenJoinNow();
                await HeadlessApp.Do("tap Restore subscription");
                await HeadlessApp.AssertShown<RestoreSubscriptionPage>("Restore");

                await HeadlessApp.Do("tap Restore");

                var restore = await HeadlessApp.AssertShown<RestoreSubscriptionPage>("Manage subscription failed", "OK");
                // The page's state is read from its binding context, so the check depends on the
                // page using a RestoreSubscriptionPageModel.
                Assert.Equal(RestorePageState.Failed, ((RestoreSubscriptionPageModel)restore.BindingContext).FlowState);
            });
        }

        [Fact]
        public async Task APaidPurchaseVerifiedByTheServerGrantsMembershipAndStopOpensTheStore()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await OnAUkPhone(async () =>
            {
                var owner = await SeedOwner("2020-03-01");
                await SignIn(owner.Email);
                var joinNow = await OpenJoinNow();
                try
                {
                    // The static flag is turned on only for the tap and its confirmation; the
                    // finally block turns it off again even when the tap or the assertion throws.
                    CrossInAppBilling.PaymentsAccepted = true;
                    await HeadlessApp.Do("tap " + joinNow.SubscriptionOptions.Single().DisplayLabel);
                    await HeadlessApp.AssertShown<JoinNowPage>("Close");
                }
                finally
                {
                    CrossInAppBilling.PaymentsAccepted = false;
                }

                Assert.Equal(JoinNowBottomDisplayOverlayOption.PurchaseMade, joinNow.CurrentOverlayOption);
                // Exactly one membership is expected; it must belong to the seeded dog and have an
                // origin type of "App".
                var membership = Assert.Single(await Send(HttpMethod.Get, owner, $"/handler/Membership/User/{owner.UserId}"));
                Assert.Equal(owner.DogId, (string)membership["DogId"]);
                Assert.Equal("App", (string)membership["Membership"]["Origin"]["Type"]);

                // The dog's profile shows the membership bought on this device; managing it, then stopping, goes to the store's page.
                await HeadlessApp.Do("tap Close");
                await HeadlessApp.AssertShown<SummaryPage>();
                // The tap is raised on the main thread by calling SendTapped on the first tap
                // recognizer of the first CustomCircleImage found under the main page.
                await HeadlessApp.OnMain(() =>
                {
                    // The dog's picture in the header opens its profile.
                    var picture = Descendants(Application.Current.MainPage).OfType<AlviVel.Mobile.UI.Controls.CustomCircleImage>().First();
                    picture.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(picture);
                    return Task.CompletedTask;
                });
                // Until keeps checking until the dog's profile page is current and shows the
                // subscription view for this device; it fails after 30 s.
                await Until(() => HeadlessApp.CurrentPage() is AlviVel.Mobile.UI.Pages.Dogs.Header.DogProfilePage page
                    && HeadlessApp.VisibleElements(page).OfType<AlviVel.Mobile.UI.Views.ProfilePage.Panels.PPLStatus.ThisDeviceSubscriptionView>().Any(), "the membership bought on this device");
                await HeadlessApp.Do("tap DOG PROFILE ALVIVEL LIFE MEMBERSHIP");
                await HeadlessApp.AssertShown<ManageSubscriptionPage>("Biscuit", "Stop my subscription");
                await HeadlessApp.Do("tap Stop my subscription");
                await HeadlessApp.AssertShown<StopSubscriptionPage>("Stop my subscription");
                // Only the last tap runs inside Opened, so the captured text holds just what that
                // tap printed, which must include the launcher line for the store's subscriptions
                // page.
                var opened = await Opened(() => HeadlessApp.Do("tap Stop my subscription"));
                Assert.Contains("[open] https://play.google.com/store/account/subscriptions", opened);
            });
        }

        [Fact]
        public async Task AQuoteFromTheDogsDetailsIsBoughtThroughTheJourney()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await OnAUkPhone(async () =>
            {
                var owner = await SeedOwner("2020-03-01");
                // The JSONPath "$..PricePerMonth" searches the whole quote response at any depth,
                // so quoted holds every monthly price as a string, in document order; quoted[0] is
                // later expected on the "Your quote" step.
                var quoted = (await Send(HttpMethod.Get, owner, $"/insurance/api/user/{owner.UserId}/dog/{owner.DogId}/quote"))
                    .SelectTokens("$..PricePerMonth").Select(p => (string)p).ToArray();
                await SignIn(owner.Email);
                await HeadlessApp.Do("tap Insurance");
                await HeadlessApp.Do("tap Get an instant quote");
                // These values come from SeedOwner. The birth date appears as "1 March 2020"
                // because the culture is en-GB.
                await HeadlessApp.AssertShown<InformationCheckPage>("Biscuit", "Beagle", "1 March 2020", Postcode);
                await HeadlessApp.Do("tap I agree");
                await HeadlessApp.Do("tap Show my quote");
                await HeadlessApp.AssertShown<QuoteResultPage>(quoted);
                // Learn more compares both products' prices.
                await HeadlessApp.Do("tap Learn more");
                await HeadlessApp.AssertShown<LearnMorePage>(quoted);
                await HeadlessApp.Do("back");
                await HeadlessApp.AssertShown<QuoteResultPage>(quoted);

                await HeadlessApp.Do("tap Buy now");
                await HeadlessApp.Do("tap NEXT");
                // The date field takes the word Tomorrow as typed text; the next step relies on
                // this being an accepted start date.
                await HeadlessApp.Do("type DateEntryDate Tomorrow");
                await HeadlessApp.Do("tap NEXT");
                await HeadlessApp.AssertShown<InsuranceComponentPage>("Your contact details", Postcode);
                // The insurer needs a mobile number.
                await HeadlessApp.Do("type Mobile number optional 07700900123");
                await HeadlessApp.Do("tap NEXT");
                await HeadlessApp.AssertShown<InsuranceComponentPage>("Check your cover");
                // The "Check your cover" step is scrolled to its end before NEXT is tapped.
                await ReadToTheEnd();
                await HeadlessApp.Do("tap NEXT");
                await HeadlessApp.AssertShown<InsuranceComponentPage>("Your quote", quoted[0]);
                await HeadlessApp.Do("tap NEXT");
                await HeadlessApp.Do("type Account holder name Ada Walker");
                await HeadlessApp.Do("type Account number 12345678");
                await HeadlessApp.Do("type Sort code 12-34-56");
                await HeadlessApp.Do("tap NEXT");
                await HeadlessApp.Do("tap I agree");
                await HeadlessApp.Do("tap Buy");
                await HeadlessApp.AssertShown<InsuranceComponentPage>("Biscuit is insured");

                await HeadlessApp.Do("tap Close");
                await HeadlessApp.AssertShown<InsuranceStatusPage>("Premium", "Policy number AVP", "Start a claim");
                // The ratingFactors route must answer with a JSON boolean; Value<bool>() converts
                // it and the assertion needs it to be true.
                Assert.True((await Send(HttpMethod.Get, owner, $"/insurance/api/user/{owner.UserId}/dog/{owner.DogId}/ratingFactors")).Value<bool>());
            });
        }

        [Fact]
        public async Task ADogTooOldOnTheChosenStartDateGetsTheTooOldAlert()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await OnAUkPhone(async () =>
            {
                // Under the insurer's entry age of nine today, nine by a start date three weeks on.
                var owner = await SeedOwner(DateTime.UtcNow.Date.AddYears(-9).AddDays(10).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                await SignIn(owner.Email);
                await HeadlessApp.Do("tap Insurance");
                await HeadlessApp.Do("tap Get an instant quote");
                await HeadlessApp.Do("tap I agree");
                await HeadlessApp.Do("tap Show my quote");
                await HeadlessApp.AssertShown<QuoteResultPage>("Buy now");
                await HeadlessApp.Do("tap Buy now");
                await HeadlessApp.Do("tap NEXT");
                // The start date is written in en-GB's "dd MMMM yyyy" form (a two-digit day, then
                // the full month name and the year), so the date entry can read it under the
                // culture OnAUkPhone sets.
                await HeadlessApp.Do("type DateEntryDate " + DateTime.UtcNow.Date.AddDays(21).ToString("dd MMMM yyyy", CultureInfo.GetCultureInfo("en-GB")));
                await HeadlessApp.Do("tap NEXT");

                var page = await HeadlessApp.AssertShown<InsuranceComponentPage>("Pick a different date");
                // Beyond the alert's text, the page model's current content must be the too-old
                // alert view model.
                Assert.IsType<TooOldAlertViewModel>(((ComponentPageModel)page.BindingContext).ComponentContentViewModel);
            });
        }

        [Fact]
        public async Task APolicyHolderOpensTheScheduleAndWordingAndStartsAClaim()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await OnAUkPhone(async () =>
            {
                var owner = await SeedOwner("2020-03-01");
                // The policy is bought through the server before the app starts, so the first
                // sign-in already finds an insured dog.
                await BuyPolicy(owner);
                await SignIn(owner.Email);
                await HeadlessApp.Do("tap Insurance");
                await HeadlessApp.AssertShown<InsuranceStatusPage>("Your policy schedule", "Read the full policy wording");

                var opened = await Opened(async () =>
                {
                    await HeadlessApp.Do("tap Your policy schedule");
                    await HeadlessApp.Do("tap Read the full policy wording");
                    await HeadlessApp.Do("tap Start a claim");
                });

                // The regex captures the path printed after "[pdf] " up to ".pdf". The file must
                // begin with "%PDF-", the header every PDF file starts with.
                var schedule = Regex.Match(opened, @"\[pdf\] (.+\.pdf)").Groups[1].Value;
                Assert.StartsWith("%PDF-", File.ReadAllText(schedule));
                Assert.Contains("[open] https://insurer.alvivel.example/policy-wording.pdf", opened);
                // Any run of non-whitespace characters ending in "startclaim" after "[open] " is
                // accepted, so the claim link's host and path can vary.
                Assert.Matches(@"\[open\] \S+startclaim", opened);
            });
        }

        /// <summary>
        /// A dog insured is a member, whose fetch upload also earns the fetch point: its first fetch is uploaded and
        /// ends on the Activity tab with the day.
        /// </summary>
        [Fact]
        public async Task AnInsuredDogsFetchIsUploaded()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await OnAUkPhone(async () =>
            {
                var owner = await SeedOwner("2020-03-01");
                await BuyPolicy(owner);
                await SignIn(owner.Email);

                // Pairing and the first fetch are carried out by MonitorJobTests' shared steps
                // against this signed-in app.
                await MonitorJobTests.PairAndFetch();

                // The History page must show today's date as a day name, a day number and a month
                // name, formatted with the invariant culture.
                await HeadlessApp.AssertShown<HistoryPage>(DateTime.UtcNow.ToString("dddd d MMMM", CultureInfo.InvariantCulture));
            });
        }

        /// <summary>
        /// The membership sold with a policy reaches the app's own store through the sync that follows sign-in.
        /// </summary>
        [Fact]
        public async Task AnInsuredDogsMembershipIsSyncedToTheApp()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await OnAUkPhone(async () =>
            {
                var owner = await SeedOwner("2020-03-01");
                await BuyPolicy(owner);
                // The membership created with the policy is read from the dog's membership route;
                // its Id is the key looked up in the app's repository below.
                var membershipId = (Guid)(await Send(HttpMethod.Get, owner, $"/handler/Membership/Dog/{owner.DogId}"))["Membership"]["Id"];
                await SignIn(owner.Email);

                var memberships = AlviVel.Mobile.DependencyInjection.StaticServiceProvider.GetRequiredService<AlviVel.Common.Facade.IRepositoryFacade<AlviVel.Common.Domain.Life.WebMembership>>();
                AlviVel.Maybe.Maybe<AlviVel.Common.Domain.Life.WebMembership> synced;
                // The result is assigned inside the loop condition, so synced holds the last
                // lookup. The loop polls every 500 ms and fails once 30 s have passed without a
                // value.
                for (var waited = System.Diagnostics.Stopwatch.StartNew(); !(synced = await memberships.GetById(membershipId)).HasValue; await Task.Delay(500))
                    Assert.True(waited.Elapsed < TimeSpan.FromSeconds(30), "Waited 30 s for the dog's membership in the app's store");
                Assert.Equal(Guid.Parse(owner.DogId), synced.Value.DogId);
            });
        }

        /// <summary>The side menu's membership advert opens the join page; waits for its options.</summary>
        private static async Task<JoinNowPageModel> OpenJoinNow()
        {
            // Opens the side menu, waits for the membership advert, taps it, and returns the join
            // page's model once its plans have loaded.
            await HeadlessApp.Do("tap Menu");
            // The advert shows once the menu has checked the region, the device's purchase and the memberships.
            await Until(() => HeadlessApp.CurrentPage().BindingContext is AlviVel.Mobile.UI.PageModels.Menu.SideMenuPageModel { ShowAdvert: true },
                "the membership advert (region " + RegionInfo.CurrentRegion.TwoLetterISORegionName + ")");
            await HeadlessApp.Do("tap MembershipAdvert");
            // The join page's binding context is cast to JoinNowPageModel; the callers read its
            // options and overlay state from it.
            var joinNow = (JoinNowPageModel)(await HeadlessApp.AssertShown<JoinNowPage>()).BindingContext;
            // Both conditions are needed: the buttons must have finished loading and at least one
            // plan must be listed, so the returned options are never empty.
            await Until(() => !joinNow.IsBusyLoadingButtons && joinNow.SubscriptionOptions.Any(), "the plans on sale");
            return joinNow;
        }

        /// <summary>Waits (at most 30 s, looking again each time the main thread settles) until the app's state holds.</summary>
        private static async Task Until(Func<bool> holds, string what)
        {
            // The condition is evaluated on the main thread through OnMain, and HeadlessApp.Settle
            // runs after each miss. The 30 s limit is checked only after a miss, and the failure
            // message includes a dump of the screen.
            for (var waited = System.Diagnostics.Stopwatch.StartNew(); !await HeadlessApp.OnMain(() => Task.FromResult(holds())); HeadlessApp.Settle())
                Assert.True(waited.Elapsed < TimeSpan.FromSeconds(30), "Waited 30 s for " + what + ":\n" + HeadlessApp.Screen.Show());
        }

        /// <summary>
        /// Walks LogicalChildren depth first, yielding each child before that child's own
        /// descendants; the starting element is not included, and an element without children gives
        /// an empty sequence.
        /// </summary>
        private static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));

        /// <summary>The user swiping to the end of the page (the headless host's scroll command).</summary>
        private static async Task ReadToTheEnd()
        {
            // The screen's Scroll command must return null; the host is then settled so the page
            // can react to reaching the end.
            Assert.Null(await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Scroll())));
            HeadlessApp.Settle();
        }

        /// <summary>What the app prints (the launcher's "[open] url", the PDF viewer's "[pdf] path") while the steps run.</summary>
        private static async Task<string> Opened(Func<Task> steps)
        {
            // The current writer is kept so the finally block can restore it even when a step
            // throws. TextWriter.Synchronized makes writes from other threads reach the capture
            // one at a time.
            var console = Console.Out;
            var printed = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(printed));
            try
            {
                await steps();
            }
            finally
            {
                Console.SetOut(console);
            }

            // The text is returned only when every step completed; if a step throws, that
            // exception propagates instead.
            return printed.ToString();
        }

        /// <summary>A phone set to UK English: the region rule of Life and insurance reads it.</summary>
        private static async Task OnAUkPhone(Func<Task> test)
        {
            // DefaultThreadCurrentCulture applies to threads with no culture of their own.
            // ClearCachedData refreshes cached culture and region data, such as
            // RegionInfo.CurrentRegion, so the region reads as GB during the test and as before
            // once the previous value is restored.
            var culture = CultureInfo.DefaultThreadCurrentCulture;
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.GetCultureInfo("en-GB");
            CultureInfo.CurrentCulture.ClearCachedData();
            try
            {
                await test();
            }
            finally
            {
                CultureInfo.DefaultThreadCurrentCulture = culture;
                CultureInfo.CurrentCulture.ClearCachedData();
            }
        }

        /// <summary>
        /// Clears the breed cache when an app is already running, then starts a fresh app with a
        /// new data folder. It signs in with the shared password and closes every tour until the
        /// summary page is shown.
        /// </summary>
        private static async Task SignIn(string email)
        {
            // An earlier app in this process left its breeds in BreedFacade's static cache (see PackLocationTests).
            if (Application.Current != null)
                await HeadlessApp.OnMain(() =>
                {
                    new AlviVel.Mobile.UI.Facades.Breeds.BreedFacade().Clear();
                    return Task.CompletedTask;
                });
            await HeadlessApp.Start(HeadlessApp.NewDataFolder());
            await HeadlessApp.Do("tap Sign in");
            await HeadlessApp.Do("type Email Address " + email);
            await HeadlessApp.Do("type Password " + AccountTests.Password);
            await HeadlessApp.Do("tap Sign In");
            // A first launch shows the tour over the dog's summary (at times once more as the home page appears again).
            await Until(() => HeadlessApp.CurrentPage() is TourPage or SummaryPage, "the tour or the summary");
            // The loop closes the tour as long as it is the current page, pausing 500 ms and
            // settling between closes, because the tour can appear again.
            while (await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.CurrentPage() is TourPage)))
            {
                await HeadlessApp.Do("tap TourSelectorClose");
                await Task.Delay(500);
                HeadlessApp.Settle();
            }

            await HeadlessApp.AssertShown<SummaryPage>();
        }

        /// <summary>
        /// UserId and DogId stay null while the token is first used, until SeedOwner fills them in
        /// with a with-expression.
        /// </summary>
        private sealed record Owner(string Email, string UserId, string DogId, string Token);

        /// <summary>
        /// A verified owner with a UK address and a Beagle, Biscuit, born on the date given, living at that address;
        /// made through the server stand-in's routes as the app's sign-up and add-dog steps make them.
        /// </summary>
        private async Task<Owner> SeedOwner(string birthDate)
        {
            var http = _server.Server.Http;
            // A new GUID in "N" format (32 hex digits, no hyphens) gives every call an address
            // that no earlier owner has used.
            var email = $"insure-{Guid.NewGuid():N}@example.com";
            var authId = (string)(await Form("/identity/accountapi/register", ("username", email), ("password", AccountTests.Password)))["userid"];
            // The server's mail route lists the messages sent to this address; the last one is
            // taken as the verification mail, and the digits after "code=" are sent to the verify
            // route.
            var mail = (string)JArray.Parse(await http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(email))).Last()["Body"];
            (await http.GetAsync($"/identity/accountapi/verify?userId={authId}&code={Regex.Match(mail, @"code=(\d+)").Groups[1].Value}")).EnsureSuccessStatusCode();
            // A password grant for the app's client returns the access token that Send puts on
            // every later call.
            var token = (string)(await Form("/identity/connect/token", ("client_id", "AlviVelApp"), ("grant_type", "password"), ("username", email), ("password", AccountTests.Password)))["access_token"];
            var owner = new Owner(email, null, null, token);
            // The same address is sent inside the user body and then on its own to the addresses
            // route. The Id returned by that route becomes the dog's AddressId.
            var address = new JObject { ["AddressLineOne"] = "1 Park Lane", ["TownOrCity"] = "London", ["PostalCode"] = Postcode, ["CountryAlpha2Code"] = "GB" };
            var user = await Send(HttpMethod.Post, owner, "/legacy/Users", new JObject
            {
                ["FirstName"] = "Ada", ["LastName"] = "Walker", ["Email"] = email, ["TermsAgreed"] = true, ["Culture"] = "en-GB",
                ["PostalCode"] = Postcode, ["Address"] = address.DeepClone()
            });
            var home = await Send(HttpMethod.Post, owner, $"/legacy/users/{user["Id"]}/addresses", address);
            // The breed is found by its exact name in the breed list; First throws if no breed has
            // that name.
            var breed = JArray.Parse(await http.GetStringAsync("/legacy/DogBreeds")).First(b => (string)b["Name"] == "Beagle");
            var dog = await Send(HttpMethod.Post, owner, $"/legacy/Users/{user["Id"]}/Dogs", new JObject
            {
                ["Name"] = "Biscuit", ["Breed"] = new JObject { ["Id"] = breed["Id"] }, ["BirthDate"] = birthDate, ["IsFemale"] = true,
                ["Weight"] = 12.5, ["IanaTimeZoneName"] = "Europe/London", ["AddressId"] = home["Id"]
            });
            // The with-expression copies the owner with both Ids filled in, keeping the email and
            // token.
            return owner with { UserId = (string)user["Id"], DogId = (string)dog["Id"] };
        }

        /// <summary>The dog's policy bought by its quote through the insurance routes, as the purchase journey buys it.</summary>
        private async Task BuyPolicy(Owner owner)
        {
            // The first QuoteId found anywhere in the quote response is the quote that is bought.
            var quoteId = (string)(await Send(HttpMethod.Get, owner, $"/insurance/api/user/{owner.UserId}/dog/{owner.DogId}/quote")).SelectTokens("$..QuoteId").First();
            // The policy body carries the quote, the time of the declaration in UTC, and the same
            // bank details the UI test types in.
            await Send(HttpMethod.Post, owner, $"/insurance/api/user/{owner.UserId}/dog/{owner.DogId}/policy", new JObject
            {
                ["QuoteId"] = quoteId, ["DeclarationAgreedToAt"] = DateTime.UtcNow,
                ["PaymentDetails"] = new JObject { ["SortCode"] = "12-34-56", ["BankAccountNumber"] = "12345678", ["HolderName"] = "Ada Walker" }
            });
        }

        private async Task<JObject> Form(string path, params (string, string)[] fields)
        {
            // The fields are posted as a URL-encoded form in the order given. A non-success status
            // fails the test with the path and the body, and a success body must be a JSON object.
            var response = await _server.Server.Http.PostAsync(path, new FormUrlEncodedContent(fields.Select(f => new KeyValuePair<string, string>(f.Item1, f.Item2))));
            var body = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + body);
            return JObject.Parse(body);
        }

        private async Task<JToken> Send(HttpMethod method, Owner owner, string path, JObject body = null)
        {
            var request = new HttpRequestMessage(method, path);
            // Every call is made as the owner, using the bearer token from SeedOwner.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", owner.Token);
            if (body != null)
                request.Content = new StringContent(body.ToString(), Encoding.UTF8, "application/json");
            var response = await _server.Server.Http.SendAsync(request);
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, path + ": " + text);
            // The response may parse to an array, an object or a value, so each caller indexes or
            // converts it as that route returns it.
            return JToken.Parse(text);
        }
    }
}
