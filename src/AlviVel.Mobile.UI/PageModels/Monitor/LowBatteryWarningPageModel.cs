/*
 * Backs a modal warning about a dog's low battery. Init stores the dog name for display,
 * DismissCommand pops the modal with animation, and TriggerShopOpenCommand asks the URL service to
 * open its new-battery destination.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor
{
    public class LowBatteryWarningPageModel : AlviVelPageModel, INonDisruptableModal, IChainableWithSameType
    {
        private IModalService _modalService;
        private IOpenUrlService _openUrlService;

        public LowBatteryWarningPageModel(
            IModalService modalService,
            IOpenUrlService openUrlService)
        {
            _modalService = modalService;
            _openUrlService = openUrlService;
            
            // Both commands wrap async methods and ignore the command parameter.
            DismissCommand = new BaseCommand(t => Cancel());
            TriggerShopOpenCommand = new BaseCommand(t => TriggerShopOpen());
        }

        /// <summary>
        /// Call after construction, because the constructor leaves DogName unassigned.
        /// </summary>
        public void Init(string dogName)
        {
            DogName = dogName;
        }

        private async Task Cancel()
        {
            await _modalService.Pop(animated: true);
        }

        private async Task TriggerShopOpen()
        {
            await _openUrlService.NewBattery();
        }

        public string DogName
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public ICommand DismissCommand { get; }
        public ICommand TriggerShopOpenCommand { get; }
    }
}
