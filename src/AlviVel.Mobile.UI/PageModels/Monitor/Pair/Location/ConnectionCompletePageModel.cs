/*
 * Holds no dog or pairing state; its one command awaits a single pop on the injected modal
 * service.
 */
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    /// <summary>
    /// Final success screen. Finish closes the modal and does nothing else.
    /// </summary>
    public class ConnectionCompletePageModel : AlviVelPageModel
    {
        private readonly IModalService _modalService;

        public ConnectionCompletePageModel(IModalService modalService)
        {
            _modalService = modalService;
            FinishCommand = new BaseCommand(Finish);
        }

        /// <summary>
        /// The command argument is ignored; it only lets Finish be passed to BaseCommand directly.
        /// </summary>
        async Task Finish(object arg)
        {
            await _modalService.Pop();
        }

        /// <summary>
        /// Set once in the constructor, so it never raises a change notification.
        /// </summary>
        public ICommand FinishCommand { get; }
    }
}
