/*
 * Drives the dog food page: it loads the current dog, the recipe list and the food recommendation,
 * and turns the recommendation into bindable properties for recipe choice, weight targets and
 * which banners to show. Loading runs through TryLoadPage, which checks for a local dog,
 * connectivity and region access, then fetches recipes and the recommendation in that order. A
 * change of current dog, appearing, a retry and pull-to-refresh each trigger it. Recipe add,
 * remove and replace commands call the food API and feed the returned recommendation through the
 * same TryLoadFoodResponse path. The last loaded dog is kept in a field that the navigation and
 * recipe commands read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Common.Enums;
using AlviVel.Common.Enums.Physiological;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.Food;
using AlviVel.Mobile.ContentRestriction.Location;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.Services.Food;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Mobile.UI.Services.UI.PullToRefresh;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Mobile.UI.Views.Shared;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Sdk;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Food
{
    public class FoodPageModel : FoodBasePageModel, IPullToRefreshPageModel
    {
        /// <summary>
        /// True when the latest food response named an AlviVelGps monitor; handed on to the
        /// calculation page.
        /// </summary>
        private bool _isAlviVelGps;
        private readonly IConnectivity _connectivity;
        private readonly ICurrentChanger<Dog> _currentDogService;
        private readonly IValvoLiodk _sdk;
        private readonly IFoodClientApi _foodClientApi;
        private readonly IRegionRestrictionService _restrictionService;
        private readonly IFoodRecipeCache _recipeCache;
        private readonly IOpenUrlService _openUrlService;
        /// <summary>
        /// The dog from the most recent load or dog change; commands read its Value directly.
        /// </summary>
        private Maybe<Dog> _dogMaybe = Maybe<Dog>.Nothing;

        public FoodPageModel(
            IConnectivity connectivity,
            IMessenger messenger,
            IBaseFactory baseFactory,
            IModalService modalService,
            ICurrentChanger<Dog> currentDogService,
            IValvoLiodk valvoLiodk,
            IFoodClientApi foodClientApi,
            IRegionRestrictionService restrictionService,
            IFetchModalPusher fetchModalPusher,
            IFoodRecipeCache recipeCache,
            IPendingFetchUploadViewModel pendingFetchUploadViewModel,
            IPullToRefreshStrategy pullToRefreshStrategy,
            IDogProfileLauncher dogProfileLauncher,
            IOpenUrlService openUrlService)
            : base(modalService, messenger, baseFactory, fetchModalPusher, dogProfileLauncher)
        {
            _connectivity = connectivity;
            _currentDogService = currentDogService;
            _sdk = valvoLiodk;
            _foodClientApi = foodClientApi;
            _restrictionService = restrictionService;
            _recipeCache = recipeCache;
            _openUrlService = openUrlService;
            PullToRefreshStrategy = pullToRefreshStrategy;

            AllRecipes = new List<FoodRecipeDto>();
            ViewRecipeInformationPage = new BaseCommand(ShowRecipeInformationPage);
            ViewCalculationPageCommand = new BaseCommand(ShowFoodCalculationPage);
            WeightPanelSelectedCommand = new BaseCommand(NavigateToAppropriateWeightView);
            FoodChangedCommand = new BaseCommand(ExecuteFoodChangedCommand);
            RetryCommand = new BaseCommand(ExecuteRetryCommand);
            PullToRefreshCommand = new BaseCommand(ExecutePullToRefreshCommand);
            ContactUsCommand = new BaseCommand(t => ContactUs());

            // Subscribes to current-dog changes so the page reloads itself when another dog is
            // picked.
            _currentDogService.Register(this, HandleCurrentDogChanged);
            // Registers this page with the pending fetch upload view model so that view model can
            // reach its pull-to-refresh behaviour.
            PendingFetchUploadViewModel = pendingFetchUploadViewModel.WithRegistration(((IPullToRefreshPageModel)this).ToMaybe<IPullToRefreshPageModel>());
            // Starts in Loading so the page shows progress until the first TryLoadPage finishes.
            CurrentLoadingState = LoadingState.Loading;
        }

        private async Task ExecutePullToRefreshCommand(object arg)
        {
            // The flag is raised only for the length of the reload so the refresh indicator tracks
            // the actual request.
            IsPullToRefreshing = true;
            await TryLoadPage();
            IsPullToRefreshing = false;
        }

        private async Task NavigateToAppropriateWeightView(object arg)
        {
            // Routes to the weight view that matches the recommendation's target weight source;
            // any other source does nothing.
            await FoodQuantityRecommendationMaybe.Do(async quantityRecommendation =>
            {
                if (quantityRecommendation.Info.TargetWeightSource == TargetWeightSource.CurrentWeight)
                {
                    await NavigateToCurrentWeight();
                }
                else if (quantityRecommendation.Info.TargetWeightSource == TargetWeightSource.IdealWeight)
                {
                    await NavigateToIdealWeight();
                }
            });
        }

        private Task ExecuteRetryCommand(object arg) => TryLoadPage();

        private async Task ContactUs()
        {
            await _openUrlService.ContactUs();
        }

        private async Task ExecuteFoodChangedCommand(object arg)
        {
            var change = arg as ItemPickerCommand;
            // Only picker changes whose target is a recipe are handled, so a Delete must also
            // carry a recipe target to reach the API.
            if (arg is ItemPickerCommand {Target: FoodRecipeDto newRecipe})
            {
                RecipeSelectionInProgress = true;

                // The API call starts here; the lambda handed to TryLoadFoodResponse only returns
                // this already running task.
                var foodChangeResponse = change.Type switch
                {
                    ChangeType.Add => _foodClientApi.AddSelectedRecipe(_dogMaybe.Value.Id, newRecipe.Id),
                    ChangeType.Delete => _foodClientApi.RemoveSelectedRecipe(_dogMaybe.Value.Id),
                    _ => _foodClientApi.ReplaceSelectedRecipe(_dogMaybe.Value.Id, newRecipe.Id)
                };

                // A successful change returns a fresh recommendation, which refreshes the selected
                // recipe and banners without a full page reload.
                if (await TryLoadFoodResponse(() => foodChangeResponse))
                {
                    RecipeSelectionInProgress = false;
                }
                else
                {
                    // On failure FailureReason has already been set to ServerUnreachable by
                    // TryLoadFoodResponse.
                    CurrentLoadingState = LoadingState.Failed;
                    RecipeSelectionInProgress = false;
                }
            }
        }

        private async Task HandleCurrentDogChanged(Maybe<Id<Dog>> currentDogId)
        {
            // Switches to Loading before the lookup so stale content for the previous dog is not
            // shown as complete.
            CurrentLoadingState = LoadingState.Loading;

            await currentDogId.Do(async dogId =>
            {
                var newLocalDog = await _sdk.Domain.Get<Dog>(dogId.AsGuid);
                // The dog fields are replaced only when the new dog exists locally; TryLoadPage
                // then looks it up again from the current id.
                if (newLocalDog.HasValue)
                {
                    _dogMaybe = newLocalDog;
                    Dog = newLocalDog.Value;
                }
            });

            await TryLoadPage();
        }

        /// <summary>
        /// Requires a recommendation to be present, since its Value is read directly.
        /// </summary>
        private Task ShowFoodCalculationPage(object arg) =>
            _modalService.Push<FoodCalculationPageModel>(pm => pm.Init(FoodQuantityRecommendationMaybe.Value,
                _dogMaybe.Value, _isAlviVelGps), true);

        private Task ShowRecipeInformationPage(object arg) =>
            _modalService.Push<FoodRecipeInfoPageModel>(pm => pm.Init(FoodRecipeRecommendation, _dogMaybe.Value), true);

        public override async void OnAppearing()
        {
            // Reloads before checking pending uploads, and both run before the base appearing
            // logic.
            await TryLoadPage();
            await PendingFetchUploadViewModel.CheckCurrentState();
            base.OnAppearing();
        }

        private async Task<Maybe<Dog>> GetDog(Maybe<Id<Dog>> dogId) =>
            dogId.HasValue ? await _sdk.Domain.Get<Dog>(dogId.Value.AsGuid) : Maybe<Dog>.Nothing;

        /// <summary>
        /// Checks run in order: local dog, connectivity, region access, then network fetches; the
        /// first failing check sets the failure reason and stops.
        /// </summary>
        public async Task TryLoadPage()
        {
            await _currentDogService.Current.Do(async currentDogId =>
            {
                var dogMaybe = await GetDog(currentDogId.ToMaybe());
                _dogMaybe = dogMaybe;
                
                // A current id with no matching local dog is cleared rather than shown.
                if (dogMaybe.IsNothing())
                {
                    _currentDogService.Change(Maybe<Id<Dog>>.Nothing);
                    return;
                }

                var dog = dogMaybe.Value;
                // Dog is set before the connectivity and region checks, so it is available even
                // when loading then fails.
                Dog = dog;

                if (!_connectivity.IsConnected)
                {
                    CurrentLoadingState = LoadingState.Failed;
                    FailureReason = LoadingFailureReason.PhoneOffline;
                    return;
                }

                if (!_restrictionService.AllowsAccess())
                {
                    CurrentLoadingState = LoadingState.Failed;
                    FailureReason = LoadingFailureReason.LocationNotSupported;
                    return;
                }

                // The && means the recommendation is requested only after recipes load; either
                // failure leaves FailureReason as ServerUnreachable.
                var succeeded = (await TryLoadRecipes()) && (await TryLoadFoodResponse(() => _foodClientApi.GetFoodRecommendation(dog.Id)));

                //It's possible that the dog has changed by the time this call has been finished.
                //If that is the case then attempt to reload the new dog.
                if (succeeded && _currentDogService.Current.HasValue && _currentDogService.Current.Value.AsGuid != dog.Id)
                {
                    // In this branch the recursive call sets CurrentLoadingState for the new dog,
                    // so this call skips setting it.
                    await TryLoadPage();
                    return;
                }

                CurrentLoadingState = succeeded
                    ? LoadingState.Complete
                    : LoadingState.Failed;
            });
        }

        /// <summary>
        /// Reads the recipe list through the cache; on success it replaces AllRecipes, which also
        /// refreshes RecipeOptions.
        /// </summary>
        private async Task<bool> TryLoadRecipes()
        {
            var recipeRetrievalResult = await _recipeCache.Get();
            if (recipeRetrievalResult.Failed)
            {
                FailureReason = LoadingFailureReason.ServerUnreachable;
                return false;
            }

            AllRecipes = recipeRetrievalResult.Data.Value;
            return true;
        }

        /// <summary>
        /// Shared by page loads and recipe changes: it awaits the supplied request and copies the
        /// recommendation into the page properties, returning false only when the request fails.
        /// </summary>
        private async Task<bool> TryLoadFoodResponse(Func<Task<AlviVel.Common.Shared.Monad.Result<FoodRecommendationDto>>> foodResponseRetriever)
        {
            var foodResponseResult = await foodResponseRetriever();
            if (foodResponseResult.Failed)
            {
                FailureReason = LoadingFailureReason.ServerUnreachable;
                return false;
            }
            
            var foodResponse = foodResponseResult.Data.Value;

            FoodRecipeRecommendation = foodResponse.RecipeRecommendation;
            // No monitor type in the response counts as not AlviVelGps.
            _isAlviVelGps = foodResponse.MonitorType.SelectOrElse(m => m == MonitorType.AlviVelGps, () => false);

            var calculationMaybe = foodResponse.QuantityRecommendation;
            // A missing quantity recommendation means the dog has no food selected, so the
            // selection-dependent views are hidden.
            HasFoodSelection = calculationMaybe.HasValue;

            if (HasFoodSelection)
            {
                FoodQuantityRecommendationMaybe = calculationMaybe;

                calculationMaybe.Do(quantityRecommendation =>
                {
                    SelectedRecipe = quantityRecommendation.FoodRecipe;

                    var info = quantityRecommendation.Info;
                    ShowStaleWeightOverlay = info.HasStaleWeightRecord;
                    // The advert is shown only when the response has no monitor type at all.
                    ShowAlviVelAdvert = foodResponse.MonitorType.IsNothing();
                    // The fetch suggestion needs both of these: activity data marked
                    // NotSufficient, and a monitor of type Other. A AlviVelGps monitor or no
                    // monitor never shows it.
                    ShowFetchSuggestion = quantityRecommendation.Info.ActivityDataSufficiency == ActivityDataSufficiency.Insufficient && foodResponse.MonitorType.SelectOrElse(type => type == MonitorType.Other, () => false);
                    // Picks the weight arrow direction from the ideal weight status.
                    SetWeightPanelSelectionVisibility(info.IdealWeightStatus);
                });
            }
            else
            {
                // Without a selection every selection-dependent banner is switched off so none
                // remain from an earlier load.
                SelectedRecipe = null;
                ShowStaleWeightOverlay = false;
                ShowAlviVelAdvert = false;
                ShowFetchSuggestion = false;
            }

            return true;
        }

        /// <summary>
        /// Maps weight status to a direction, for example UnderIdeal gives Increase and Obese gives
        /// Decrease; a status not listed leaves WeightDirection as it was.
        /// </summary>
        private void SetWeightPanelSelectionVisibility(IdealWeightStatus idealWeightStatus)
        {
            switch (idealWeightStatus)
            {
                case IdealWeightStatus.Underweight:
                case IdealWeightStatus.UnderIdeal:
                    WeightDirection = WeightDirection.Increase;
                    break;
                case IdealWeightStatus.Ideal:
                    WeightDirection = WeightDirection.Maintain;
                    break;
                case IdealWeightStatus.OverIdeal:
                case IdealWeightStatus.Overweight:
                case IdealWeightStatus.Obese:
                    WeightDirection = WeightDirection.Decrease;
                    break;
                case IdealWeightStatus.TooYoung:
                    WeightDirection = WeightDirection.GrowFrom;
                    break;
            }
        }

        public FoodRecipeRecommendation FoodRecipeRecommendation
        {
            get => GetField<FoodRecipeRecommendation>();
            set => SetField(value);
        }

        public Maybe<FoodQuantityRecommendation> FoodQuantityRecommendationMaybe
        {
            get => GetField<Maybe<FoodQuantityRecommendation>>();
            // The two weight strings are computed from this value, so their change notifications
            // are raised here as well.
            set
            {
                SetField(value);
                OnPropertyChanged(nameof(TargetWeightWithUnit));
                OnPropertyChanged(nameof(CurrentWeightWithUnit));
            }
        }

        /// <summary>
        /// Null when there is no quantity recommendation.
        /// </summary>
        public string TargetWeightWithUnit =>
            FoodQuantityRecommendationMaybe.SelectOrElse(recommendation =>
                GetCombinedWeightAndUnit(recommendation.Info.WeightUnit, recommendation.Info.TargetWeight), () => null);

        public string CurrentWeightWithUnit =>
            FoodQuantityRecommendationMaybe.SelectOrElse(recommendation =>
                GetCombinedWeightAndUnit(recommendation.Info.WeightUnit, recommendation.Info.CurrentWeight), () => null);

        /// <summary>
        /// Converts the weight into the recommendation's unit, formats it with one decimal, and
        /// joins it to the unit text with a non-breaking space so the number and unit do not wrap
        /// apart.
        /// </summary>
        private string GetCombinedWeightAndUnit(AlviVel.Common.UnitOfMeasure.WeightUnit weightUnit, AlviVel.Common.UnitOfMeasure.Weight weight)
        {
            var nonBreakingSpace = '\u00A0';
            var weightUnitConverter = new WeightUnitToTextConverter();
            var converterValue = weightUnitConverter.Convert(weightUnit, null, null, null);
            // N1 uses the current culture, so 1234.56 in a culture such as en-US becomes "1,234.6"
            // before the unit text.
            return $"{weight.In(weightUnit).RoundToOneDecimalPlace():N1}{nonBreakingSpace}{converterValue}";
        }

        public bool HasFoodSelection
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool IsPullToRefreshing
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool ShowAlviVelAdvert
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool ShowFetchSuggestion
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public LoadingFailureReason FailureReason
        {
            get => GetField<LoadingFailureReason>();
            set => SetField(value);
        }

        public WeightDirection WeightDirection
        {
            get => GetField<WeightDirection>();
            set => SetField(value);
        }

        public bool RecipeSelectionInProgress
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool ShowStaleWeightOverlay
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public FoodRecipeDto SelectedRecipe
        {
            get => GetField<FoodRecipeDto>();
            // Setting the selection also raises a change for RecipeOptions, which is derived from
            // it.
            set => SetField(value, () => SelectedRecipe, () => RecipeOptions);
        }

        public IEnumerable<FoodRecipeDto> AllRecipes
        {
            get => GetField<IEnumerable<FoodRecipeDto>>();
            // Replacing the list also raises a change for RecipeOptions.
            set => SetField(value, () => AllRecipes, () => RecipeOptions);
        }

        /// <summary>
        /// Lists the recipes that can be switched to: with A, B, C loaded and B selected it yields
        /// A and C; with no selection it returns AllRecipes as is, and with a selection but no list
        /// it returns an empty list.
        /// </summary>
        public IEnumerable<FoodRecipeDto> RecipeOptions => SelectedRecipe != null
            ? AllRecipes?.Where(recipe => recipe.Id != SelectedRecipe.Id) ?? new List<FoodRecipeDto>()
            : AllRecipes;

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public ICommand FoodChangedCommand { get; set; }
        public ICommand ViewRecipeInformationPage { get; }
        public ICommand ViewCalculationPageCommand { get; }
        public ICommand RetryCommand { get; }
        public ICommand WeightPanelSelectedCommand { get; }
        public ICommand PullToRefreshCommand { get; }
        public ICommand ContactUsCommand { get; }
        public IPendingFetchUploadViewModel PendingFetchUploadViewModel { get; }
        public IPullToRefreshStrategy PullToRefreshStrategy { get; }
    }
}
