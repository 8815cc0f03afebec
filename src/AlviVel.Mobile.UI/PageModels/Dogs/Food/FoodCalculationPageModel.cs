/*
 * Backs the page that shows a food quantity recommendation for a dog and adds a treats link
 * command to the inherited commands. Init must run before the page is shown. It takes the recipe
 * out of the recommendation, stores the dog and the cellular flag, then builds DisplayOptions from
 * the recommendation with the age formatter.
 */
using System.Windows.Input;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Domain;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Services.Languages;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Food
{
    public class FoodCalculationPageModel : FoodBasePageModel
    {
        private readonly IAgeFormatter _ageFormatter;

        public FoodCalculationPageModel(IModalService modalService,
            IMessenger messenger,
            IBaseFactory baseFactory,
            IFetchModalPusher fetchModalPusher,
            IAgeFormatter ageFormatter,
            IDogProfileLauncher dogProfileLauncher) : base(modalService, messenger, baseFactory, fetchModalPusher, dogProfileLauncher)
        {
            _ageFormatter = ageFormatter;
            NavigateToTreatsCommand = new BaseCommand(obj => _openUrlService.Treats());
        }

        /// <summary>
        /// QuantityRecommendation is assigned before DisplayOptions because the view options are
        /// built from it. Calling Init again replaces every value, including DisplayOptions.
        /// </summary>
        public void Init(FoodQuantityRecommendation foodCalculation, Dog dog, bool monitorIsCellular)
        {
            FoodRecipe = foodCalculation.FoodRecipe;
            QuantityRecommendation = foodCalculation;
            Dog = dog;
            MonitorIsCellular = monitorIsCellular;

            DisplayOptions = new FoodCalculationViewOptions(_ageFormatter, QuantityRecommendation); 
        }

        public bool MonitorIsCellular
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public FoodQuantityRecommendation QuantityRecommendation
        {
            get => GetField<FoodQuantityRecommendation>();
            // The setter is private, so only Init changes the recommendation.
            private set => SetField(value);
        }

        public FoodCalculationViewOptions DisplayOptions
        {
            get => GetField<FoodCalculationViewOptions>();
            // This is rebuilt only in Init, so it can lag behind QuantityRecommendation only if
            // that property were set some other way.
            private set => SetField(value);
        }

        public ICommand NavigateToTreatsCommand { get; }
    }
}
