using System;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    /// <summary>
    /// Shown when a tracker change failed unexpectedly. OK runs the caller's retry; Cancel closes the
    /// flow. Init must be called before OK is used.
    /// </summary>
    public class UnexpectedErrorPageModel : LocationPairingCancellablePageModel
    {
        private Action _retry;

        public UnexpectedErrorPageModel(IModalService modalService, IOpenUrlService openUrlService) : base(modalService)
        {
            OkCommand = new BaseCommand(_ => _retry?.Invoke());
            ContactUsCommand = new BaseCommand(async _ => await openUrlService.GpsAttachFlowContactUs());
        }

        /// <summary>
        /// dogId is the dog whose tracker change failed; the retry already knows it.
        /// </summary>
        public void Init(Action retry, Guid dogId)
        {
            _retry = retry;
        }

        public ICommand OkCommand { get; }

        public ICommand ContactUsCommand { get; }
    }
}
