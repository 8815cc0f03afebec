/*
 * Backs the ideal-weight menu step of the body-condition flow. Continue hands control back to the
 * BodyConditionManagerPageModel passed in, which moves on to the next page. SetIdealWeight loads
 * the current dog from local storage, prepares an IdealWeightEditPageModel with it and pushes that
 * page.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Identification;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight
{
    public class IdealWeightMenuPageModel : IdealWeightBasePageModel
    {
        private readonly BodyConditionManagerPageModel _managerPageModel;
        private readonly ICurrentChanger<Common.Domain.Dog> _currentDogService;
        private readonly IDogFacade _dogFacade;

        public IdealWeightMenuPageModel(BodyConditionManagerPageModel managerPageModel) : this(
            managerPageModel,
            StaticServiceProvider.GetRequiredService<ICurrentChanger<Common.Domain.Dog>>(),
            StaticServiceProvider.GetRequiredService<IDogFacade>(),
            StaticServiceProvider.GetRequiredService<IModalService>())
        {

        }

        public IdealWeightMenuPageModel(
            BodyConditionManagerPageModel managerPageModel,
            ICurrentChanger<Common.Domain.Dog> currentDogService, 
            IDogFacade dogFacade,
            IModalService modalService) : base(modalService)
        {
            ContinueCommand = new BaseCommand(async (t) => await Continue());
            SetIdealWeightCommand = new BaseCommand(async (t) => await SetIdealWeight());

            _managerPageModel = managerPageModel;
            _currentDogService = currentDogService;
            _dogFacade = dogFacade;
        }

        public ICommand ContinueCommand { get => GetField<ICommand>(); set => SetField(value); }
        private async Task Continue()
        {
            // The manager receives this page model so it can work out which page follows it.
            await _managerPageModel.NavigateToNextPage(this);
        }

        public ICommand SetIdealWeightCommand { get => GetField<ICommand>(); set => SetField(value); }
        private async Task SetIdealWeight()
        {
            var dog = await GetCurrentDog();

            // The parameterless constructor resolves the edit model's services itself; Init must
            // run before the page is built so its fields and calculations have the dog.
            var pageModel = new IdealWeightEditPageModel();
            pageModel.Init(dog);

            var page = this.GetPageAsNewInstance(pageModel);

            await this.PushPageAsync<IdealWeightMenuPageModel, IdealWeightEditPageModel>(page);
        }

        private async Task<Dog> GetCurrentDog()
        {
            // Only the current dog's identifier comes from the changer; the full Dog model is read
            // from the local store by its Guid.
            var dog = _currentDogService.Current;
            Id<Common.Domain.Dog> id = dog.Value;
            return await _dogFacade.GetDogByIdFromLocal(id.AsGuid);
        }
    }
}
