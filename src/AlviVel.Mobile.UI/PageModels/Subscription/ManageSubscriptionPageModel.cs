/*
 * Loads the store's subscription products, the user's dogs and the active store purchase, then
 * builds a plan heading, one dog picker slot per dog the plan covers, and one plan-change button
 * per product. Init has to finish first, because the handlers read SafeStartingState and the
 * _subscriptionFromServer and _purchaseFromStoreMaybe fields filled while loading. Picking a dog
 * in a slot asks the subscription plan API to add, remove or replace that dog, then rebuilds the
 * picker source and the change buttons. Tapping an enabled change button asks the purchaser to
 * switch the store product and, on success, reloads the page. Busy and disabled flags are raised
 * around each async step and lowered again in finally blocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.InAppPurchase;
using AlviVel.Mobile.Models.Purchasing;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Views.Shared;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using AlviVel.Xamvvm.Core;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.Subscription
{
    using System.Collections.Generic;
    using Common.Support.Life;
    using Mobile.Messaging;
    using Resources;
    using ViewModels.Subscription;

    public class ManageSubscriptionPageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;
        private readonly IValvoLiodk _sdk;
        private readonly ISubscriptionPurchaser _subscriptionPurchaser;
        private readonly IStoreProductProvider _storeProductProvider;
        private readonly ISubscriptionPlanApi _subscriptionPlanApi;
        private readonly IApplicationState _appState;
        private readonly ILogger _logger;
        private readonly IMembershipSdkPart _membershipSdkPart;
        private readonly IMessenger _messenger;
        /// <summary>
        /// Holds the store products fetched by Init; the purchase and slot handlers read its
        /// Products value later.
        /// </summary>
        private LifeState SafeStartingState;

        /// <summary>
        /// The plan as last returned by the server, replaced after each successful add, remove or
        /// replace, so the next call uses its current Id.
        /// </summary>
        private SubscriptionPlanDto _subscriptionFromServer;
        /// <summary>
        /// Active store purchase found while loading; its ProductId and ReceiptToken are the old
        /// side of a plan change, and PurchaseInAppSubscription does nothing while it has no value.
        /// </summary>
        private Maybe<Purchase> _purchaseFromStoreMaybe;

        /// <summary>
        /// Refetched on every Refresh and after each slot change; used to turn a dog id back into
        /// the Dog shown in a slot.
        /// </summary>
        private List<Dog> _allDogsOfUser = new List<Dog>();
        /// <summary>
        /// Blocks a second tap while ChangePurchase is still running; the finally block in
        /// PurchaseInAppSubscription resets it.
        /// </summary>
        private bool _purchaseActionTapped = false;
        
        public ManageSubscriptionPageModel(IModalService modalService,
            IValvoLiodk sdk,
            ISubscriptionPurchaser subscriptionPurchaser,
            IStoreProductProvider storeProductProvider,
            ISubscriptionPlanApi subscriptionPlanApi,
            IApplicationState appState,
            ILogger logger,
            IMembershipSdkPart membershipSdkPart,
            IMessenger messenger
            )
        {
            _sdk = sdk;
            _modalService = modalService;
            _subscriptionPurchaser = subscriptionPurchaser;
            _storeProductProvider = storeProductProvider;
            _subscriptionPlanApi = subscriptionPlanApi;
            _appState = appState;
            _logger = logger;
            _membershipSdkPart = membershipSdkPart;
            _messenger = messenger;

            BlankItemPlaceholder = "-";
            ItemChangedCommand = new BaseCommand(SubscriptionForDogChanged);
            // Pops this modal before pushing the restore page, so the restore page replaces this
            // one instead of stacking on top of it.
            NavigateToRestoreCommand = new BaseCommand(async args => {
                await _modalService.Pop(true);

                await _modalService.Push<RestoreSubscriptionPageModel>(null, true);
            });
            CancelSubscriptionCommand = new BaseCommand(async args => {
                await _modalService.Push<StopSubscriptionPageModel>(null, true);
            });
            CancelCommand = new BaseCommand(async args => {
                await _modalService.Pop(true);
            });

            // These lists start empty so bindings see non-null collections before Init has loaded
            // anything.
            AvailableSubscriptionChangeOptions = new List<SubscriptionChangeOption>();
            SubscriptionSlots = new List<SubscriptionSlot<Dog>>();
            DogsAvailableInPicker = new List<Dog>();
        }

        /// <summary>
        /// IsBusy covers the whole load and is cleared in finally even if loading throws;
        /// exceptions are not caught here and reach the caller. An incomplete starting state sets
        /// LoadHasFailed and skips the refresh.
        /// </summary>
        public async Task Init()
        {
            try
            {
                IsBusy = true;
                SafeStartingState = await SetupStartingState();

                if (SafeStartingState.IsComplete)
                {
                    await Refresh(SafeStartingState.Products.Value);
                }
                else
                {
                    LoadHasFailed = true;
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Wraps the store product fetch; Init reads IsComplete and Products from the result.
        /// </summary>
        private async Task<LifeState> SetupStartingState()
        {
            return new LifeState(
                await _storeProductProvider.GetProductsFromStore()
            );
        }

        /// <summary>
        /// Returns silently unless the argument is an enabled SubscriptionChangeOption, no change
        /// is already running and an active store purchase is known. The store purchase is switched
        /// from its current product to the option's product using the original receipt token.
        /// </summary>
        private async Task PurchaseInAppSubscription(object commandArgument)
        {
            if (commandArgument is SubscriptionChangeOption option &&
                !_purchaseActionTapped &&
                option.IsDisabled == false &&
                _purchaseFromStoreMaybe.HasValue)
            {
                try
                {
                    // The chained assignment raises all three flags at once; the finally block
                    // lowers all three, so buttons and slots become usable again even when
                    // ChangePurchase throws.
                    SlotsDisabled = IsLoadingButtons = _purchaseActionTapped = true;

                    var oldProductId = _purchaseFromStoreMaybe.Value.ProductId;
                    var originalPurchaseToken = _purchaseFromStoreMaybe.Value.ReceiptToken;
                    var newProductId = option.ProductId;
                    
                    var maybePurchase = await _subscriptionPurchaser.ChangePurchase(
                        oldProductId,
                        newProductId,
                        originalPurchaseToken
                    );

                    // Reloads only when a purchase came back and products are known;
                    // IsBusyAfterPurchase marks this reload separately from the button loading
                    // state.
                    if (maybePurchase.Purchase.HasValue && SafeStartingState.Products.HasValue)
                    {
                        try
                        {
                            IsBusyAfterPurchase = true;
                            await Refresh(SafeStartingState.Products.Value);
                        }
                        finally
                        {
                            IsBusyAfterPurchase = false;
                        }
                    }
                }
                finally
                {
                    SlotsDisabled = IsLoadingButtons = _purchaseActionTapped = false;
                }
            }
        }


        /// <summary>
        /// Dogs are fetched before synchronising because SynchronisePageForMembership builds the
        /// picker source from _allDogsOfUser.
        /// </summary>
        private async Task Refresh(IEnumerable<MasterSubscription> availableProducts)
        {
            _allDogsOfUser = await GetDogs();
            await SynchronisePageForMembership(availableProducts, _allDogsOfUser);
        }

        /// <summary>
        /// Handles slot picker changes and ignores anything that is not an ItemPickerCommand whose
        /// Target is a Dog. For a delete, Target is the dog being removed.
        /// </summary>
        private async Task SubscriptionForDogChanged(object arg)
        {
            if (arg is ItemPickerCommand change &&
               change.Target is Dog dog)
            {
                var indexOfChange = GetIndexFromItemPickerCommand(change);

                try
                {
                    SlotsDisabled = true;
                    // All slots are disabled, but only the changed slot shows as busy.
                    SubscriptionSlots[indexOfChange].IsBusy = IsLoadingButtons = true;

                    // Any other change type calls no API, but the notify and rebuild steps below
                    // still run.
                    switch (change.Type)
                    {
                        case ChangeType.Add:
                            await PerformAddAction(change, dog.Id);
                            break;
                        case ChangeType.Delete:
                            await PerformDeleteAction(change, dog.Id);
                            break;
                        case ChangeType.Replace:
                            await PerformReplaceAction(change, dog.Id);
                            break;
                    }
                        
                    // Runs whether or not the API call succeeded; the info object is rebuilt from
                    // whatever plan _subscriptionFromServer holds now.
                    await _subscriptionPurchaser.NotifyOfPurchase();

                    var infoObject = SubscriptionPlanToInfoObject(
                        SafeStartingState.Products.Value,
                        _subscriptionFromServer,
                        _purchaseFromStoreMaybe.Value
                    );

                    // Dogs are reloaded so the picker source reflects the plan after the change;
                    // slots themselves are not rebuilt, only the changed slot's CurrentValue was
                    // set by the action.
                    _allDogsOfUser = await GetDogs();

                    if (infoObject.HasValue && await TrySetupSourceOfPicker(_allDogsOfUser))
                    {
                        SetupSubscriptionChangeOptions(
                            SafeStartingState.Products.Value,
                            infoObject.Value
                        );
                    }
                    else
                    {
                        LoadHasFailed = true;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(ex)));
                }
                finally
                {
                    SlotsDisabled = false;
                    SubscriptionSlots[indexOfChange].IsBusy = IsLoadingButtons = false;
                }
            }
        }

        /// <summary>
        /// An unboxing cast, so ContextParameter must be a boxed int; it is the zero-based slot
        /// index assigned as i - 1 in SetupSubscriptionSlots.
        /// </summary>
        private int GetIndexFromItemPickerCommand(ItemPickerCommand change) => (int) change.ContextParameter;

        /// <summary>
        /// Adds the dog to the current plan; on success stores the returned plan and shows the
        /// matching Dog in the slot, or null if that id is not in _allDogsOfUser. On failure
        /// nothing changes.
        /// </summary>
        private async Task PerformAddAction(ItemPickerCommand change, Guid dogId)
        {
            var resultOfAddToSubscriptionPlan = await _subscriptionPlanApi.AddDogToSubscriptionPlan(
                _subscriptionFromServer.Id,
                dogId
            );

            if (resultOfAddToSubscriptionPlan.Succeeded)
            {
                _subscriptionFromServer = resultOfAddToSubscriptionPlan.Data.Value;
                this.SubscriptionSlots[GetIndexFromItemPickerCommand(change)].CurrentValue = _allDogsOfUser.FirstOrDefault(dog => dog.Id == dogId);
            }
        }
        
        /// <summary>
        /// Removal is keyed on the dog id alone, without the plan id; on success the slot is
        /// emptied.
        /// </summary>
        private async Task PerformDeleteAction(ItemPickerCommand change, Guid dogId)
        {
            var resultOfDeleteFromSubscriptionPlan = await _subscriptionPlanApi.RemoveDogFromSubscriptionPlan(dogId);
            
            if (resultOfDeleteFromSubscriptionPlan.Succeeded)
            {
                _subscriptionFromServer = resultOfDeleteFromSubscriptionPlan.Data.Value;
                this.SubscriptionSlots[GetIndexFromItemPickerCommand(change)].CurrentValue = null;
            }
        }

        /// <summary>
        /// Makes no call unless the picker's previous value is a Dog; on success the new dog takes
        /// the previous dog's slot.
        /// </summary>
        private async Task PerformReplaceAction(ItemPickerCommand change, Guid dogIdToAdd)
        {
            if (change.Previous is Dog previousDog)
            {
                var resultOfReplacementAction = await _subscriptionPlanApi.ReplaceDogOnSubscriptionPlan(
                    _subscriptionFromServer.Id,
                    dogIdToAdd,
                    previousDog.Id
                );
                
                if (resultOfReplacementAction.Succeeded)
                {
                    _subscriptionFromServer = resultOfReplacementAction.Data.Value;
                    SubscriptionSlots[GetIndexFromItemPickerCommand(change)].CurrentValue = _allDogsOfUser.FirstOrDefault(dog => dog.Id == dogIdToAdd); 
                }
            }            
        }
        
        /// <summary>
        /// The page sections are built only when both the plan information and the picker source
        /// are available. When the plan belongs to another payer the information is Nothing, so
        /// LoadHasFailed is set together with ManagedFromOtherDevice.
        /// </summary>
        private async Task SynchronisePageForMembership(IEnumerable<MasterSubscription> products, List<Dog> dogsOfUser)
        {
            var maybeActiveSubscriptionPlanInformation = await GetActiveSubscriptionInformation(products);

            if (maybeActiveSubscriptionPlanInformation.HasValue &&
                await TrySetupSourceOfPicker(_allDogsOfUser))
            {
                var activeSubscriptionPlanInformation = maybeActiveSubscriptionPlanInformation.Value;
                SetupSubscriptionPlanHeading(activeSubscriptionPlanInformation);
                SetupSubscriptionSlots(activeSubscriptionPlanInformation, dogsOfUser);
                SetupSubscriptionChangeOptions(products, activeSubscriptionPlanInformation);
            }
            else
            {
                LoadHasFailed = true;
            }
        }

        /// <summary>
        /// A failed fetch yields an empty list, so later steps see no dogs instead of an error.
        /// </summary>
        private async Task<List<Dog>> GetDogs()
        {
            var resultOfDogs = await _sdk.Dogs.Get();
            if (resultOfDogs.Succeeded)
            {
                return resultOfDogs.Data.Value;
            }
            return new List<Dog>();
        }

        private void SetupSubscriptionPlanHeading(SubscriptionPlanInfoObject currentSubscriptionPlan)
        {
            SubscriptionPlanInfoViewModel = new SubscriptionPlanInfoViewModel(currentSubscriptionPlan);
        }

        /// <summary>
        /// One button per product, ordered by NumberOfDogs ascending. A 1-dog product uses the
        /// singular text with its price; a 3-dog product uses the plural text with 3 and its price.
        /// Each option is created enabled and then adjusted.
        /// </summary>
        private void SetupSubscriptionChangeOptions(IEnumerable<MasterSubscription> products, SubscriptionPlanInfoObject currentProductInformation)
        {
            IsLoadingButtons = true;
            
            var tmpSubscriptionChangeOptions = new List<SubscriptionChangeOption>();
            // Counts the memberships on the plan, the number compared against each option's dog
            // count.
            var numberOfDogsWithInAppMembership = currentProductInformation.SubscriptionPlan.DogsInSubscriptionPlan.Count();

            foreach (var product in products.OrderBy(product => product.NumberOfDogs))
            {
                var buttonText = product.NumberOfDogs == 1 ? string.Format(AlviVelLifeResources.SingularDogButtonText, product.Price) : string.Format(AlviVelLifeResources.PluralDogButtonText, product.NumberOfDogs, product.Price);
                var option = new SubscriptionChangeOption(
                    product.Id,
                    product.NumberOfDogs,
                    buttonText,
                    false,
                    Maybe<List<Guid>>.Nothing,
                    PurchaseInAppSubscription
                );

                SetStateForThisOption(currentProductInformation, numberOfDogsWithInAppMembership, option);

                tmpSubscriptionChangeOptions.Add(option);
            }

            AvailableSubscriptionChangeOptions = tmpSubscriptionChangeOptions;
            IsLoadingButtons = false;
        }

        /// <summary>
        /// The current-product check comes first. Example: a plan holding 3 dogs disables its own
        /// product as current, disables a 2-dog option with RemoveDogToEnable because 3 &gt; 2, and
        /// enables a 4-dog option.
        /// </summary>
        private SubscriptionChangeOption SetStateForThisOption(SubscriptionPlanInfoObject currentProductInformation, int numberOfDogsWithInAppMembership, SubscriptionChangeOption subscriptionChangeOption)
        {
            if (currentProductInformation.ProductId == subscriptionChangeOption.ProductId)
                subscriptionChangeOption.Disable(AlviVelLifeResources.CurrentSubscription);
            else if (numberOfDogsWithInAppMembership > subscriptionChangeOption.ForNumberOfDogs)
                subscriptionChangeOption.Disable(AlviVelLifeResources.RemoveDogToEnable);
            else
                subscriptionChangeOption.Enable();

            return subscriptionChangeOption;
        }

        /// <summary>
        /// The store purchase is kept in its field even when it is Nothing. The plan is looked up
        /// by the purchase's order id; an exception from that lookup is logged and Nothing is
        /// returned.
        /// </summary>
        private async Task<Maybe<SubscriptionPlanInfoObject>> GetActiveSubscriptionInformation(IEnumerable<MasterSubscription> products)
        {
            var maybeProductInfo = Maybe<SubscriptionPlanInfoObject>.Nothing;

            _purchaseFromStoreMaybe = await _subscriptionPurchaser.GetActivePurchase();

            if (_purchaseFromStoreMaybe.HasValue)
            {
                var purchase = _purchaseFromStoreMaybe.Value;

                try
                {
                    var resultOfSubscriptionPlan = await _subscriptionPlanApi.GetSubscriptionPlanForOrderId(purchase.OrderId);

                    if (resultOfSubscriptionPlan.Succeeded)
                    {
                        _subscriptionFromServer = resultOfSubscriptionPlan.Data.Value;

                        // A plan paid by another user is not shown; its payer email is exposed,
                        // and ManagedFromOtherDevice flags the page instead.
                        if (SubscriptionPlanOriginatesFromThisSubscriber())
                        {
                            maybeProductInfo = SubscriptionPlanToInfoObject(products, _subscriptionFromServer, purchase);
                        }
                        else
                        {
                            PayerEmail = _subscriptionFromServer.PayerEmail;
                            ManagedFromOtherDevice = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Log(LogLevel.Error, this, LogData.Create(ex));
                }
            }

            return maybeProductInfo;
        }

        /// <summary>
        /// A plan with no dogs always counts as this user's; with dogs, it counts only when its
        /// PayerId equals the current UserId.
        /// </summary>
        private bool SubscriptionPlanOriginatesFromThisSubscriber()
        {
            var originates = true;

            if (_subscriptionFromServer.DogsInSubscriptionPlan.Any())
            {
                if (_appState.UserId != _subscriptionFromServer.PayerId)
                {
                    originates = false;
                }
            }

            return originates;
        }

        /// <summary>
        /// Matches the server plan's product id against the store products; SingleOrDefault returns
        /// Nothing when none matches and throws when two share the id. Price comes from the store
        /// product, while dog count and product id come from the server plan.
        /// </summary>
        private static Maybe<SubscriptionPlanInfoObject> SubscriptionPlanToInfoObject(IEnumerable<MasterSubscription> products, SubscriptionPlanDto subscriptionPlanDto, Purchase purchase)
        {
            var infoObject = Maybe<SubscriptionPlanInfoObject>.Nothing;
            var productFromServer = products.SingleOrDefault(product => product.Id == subscriptionPlanDto.Product.ProductId);

            if (productFromServer != null)
            {
                infoObject = new SubscriptionPlanInfoObject(
                    subscriptionPlanDto,
                    subscriptionPlanDto.Product.NumberOfDogs,
                    subscriptionPlanDto.Product.ProductId,
                    productFromServer.Price,
                    purchase.OrderId,
                    subscriptionPlanDto.OrderReference,
                    purchase
                ).ToMaybe();
            }

            return infoObject;
        }

        /// <summary>
        /// Takes the user's dogs on the plan in order of membership CreatedAt; memberships whose
        /// dog is not in dogsOfUser are skipped.
        /// </summary>
        private void SetupSubscriptionSlots(SubscriptionPlanInfoObject currentSubscription, List<Dog> dogsOfUser)
        {
            List<SubscriptionSlot<Dog>> tmpSubscriptionSlots = new List<SubscriptionSlot<Dog>>();
            var dogsAddedToMembership = new List<Dog>();
            
            foreach (var membership in currentSubscription.SubscriptionPlan.DogsInSubscriptionPlan.OrderBy(membership => membership.CreatedAt))
            {
                var maybeDog = dogsOfUser.FirstMaybe(x => x.Id == membership.DogId);

                if (maybeDog.HasValue)
                {
                    dogsAddedToMembership.Add(maybeDog.Value);
                }
            }

            var queueOfDogs = new Queue<Dog>(dogsAddedToMembership);
            
            // Creates NumberOfDogs slots and fills them from the front. Example: a 3-dog plan with
            // 2 known dogs fills slots 0 and 1 and leaves slot 2 empty; extra dogs beyond the slot
            // count get no slot.
            for (var i = 1; i <= currentSubscription.NumberOfDogs; i++)
            {
                // The placeholder uses the 1-based number i, while the slot index is i - 1.
                var itemPlaceholder = String.Format(AlviVelLifeResources.DogNumber, i);                
                    
                var slot = new SubscriptionSlot<Dog>(itemPlaceholder, i - 1);

                if (queueOfDogs.Count > 0)
                    slot.CurrentValue = queueOfDogs.Dequeue();

                tmpSubscriptionSlots.Add(slot);
            }
            
            SubscriptionSlots = tmpSubscriptionSlots;
        }

        /// <summary>
        /// On failure DogsAvailableInPicker keeps its previous list and false is returned, which
        /// callers treat as a failed load.
        /// </summary>
        private async Task<bool> TrySetupSourceOfPicker(IEnumerable<Dog> dogsOfUser)
        {
            var resultOfOwners = await _membershipSdkPart.OnlyDogsThatDontHaveMembership(dogsOfUser);
            if (resultOfOwners.Failed)
            {
                return false;
            }
            
            DogsAvailableInPicker = resultOfOwners.Data.Value;
            return true;
        }

        /// <summary>
        /// The restore text is split at "{0}" so the link text can sit between the part before and
        /// the part after; index [1] requires the resource to contain "{0}".
        /// </summary>
        public string RestoreLabelLinkText1 =>
            AlviVelLifeResources.ManageSubscriptionRestoreText.Split(new []{"{0}"}, StringSplitOptions.None)[0];
        public string RestoreLabelLinkText2 =>
            AlviVelLifeResources.RestoreSubscriptionLinkText;
        public string RestoreLabelLinkText3 =>
            AlviVelLifeResources.ManageSubscriptionRestoreText.Split(new []{"{0}"}, StringSplitOptions.None)[1];

        /// <summary>
        /// Set only when the active plan belongs to another payer.
        /// </summary>
        public string PayerEmail
        {
            get => GetField<string>();
            set => SetField<string>(value);
        }

        public bool ManagedFromOtherDevice
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        public bool IsLoadingButtons
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        public bool SlotsDisabled
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        public bool LoadHasFailed
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        public bool IsBusyAfterPurchase
        {
            get => GetField<bool>();
            set => SetField<bool>(value);
        }

        public String BlankItemPlaceholder { get; set; }

        public ICommand ItemChangedCommand { get; set; }

        public ICommand NavigateToRestoreCommand { get; set; }
        public ICommand CancelSubscriptionCommand { get; set; }

        public List<Dog> DogsAvailableInPicker
        {
            get => GetField<List<Dog>>();
            set => SetField<List<Dog>>(value);
        }

        public SubscriptionPlanInfoViewModel SubscriptionPlanInfoViewModel
        {
            get => GetField<SubscriptionPlanInfoViewModel>();
            set => SetField<SubscriptionPlanInfoViewModel>(value);
        }

        public List<SubscriptionSlot<Dog>> SubscriptionSlots
        {
            get => GetField<List<SubscriptionSlot<Dog>>>();
            set => SetField<List<SubscriptionSlot<Dog>>>(value);
        }

        public List<SubscriptionChangeOption> AvailableSubscriptionChangeOptions
        {
            get => GetField<List<SubscriptionChangeOption>>();
            set => SetField<List<SubscriptionChangeOption>>(value);
        }
    }
}
