/*
 * Supports the food pages shown as modals by holding the Dog and FoodRecipe they display and
 * exposing commands that leave the page. Each navigation command first awaits the modal service's
 * Pop, then acts on the next target: the fetch modal for the same Dog, one of two weight modals,
 * the dog's profile, or an external link. The two weight commands do not open their modals
 * themselves. They execute a command on the page model of the WeightHistoryPageModel page that the
 * factory returns from its cache.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.DataTransferObjects.Food;
using AlviVel.Common.Domain;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Services.Monitors;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Food
{
    public abstract class FoodBasePageModel : AlviVelPageModel
    {
        internal readonly IModalService _modalService;
        internal readonly IBaseFactory _baseFactory;
        private readonly IFetchModalPusher _fetchModalPusher;
        private readonly IDogProfileLauncher _dogProfileLauncher;

        public FoodBasePageModel(
            IModalService modalService,
            IMessenger messenger,
            IBaseFactory baseFactory,
            IFetchModalPusher fetchModalPusher,
            IDogProfileLauncher dogProfileLauncher)
        {
            _modalService = modalService;
            _baseFactory = baseFactory;
            _fetchModalPusher = fetchModalPusher;
            _dogProfileLauncher = dogProfileLauncher;

            CancelCommand = new BaseCommand(t => Pop());
            FetchDataNowCommand = new BaseCommand(t => NavigateToFetch());
            GetAlviVelTodayCommand = new BaseCommand(t => GetAAlviVel());
            NavigateToIdealWeightCommand = new BaseCommand(t => NavigateToIdealWeight());
            NavigateToCurrentWeightCommand = new BaseCommand(t => NavigateToCurrentWeight());
            NavigateToDogProfileCommand = new BaseCommand(t => NavigateToDogProfile());
        }

        private async Task NavigateToFetch()
        {
            // The current modal is popped before the fetch modal is pushed, so the fetch flow
            // opens for the same Dog once this page has closed.
            await _modalService.Pop();
            await _fetchModalPusher.Push(Dog); 
        }

        protected async Task NavigateToCurrentWeight()
        {
            await Pop();
            // The command is executed on the model of the cached weight history page, so the
            // selector modal belongs to that page and not to this one, which has already been
            // popped.
            _baseFactory.GetPageFromCache<WeightHistoryPageModel>().GetPageModel().ShowWeightSelectorModalCommand.Execute(null);
        }

        protected async Task NavigateToIdealWeight()
        {
            await Pop();
            // This works the same way as NavigateToCurrentWeight, but runs the ideal weight modal
            // command on the cached weight history page model.
            _baseFactory.GetPageFromCache<WeightHistoryPageModel>().GetPageModel().ShowSetIdealWeightModalCommand.Execute(null);
        }

        private async Task NavigateToDogProfile()
        {
            await Pop();
            // The launcher takes the Models.Dog type, so the domain Dog is mapped before the
            // profile is opened.
            Models.Dog modelDog = DomainMappingHelper.DomainDogToModelDog(_mapper, Dog);
            await _dogProfileLauncher.OpenDogProfileOf(modelDog);
        }

        private async Task Pop()
        {
            await _modalService.Pop();
        }

        private async Task GetAAlviVel()
        {
            await _openUrlService.FoodNeedAAlviVelMonitor();
        }

        public Dog Dog
        {
            get => GetField<Dog>();
            set => SetField(value);
        }

        public FoodRecipeDto FoodRecipe
        {
            get => GetField<FoodRecipeDto>();
            set => SetField(value);
        }

        public ICommand NavigateToDogProfileCommand {get;}
        public ICommand NavigateToIdealWeightCommand { get; }
        public ICommand NavigateToCurrentWeightCommand { get; }
        public ICommand CancelCommand { get; }
        public ICommand FetchDataNowCommand { get; }
        public ICommand GetAlviVelTodayCommand { get; }
    }
}
