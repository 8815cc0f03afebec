/*
 * Fetches the current service message from the API. When one is returned, the checker pushes a
 * modal ServiceMessagePageModel and initialises it with that message before it is shown. The modal
 * service owns the navigation; the checker only wires the message into the page model.
 */
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API.ServiceMessage;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using System.Threading.Tasks;

namespace AlviVel.Mobile.UI.Services.ServiceStatus
{
    public class ServiceMessageChecker : IServiceMessageChecker
    {
        private readonly IModalService _modalService;
        private readonly IServiceMessageApi _serviceMessageApi;

        public ServiceMessageChecker(
            IModalService modalService,
            IServiceMessageApi serviceMessageApi)
        {
            _modalService = modalService;
            _serviceMessageApi = serviceMessageApi;
        }

        public async Task HandleServiceMessageIfPresent()
        {
            await _serviceMessageApi.GetServiceMessageContent().Do(async serviceMessage => await _modalService.Push<ServiceMessagePageModel>(serviceMessagePageModel =>
            {
                // The push callback initialises the page model with the message fetched above, so
                // the modal shows that message's content.
                serviceMessagePageModel.Init(serviceMessage);
            }, true));
        }
    }
}
