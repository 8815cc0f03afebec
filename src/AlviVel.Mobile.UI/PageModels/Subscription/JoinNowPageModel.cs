/*
 * Drives a join-now subscription page. Init checks region access, fetches the user's dogs, keeps
 * only those without a membership, loads store products, builds purchase options and then picks
 * the bottom overlay state. A failure at any fetch step switches the overlay to ConnectionIssues
 * and stops. Each option built in AddOptionsForDogs carries ExecuteMakePurchaseCommand as its
 * action, which passes the chosen product and dog ids to the purchaser and moves the overlay to a
 * result state. ClosePage pops one modal, or, when the page was opened through
 * InitFromDogOnboarding, runs the onboarding component's primary command and pops every modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Shared.Extensions;
using AlviVel.Maybe;
using AlviVel.Mobile.ContentRestriction.Location;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.ViewModels.Subscription;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.Subscription
{
    public class JoinNowPageModel : AlviVelPageModel, IJoinNowPageModel
    {
        private readonly IModalService _modalService;
        private readonly IValvoLiodk _valvoLiodk;
        private readonly ICultureAccessor _cultureAccessor;
        private readonly ISubscriptionPurchaser _purchaser;
        private readonly IStoreProductProvider _storeProductProvider;
        private readonly ICurrentChanger<Dog> _currentDogService;
        private readonly IMembershipSdkPart _membershipSdkPart;
        private readonly IRegionRestrictionService _restrictionService;

        public JoinNowPageModel(
            IModalService modalService,
            IValvoLiodk valvoLiodk,
            ICultureAccessor cultureAccessor,
            ISubscriptionPurchaser purchaser,
            IStoreProductProvider storeProductProvider,
            ICurrentChanger<Dog> currentDogService,
            IMembershipSdkPart membershipSdkPart,
            IRegionRestrictionService restrictionService)
        {
            _valvoLiodk = valvoLiodk;
            _modalService = modalService;
            _cultureAccessor = cultureAccessor;
            _purchaser = purchaser;
            _storeProductProvider = storeProductProvider;
            _currentDogService = currentDogService;
            _membershipSdkPart = membershipSdkPart;
            _restrictionService = restrictionService;

            // Cancel goes through ClosePage so that a page opened from onboarding closes the whole
            // modal stack rather than just itself.
            CancelCommand = new BaseCommand(async args => { await ClosePage(); });

            NavigateToTermsAndConditionsCommand = new BaseCommand(args => _openUrlService.AlviVelLifeTerms(_cultureAccessor.GetCurrentCulture()));

            // Starts empty so bindings have a list before Init replaces it with the real options.
            SubscriptionOptions = new List<SubscriptionChangeOption>();

            // The join page is popped before the restore page is pushed, so restore replaces it
            // instead of stacking on top of it.
            NavigateToRestoreCommand = new BaseCommand(async args =>
            {
                await _modalService.Pop(true);
                await _modalService.Push<RestoreSubscriptionPageModel>(animated: true);
            });

            ManageSubscriptionCommand = new BaseCommand(async commandArg =>
            {
                await _modalService.Push<ManageSubscriptionPageModel>(async modal => await modal.Init(), true);
            });

            // Orange is the default colour; ChangeVisibleState switches to grey only for
            // SubscriptionAlreadyPresent.
            BottomPanelColor = Brand.DarkOrange;

            CarouselSections = new Mobile.Utilities.Utilities.FastObservableCollection<CarouselItem>();

            // Buttons show as loading from construction until Init's finally clears the flag. The
            // onboarding flag starts false, so ClosePage pops one modal unless
            // InitFromDogOnboarding sets it.
            IsBusyLoadingButtons = true;
            IsInitFromDogOnboarding = false;
            PopulateCarouselContent();
        }

        /// <summary>
        /// Purchase action attached to each option; an argument that isn't a
        /// SubscriptionChangeOption is ignored. The overlay shown before the attempt is saved so
        /// that a user cancel, or a result with neither purchase nor error, can put it back.
        /// </summary>
        private async Task ExecuteMakePurchaseCommand(object arg)
        {
            if (arg is SubscriptionChangeOption subscriptionChangeOption)
            {
                JoinNowBottomDisplayOverlayOption fallbackStateBeforeChange = CurrentOverlayOption;
                ChangeVisibleState(JoinNowBottomDisplayOverlayOption.PurchaseWaiting);

                // An option with no assignable dogs still purchases, with an empty id list.
                var IdsOfDogsToUpgrade = subscriptionChangeOption.AssignableDogs.HasValue
                    ? subscriptionChangeOption.AssignableDogs.Value
                    : new List<Guid>();

                var purchaseAttempt = await _purchaser.Purchase(subscriptionChangeOption.ProductId, IdsOfDogsToUpgrade);
                if (purchaseAttempt.Purchase.HasValue)
                {
                    ChangeVisibleState(JoinNowBottomDisplayOverlayOption.PurchaseMade);
                }
                else if (purchaseAttempt.PurchaseError.HasValue && purchaseAttempt.PurchaseError.Value != Plugin.InAppBilling.PurchaseError.UserCancelled)
                {
                    // Reached only for an error other than UserCancelled; a cancelled purchase
                    // falls through to the restore branch below.
                    ChangeVisibleState(JoinNowBottomDisplayOverlayOption.PurchaseVerificationFailed);
                }
                else
                {
                    ChangeVisibleState(fallbackStateBeforeChange);
                }
            }
        }

        public async Task Init()
        {
            // The region check comes first and needs no network; a blocked user gets the region
            // overlay and the loading flag is left as it is.
            if (!_restrictionService.AllowsAccess())
            {
                ChangeVisibleState(JoinNowBottomDisplayOverlayOption.NonUnitedKingdomUserDetected);
                return;
            }

            try
            {
                // Reset on each run so a repeated Init starts on the first carousel slide.
                IsBusyLoadingButtons = true;
                SelectedCarouselIndex = 0;

                var resultOfGetDogs = await _valvoLiodk.Dogs.Get();
                if (resultOfGetDogs.Failed)
                {
                    ChangeVisibleState(JoinNowBottomDisplayOverlayOption.ConnectionIssues);
                    return;
                }

                // A failure here, in the dog fetch above, or an empty Maybe from the store below
                // all count as a connection problem.
                var dogsWithoutMembershipResult = await _membershipSdkPart.OnlyDogsThatDontHaveMembership(resultOfGetDogs.Data.Value);
                if (dogsWithoutMembershipResult.Failed)
                {
                    ChangeVisibleState(JoinNowBottomDisplayOverlayOption.ConnectionIssues);
                    return;
                }

                Maybe<IEnumerable<Mobile.Models.Purchasing.MasterSubscription>> maybeProducts = await _storeProductProvider.GetProductsFromStore();
                List<Mobile.Models.Purchasing.MasterSubscription> possibleSubscriptions;
                if (maybeProducts.HasValue)
                {
                    possibleSubscriptions = maybeProducts.Value.ToList();
                }
                else
                {
                    ChangeVisibleState(JoinNowBottomDisplayOverlayOption.ConnectionIssues);
                    return;
                }

                // Options are built before the active-purchase check, so SubscriptionOptions is
                // filled even when the overlay then reports an existing subscription.
                List<Dog> dogsWithoutMembership = dogsWithoutMembershipResult.Data.Value;
                AddOptionsForDogs(dogsWithoutMembership, possibleSubscriptions);
                bool deviceHasActivePurchase = await _purchaser.DeviceHasActivePurchase();
                if(deviceHasActivePurchase)
                    ChangeVisibleState(JoinNowBottomDisplayOverlayOption.SubscriptionAlreadyPresent);
                else
                    ChangeVisibleState(JoinNowBottomDisplayOverlayOption.CanPurchase);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the loading indicator
                // is always cleared.
                IsBusyLoadingButtons = false;
            }
        }

        /// <summary>
        /// Stores the onboarding component so that ClosePage can run its PrimaryCommand, then runs
        /// the normal Init.
        /// </summary>
        public async Task InitFromDogOnboarding(AlviVelLifeComponentViewModel alviVelLifeComponentViewModel)
        {
             PplComponentViewModel = alviVelLifeComponentViewModel;
             IsInitFromDogOnboarding = true;
             await Init();
        }

        public async Task ClosePage()
        {
            // From onboarding, the component's primary command runs first and then the whole modal
            // stack is popped; otherwise only this page is popped.
            if (IsInitFromDogOnboarding)
            {
                PplComponentViewModel.PrimaryCommand.Execute(null);
                await _modalService.PopAll(true);
            }
            else
            {
                await _modalService.Pop(true);
            }
        }

        /// <summary>
        /// Six fixed slides; only the fourth also passes a Maybe-wrapped web address.
        /// </summary>
        private IEnumerable<CarouselItem> GetCarouselItems() => new List<CarouselItem>
        {
            new CarouselItem(AlviVelLifeResources.JoinNowCarousel1Heading, $"JoinNowCarousel/carousel_image_1.png", AlviVelLifeResources.JoinNowCarousel1Content),
            new CarouselItem(AlviVelLifeResources.JoinNowCarousel2Heading, $"JoinNowCarousel/carousel_image_2.png", AlviVelLifeResources.JoinNowCarousel2Content),
            new CarouselItem(AlviVelLifeResources.JoinNowCarousel3Heading, $"JoinNowCarousel/carousel_image_3.png", AlviVelLifeResources.JoinNowCarousel3Content),
            new CarouselItem(AlviVelLifeResources.JoinNowCarousel4Heading, $"JoinNowCarousel/carousel_image_4.png", AlviVelLifeResources.JoinNowCarousel4Content, "https://firstvet.com/uk".ToMaybe()),
            new CarouselItem(AlviVelLifeResources.JoinNowCarousel5Heading, $"JoinNowCarousel/carousel_image_5.png", AlviVelLifeResources.JoinNowCarousel5Content),
            new CarouselItem(AlviVelLifeResources.JoinNowCarousel6Heading, $"JoinNowCarousel/carousel_image_6.png", AlviVelLifeResources.JoinNowCarousel6Content),
        };

        private void PopulateCarouselContent()
        {
            // Reset replaces the entire collection contents in one call.
            CarouselSections.Reset(GetCarouselItems());
        }

        public ICommand NavigateToTermsAndConditionsCommand { get; }
        public Mobile.Utilities.Utilities.FastObservableCollection<CarouselItem> CarouselSections { get; set; }

        /// <summary>
        /// Formats the price with the PricePerMonth resource pattern and appends a suffix chosen by
        /// the caller, so the one-dog option can read either as one dog or as just this dog.
        /// </summary>
        private string GetStringForSingleDog(Mobile.Models.Purchasing.MasterSubscription singleDogMasterSubscription, string secondPart)
        {
            return string.Format(AlviVelLifeResources.PricePerMonth, singleDogMasterSubscription.Price) + " " + secondPart;
        }
        
        private string GetStringForBothDogs(Mobile.Models.Purchasing.MasterSubscription twoDogMasterSubscription)
        {
            return string.Format(AlviVelLifeResources.PricePerMonth, twoDogMasterSubscription.Price) + " " + AlviVelLifeResources.JoinPageBothYourDogs;
        }
        
        private string GetStringForAllDogs(Mobile.Models.Purchasing.MasterSubscription allDogMasterSubscription)
        {
            return string.Format(AlviVelLifeResources.PricePerMonth, allDogMasterSubscription.Price) + " " + AlviVelLifeResources.JoinPageAllYourDogs;
        }
        /// <summary>
        /// Builds options in ascending dog counts. The one-dog product is added whenever there is
        /// at least one dog. A second option is added for exactly two dogs, or for three or more
        /// dogs when the store returned enough products. Example: 3 dogs and products for 1 to 4
        /// dogs give options for 1 and 3 dogs; the descending sort puts the 3-dog option first and
        /// makes it the primary button.
        /// </summary>
        private void AddOptionsForDogs(List<Dog> nonPPLDogs, List<Mobile.Models.Purchasing.MasterSubscription> possibleSubscriptions)
        {
            var numberOfDogs = nonPPLDogs.Count();

            try
            {
                IsBusyLoadingButtons = true;
                // Sorted by dog count, although each lookup below uses Single on an exact count.
                var singularSubscriptions = possibleSubscriptions.OrderBy(s => s.NumberOfDogs).ToList();
                var listOfSubscriptionOptions = new List<SubscriptionChangeOption>();

                var applicableOption = singularSubscriptions.Single(s => s.NumberOfDogs == 1);
                if (numberOfDogs >= 1)
                {
                    // The one-dog option targets the current dog, not the first dog in the list.
                    Maybe<Id<Dog>> currentDogId = _currentDogService.Current;
                    var withDoggoOption = new SubscriptionChangeOption(applicableOption.Id,
                        applicableOption.NumberOfDogs, GetStringForSingleDog(applicableOption, AlviVelLifeResources.JoinPageOneDog), isSecondaryOption: true,
                        currentDogId.Value.AsGuid.ToSingleItemList().ToMaybe(), ExecuteMakePurchaseCommand);
                    listOfSubscriptionOptions.Add(withDoggoOption);
                }

                if (numberOfDogs == 2)
                {
                    var applicableOptionForTwoDogs = singularSubscriptions.Single(s => s.NumberOfDogs == 2);
                    var twoDogsOption = new SubscriptionChangeOption(applicableOptionForTwoDogs.Id, applicableOptionForTwoDogs.NumberOfDogs, GetStringForBothDogs(applicableOptionForTwoDogs), isSecondaryOption: true, nonPPLDogs.Select(dog => dog.Id).ToList().ToMaybe(), ExecuteMakePurchaseCommand);
                    // Once a second choice exists, the single option's label is rewritten to the
                    // just-this-dog wording.
                    listOfSubscriptionOptions[0].DisplayLabel = GetStringForSingleDog(applicableOption, AlviVelLifeResources.JoinPageJustThisDog);
                    listOfSubscriptionOptions.Add(twoDogsOption);
                }

                // For three or more dogs, the product whose NumberOfDogs equals the count is used,
                // but only when that count doesn't exceed the number of products the store
                // returned. Example: 5 dogs with 4 products leave only the single-dog option.
                if (numberOfDogs > 2 && numberOfDogs <= singularSubscriptions.Count())
                {
                    var applicableOptionForGreaterThanTwoDogs = singularSubscriptions.Single(s => s.NumberOfDogs == numberOfDogs);
                    var allDogsOption = new SubscriptionChangeOption(applicableOptionForGreaterThanTwoDogs.Id, applicableOptionForGreaterThanTwoDogs.NumberOfDogs,
                        GetStringForAllDogs(applicableOptionForGreaterThanTwoDogs), isSecondaryOption: true, nonPPLDogs.Select(dog => dog.Id).ToList().ToMaybe(), ExecuteMakePurchaseCommand);
                    listOfSubscriptionOptions[0].DisplayLabel = GetStringForSingleDog(applicableOption, AlviVelLifeResources.JoinPageJustThisDog);
                    listOfSubscriptionOptions.Add(allDogsOption);
                }

                // Largest dog count first; that option becomes primary, and every other option
                // stays secondary as constructed.
                var subscriptionChanges = listOfSubscriptionOptions.OrderByDescending(s => s.ForNumberOfDogs).ToList();
                subscriptionChanges.First().IsSecondaryOption = false;
                SubscriptionOptions = subscriptionChanges;
            }
            finally
            {
                IsBusyLoadingButtons = false;
            }
        }

        /// <summary>
        /// Assigned a fresh list on each AddOptionsForDogs run rather than being mutated in place.
        /// </summary>
        public IEnumerable<SubscriptionChangeOption> SubscriptionOptions { get => GetField<IEnumerable<SubscriptionChangeOption>>(); set => SetField(value); }
        
        public JoinNowBottomDisplayOverlayOption CurrentOverlayOption { get => GetField<JoinNowBottomDisplayOverlayOption>(); set => SetField(value); }

        /// <summary>
        /// The only place the overlay is set, which keeps the panel colour in step: grey for
        /// SubscriptionAlreadyPresent and orange for every other state.
        /// </summary>
        private void ChangeVisibleState(JoinNowBottomDisplayOverlayOption displayOverlayOption)
        {
            CurrentOverlayOption = displayOverlayOption;
            BottomPanelColor = CurrentOverlayOption == JoinNowBottomDisplayOverlayOption.SubscriptionAlreadyPresent
                ? Brand.BackgroundGrey
                : Brand.DarkOrange;
        }

        public bool IsBusyLoadingButtons { get => GetField<bool>(); set => SetField(value); }

        public Color BottomPanelColor { get => GetField<Color>(); set => SetField(value); }

        public int SelectedCarouselIndex { get => GetField<int>(); set => SetField(value); }
        /// <summary>
        /// Plain auto-properties, not backed by GetField/SetField; ClosePage reads them to choose
        /// how to close.
        /// </summary>
        public bool IsInitFromDogOnboarding { get; set; }
        public AlviVelLifeComponentViewModel PplComponentViewModel { get; set; }
        public ICommand NavigateToRestoreCommand { get; }
        public ICommand ManageSubscriptionCommand { get; }
        /// <summary>
        /// Splits the resource text around its {0} placeholder into the parts before and after it,
        /// so the view can style the middle piece (product name or restore link) on its own. For
        /// example, "Join {0} now" would give "Join " and " now".
        /// </summary>
        public string PurchaseMadeSpanText1 => AlviVelLifeResources.JoinNowPurchaseMadeSubheading.Split(new string[] { "{0}" }, StringSplitOptions.None)[0];
        public string PurchaseMadeSpanText2 => "AlviVel Life";
        public string PurchaseMadeSpanText3 => AlviVelLifeResources.JoinNowPurchaseMadeSubheading.Split(new string[] { "{0}" }, StringSplitOptions.None)[1];
        public string RestoreLabelLinkText1 => AlviVelLifeResources.JoinNowRestoreText.Split(new string[] { "{0}" }, StringSplitOptions.None)[0];
        public string RestoreLabelLinkText2 => AlviVelLifeResources.RestoreSubscriptionLinkText;
        public string RestoreLabelLinkText3 => AlviVelLifeResources.JoinNowRestoreText.Split(new string[] { "{0}" }, StringSplitOptions.None)[1];
        public string TryRestoringSubscriptionPart1 => AlviVelLifeResources.JoinNowCompletionErrorBody2.Split(new string[] { "{0}" }, StringSplitOptions.None)[0];
        public string TryRestoringSubscriptionPart2 => AlviVelLifeResources.RestoreSubscriptionLinkText;
        public string TryRestoringSubscriptionPart3 => AlviVelLifeResources.JoinNowCompletionErrorBody2.Split(new string[] { "{0}" }, StringSplitOptions.None)[1];
    }
}
