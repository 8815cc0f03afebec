using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Pages.Dogs;
using AlviVel.Mobile.UI.Pages.Dogs.Header;
using AlviVel.Mobile.UI.Pages.Dogs.Profile;
using AlviVel.Mobile.UI.Pages.Dogs.Summary;
using AlviVel.Mobile.UI.Pages.Menu;
using AlviVel.Mobile.UI.Pages.UserAccount;
using AlviVel.Mobile.UI.Pages.UserAccount.Onboarding;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using AlviVel.Xamvvm.Forms;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The dog jobs through the headless app: adding a dog through the onboarding steps, editing its profile,
    /// sharing its ownership, removing it, and choosing the current dog among two.
    /// </summary>
    [Collection("Forms")]
    public class DogTests
    {
        internal const string Password = "Passw0rd-dogs";

        private readonly FormsCollection.AppServer _server;

        public DogTests(FormsCollection.AppServer server) => _server = server;

        /// <summary>
        /// Signs up a new owner through the app from its start screen (the app started on a fresh data folder):
        /// create account, the verification link the server mailed (followed here, as the owner would), about
        /// me, consent; ends on the all-done page that offers to add a dog. Returns the owner's e-mail address.
        /// </summary>
        internal static async Task<string> SignUpOwner(FormsCollection.AppServer server)
        {
            var email = $"dogs-{Guid.NewGuid():N}@example.com";
            await HeadlessApp.AssertShown<StartScreenPage>("Create account");
            await HeadlessApp.Do("tap Create account");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("type Email Address " + email);
            await HeadlessApp.Do("type Please choose a password " + Password);
            await HeadlessApp.Do("type Password " + Password);
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("tap CreateAccountTermsOfUseCheckbox");
            await HeadlessApp.Do("tap CreateAccountPrivacyPolicyCheckbox");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<ConfirmEmailPage>(email);

            var http = server.Server.Http;
            var mail = JArray.Parse(await http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(email))).Last();
            var link = Regex.Match((string)mail["Body"], @"userId=(\S+) code=(\S+)");
            (await http.GetAsync($"/identity/accountapi/verify?userId={link.Groups[1].Value}&code={link.Groups[2].Value}")).EnsureSuccessStatusCode();

            await HeadlessApp.AssertShown<AboutMePage>();
            await HeadlessApp.Do("type FirstNameEntry Ada");
            await HeadlessApp.Do("type LastNameEntry Walker");
            await HeadlessApp.Do("tap CountryPicker");
            await HeadlessApp.Do("tap Sweden");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<MarketingConsentPage>();
            await HeadlessApp.Do("tap I have read and agreed to the {0} Privacy Policy, and I confirm that I am at least 16 years of age.");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<AllDonePage>("Add dog");
            return email;
        }

        /// <summary>
        /// A start of the app (on a new data folder: a new install) as in a new process: the process-wide state
        /// the apps of this test process would otherwise share is let go first. FormsMessenger routes through the
        /// static MessagingCenter, so the page models of earlier apps would hear this app's messages (a new dog, a
        /// removal) and act on them with their own, stale services; BreedFacade keeps the breeds in a static list,
        /// so this app would take them from there and never store them in its own database.
        /// </summary>
        internal static async Task<string> StartNewInstall(string folder = null)
        {
            // The app's messages go under their type's full name; the platform's own (alerts, action sheets) stay.
            var subscriptions = (System.Collections.IDictionary)typeof(MessagingCenter)
                .GetField("_subscriptions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(MessagingCenter.Instance);
            foreach (var key in subscriptions.Keys.Cast<Tuple<string, Type, Type>>().Where(k => k.Item1.StartsWith("AlviVel.")).ToList())
                subscriptions.Remove(key);
            folder ??= HeadlessApp.NewDataFolder();
            await HeadlessApp.Start(folder);
            await HeadlessApp.OnMain(() =>
            {
                StaticServiceProvider.GetRequiredService<IBreedFacade>().Clear();
                return Task.CompletedTask;
            });
            return folder;
        }

        /// <summary>
        /// Adds a dog through the onboarding steps (ProfileComponentService.Onboard), from the all-done page, the
        /// last dog's all-done step, the no-dogs page or (with dogs) the side menu: name, sex and neutered, breed, a
        /// photo from the camera, date of birth, weight, pack visibility, home location, insurer, exercise goal, the
        /// pairing offer (declined), the Life advert; ends on the dog's summary.
        /// </summary>
        internal static async Task AddDog(string name, string breed = "Beagle")
        {
            await StartAddingDog();
            await AddDogFromItsName(name, breed);
        }

        /// <summary>Opens the add-dog steps and goes on to the name step.</summary>
        private static async Task StartAddingDog()
        {
            var page = await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.CurrentPage()));
            if (page is AllDonePage)
                await HeadlessApp.Do("tap Add dog");
            else if (page is DogLoadingPage)
                await HeadlessApp.Do("tap No dogs add my dog");
            else if (page is ProfileComponentPage)
                await HeadlessApp.Do("tap All done add another dog");
            else
            {
                await HeadlessApp.Do("tap Menu");
                await HeadlessApp.Do("tap Add dog");
            }

            await HeadlessApp.AssertShown<ProfileComponentPage>("Guard first time");
            await HeadlessApp.Do("tap Guard first time");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<ProfileComponentPage>("Name");
        }

        private static async Task AddDogFromItsName(string name, string breed, string goal = null)
        {
            await StepsToThePairingOffer(name, breed, goal);
            await HeadlessApp.Do("tap Grab your AlviVel dont have AlviVel");
            await OnToSummary(name);
        }

        /// <summary>
        /// The add-dog steps from the name to the offer to pair a monitor, which is shown at the end; the exercise goal is the
        /// recommended one, or the owner's own <paramref name="goal"/> picked from the goal picker.
        /// </summary>
        internal static async Task StepsToThePairingOffer(string name, string breed, string goal = null)
        {
            await HeadlessApp.Do("type DogNameEntryEntry " + name);
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("tap Sex neutered girl spayed");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<ProfileComponentPage>(breed);
            await HeadlessApp.Do("tap " + breed);
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("tap Camera");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("type DatePickerStackDay 3");
            await HeadlessApp.Do("type DatePickerStackMonth March");
            await HeadlessApp.Do("type DatePickerStackYear 2020");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("type DogWeightEntryEntry 12.5");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.Do("tap Petplan");
            await HeadlessApp.Do("tap NEXT");
            await HeadlessApp.AssertShown<ProfileComponentPage>("Ready for goal");
            await HeadlessApp.Do("tap Ready for goal");
            await HeadlessApp.AssertShown<ProfileComponentPage>("Exercise goal keep");
            if (goal != null)
            {
                await HeadlessApp.Do("tap Exercise goal set my own");
                await HeadlessApp.Do("tap " + goal);
            }
            await HeadlessApp.Do("tap Exercise goal keep");
            await HeadlessApp.AssertShown<ProfileComponentPage>("Grab your AlviVel dont have AlviVel");
        }

        /// <summary>
        /// Goes on, as they apply, past the Life advert (UK), the all-done step and the tour (the first dog of a
        /// new account, a start after one), and closes the side menu a dog was added from, to the summary of the
        /// named dog.
        /// </summary>
        private static async Task OnToSummary(string name)
        {
            for (var tries = 0; tries < 100; tries++, HeadlessApp.Settle())
            {
                var (shown, screen) = await HeadlessApp.OnMain(() => Task.FromResult((HeadlessApp.CurrentPage(), HeadlessApp.Screen.Show())));
                if (shown is SummaryPage)
                    break;
                var step = shown is TourPage ? "TourSelectorClose" : new[] { "AlviVel life later", "All done finish" }.FirstOrDefault(screen.Contains);
                if (shown is SideMenuPage)
                    await HeadlessApp.Do("back");
                else if (step != null)
                    await HeadlessApp.Do("tap " + step);
            }

            await HeadlessApp.AssertShown<SummaryPage>(name);
        }

        /// <summary>A new owner signed up through the app, with one dog added through the app; ends on its summary.</summary>
        internal static async Task<string> SignUpOwnerWithDog(FormsCollection.AppServer server, string dogName)
        {
            var email = await SignUpOwner(server);
            await AddDog(dogName);
            return email;
        }

        /// <summary>The owner's tap on the selected dog of the dogs header: the header hands it to the dog's image, which opens its profile.</summary>
        private static async Task OpenProfileOfSelectedDog()
        {
            await HeadlessApp.OnMain(() =>
            {
                var (header, images) = DogsHeader();
                var selected = header.SelectedDog;
                images.Single(i => ((DogIconViewModel)i.BindingContext).Id.Equals(selected)).Tapped(selected);
                return Task.CompletedTask;
            });
            HeadlessApp.Settle();
            await HeadlessApp.AssertShown<DogProfilePage>();
        }

        /// <summary>The dogs header (the top of the dogs area) and its dog images.</summary>
        private static (DogHeaderView, List<CustomCircleImage>) DogsHeader()
        {
            var top = (Element)Application.Current.GetPageFromCache<DogsTopSectionPageModel>();
            var header = HeadlessApp.VisibleElements(top).OfType<DogHeaderView>().Single();
            return (header, HeadlessApp.VisibleElements(header).OfType<CustomCircleImage>().ToList());
        }

        [Fact]
        public async Task ADogIsAddedThroughItsStepsAndAnEmptyNameIsRefused()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await StartNewInstall();
            await SignUpOwner(_server);
            await StartAddingDog();

            var refused = await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Tap("NEXT")));
            Assert.Contains("does nothing", refused);
            await HeadlessApp.AssertShown<ProfileComponentPage>("Name");

            await AddDogFromItsName("Rex", "Beagle");
            await HeadlessApp.AssertShown<SummaryPage>("Rex");
        }

        /// <summary>A new owner adds another dog from the first dog's all-done step; its steps end on its summary.</summary>
        [Fact]
        public async Task ANewOwnerAddsAnotherDogFromTheFirstDogsAllDoneStep()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await StartNewInstall();
            await SignUpOwner(_server);
            await StartAddingDog();
            await StepsToThePairingOffer("Rex", "Beagle");
            await HeadlessApp.Do("tap Grab your AlviVel dont have AlviVel");

            await AddDog("Bella", "Whippet");
        }

        [Fact]
        public async Task AnEditedProfileIsShownAgainAfterARestart()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            var folder = await StartNewInstall();
            await SignUpOwnerWithDog(_server, "Rex");
            await OpenProfileOfSelectedDog();
            await HeadlessApp.AssertShown<DogProfilePage>("Rex", "Beagle");

            await HeadlessApp.Do("tap Beagle");
            await HeadlessApp.AssertShown<ProfileComponentPage>("Labrador Retriever");
            await HeadlessApp.Do("tap Labrador Retriever");
            await HeadlessApp.Do("tap SAVE");
            await HeadlessApp.AssertShown<DogProfilePage>("Labrador Retriever");

            await StartNewInstall(folder);
            await OnToSummary("Rex");
            await OpenProfileOfSelectedDog();
            await HeadlessApp.AssertShown<DogProfilePage>("Labrador Retriever");
            Assert.DoesNotContain("Beagle", await HeadlessApp.OnMain(() => Task.FromResult(HeadlessApp.Screen.Show())));
        }

        /// <summary>
        /// An edit that updates the open profile (HomeLocationComponentViewModel's parent Update) without a network
        /// leaves the profile on its offline view with a retry, not on the loaded panels.
        /// </summary>
        [Fact]
        public async Task AProfileUpdatedWithoutANetworkShowsTheOfflineRetry()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await StartNewInstall();
            await SignUpOwnerWithDog(_server, "Rex");
            AlviVel.Mobile.Headless.Services.HeadlessConnectivity.NetworkEnabled = false;
            await OpenProfileOfSelectedDog();
            var profile = (DogProfilePageModel)(await HeadlessApp.AssertShown<DogProfilePage>("Beagle")).BindingContext;

            await HeadlessApp.OnMain(() => profile.Update(profile.Dog));
            await HeadlessApp.AssertShown<DogProfilePage>("You are offline", "Retry");
            AlviVel.Mobile.Headless.Services.HeadlessConnectivity.NetworkEnabled = true;
        }

        /// <summary>The dog shared with another owner is shown among its owners, and that owner signing in gets it.</summary>
        [Fact]
        public async Task ASharedDogShowsTheOtherOwnerWhoGetsIt()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await StartNewInstall();
            var other = await SignUpOwner(_server);

            await StartNewInstall();
            await SignUpOwnerWithDog(_server, "Rex");
            await OpenProfileOfSelectedDog();
            await HeadlessApp.Do("tap SHARE");
            await HeadlessApp.Do("type ShareOwnershipEmailAddressEntry " + other);
            await HeadlessApp.Do("tap ShareOwnershipShareButton");
            await HeadlessApp.AssertShown<DogProfilePage>(other);

            await StartNewInstall();
            await HeadlessApp.Do("tap Sign in");
            await HeadlessApp.Do("type Email Address " + other);
            await HeadlessApp.Do("type Password " + Password);
            await HeadlessApp.Do("tap Sign In");
            await OnToSummary("Rex");
        }

        [Fact]
        public async Task RemovingTheOnlyDogLeavesTheNoDogsPage()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await StartNewInstall();
            await SignUpOwnerWithDog(_server, "Rex");
            await OpenProfileOfSelectedDog();

            await HeadlessApp.Do("tap Dog profile edit remove dog");
            await HeadlessApp.Do("tap Yes");
            await HeadlessApp.AssertShown<DogLoadingPage>("No dogs add my dog");
        }

        /// <summary>A second dog comes first in the header; swiping to the other makes it the current dog of the tabs.</summary>
        [Fact]
        public async Task SwipingToTheOtherOfTwoDogsMakesItTheCurrentDog()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await StartNewInstall();
            await SignUpOwnerWithDog(_server, "Rex");
            await AddDog("Bella", "Whippet");
            await HeadlessApp.AssertShown<SummaryPage>("Bella");

            var rex = await HeadlessApp.OnMain(() =>
            {
                var (_, images) = DogsHeader();
                Assert.Equal(new[] { "Bella", "Rex" }, images.Select(i => ((DogIconViewModel)i.BindingContext).Name));
                return Task.FromResult(((DogIconViewModel)images[1].BindingContext).Id);
            });
            await HeadlessApp.Do("swipe right");

            await HeadlessApp.AssertShown<SummaryPage>("Rex");
            var state = StaticServiceProvider.GetRequiredService<IApplicationState>();
            for (var tries = 0; tries < 50 && state.SelectedDogId != rex.AsGuid; tries++)
                HeadlessApp.Settle();
            Assert.Equal(rex.AsGuid, state.SelectedDogId);
        }

        /// <summary>"Set my own" on the exercise goal step opens the hidden goal picker as the platform's dialog; the goal picked is the dog's.</summary>
        [Fact]
        public async Task AnExerciseGoalOfTheOwnersOwnIsPickedWhileAddingADog()
        {
            if (HeadlessApp.RanInOwnProcess(this))
                return;
            await StartNewInstall();
            await SignUpOwner(_server);
            await StartAddingDog();
            await AddDogFromItsName("Rex", "Beagle", goal: "45");

            await OpenProfileOfSelectedDog();
            await HeadlessApp.AssertShown<DogProfilePage>("45", "Exercise goal set by you");
        }
    }
}
