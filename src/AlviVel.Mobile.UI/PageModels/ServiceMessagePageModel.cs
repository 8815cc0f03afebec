/*
 * Backs a modal that shows a service message: Init stores the text in a bindable property, and the
 * OK command closes the modal through the modal service.
 */
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels
{
    public class ServiceMessagePageModel : AlviVelPageModel, INonDisruptableModal
    {
        public ServiceMessagePageModel(IModalService modalService)
        {
            OkCommand = new BaseCommand(_ =>
                modalService.Pop(true));
        }

        public void Init(string serviceMessage)
        {
            ServiceMessage = serviceMessage;
        }

        public string ServiceMessage { get => GetField<string>(); set => SetField<string>(value); }

        public ICommand OkCommand { get; }
    }
}
