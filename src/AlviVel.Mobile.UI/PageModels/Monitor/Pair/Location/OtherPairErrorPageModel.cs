using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Domain;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Services.Location.PairLauncher;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location
{
    /// <summary>
    /// Shown when attaching a tracker failed for a reason with no page of its own. OK starts the
    /// code entry again for the same dog and mode; the owner can also contact support.
    /// </summary>
    public class OtherPairErrorPageModel : LocationPairingCancellablePageModel
    {
        private readonly ILocationPairingLauncher _locationPairingLauncher;
        private Dog _dog;
        private bool _isReplace;

        public OtherPairErrorPageModel(IModalService modalService, IOpenUrlService openUrlService, ILocationPairingLauncher locationPairingLauncher)
            : base(modalService)
        {
            _locationPairingLauncher = locationPairingLauncher;

            OkCommand = new BaseCommand(async _ => await TryAgain());
            ContactUsCommand = new BaseCommand(async _ => await openUrlService.GpsAttachFlowContactUs());
        }

        /// <summary>
        /// The error message is shown as given; an error code, when there is one, follows it.
        /// </summary>
        public void Init(Dog dog, Maybe<string> maybeErrorCode, bool isReplace, string errorMessage)
        {
            _dog = dog;
            _isReplace = isReplace;
            ErrorMessage = maybeErrorCode.HasValue ? $"{errorMessage} ({maybeErrorCode.Value})" : errorMessage;
        }

        public string ErrorMessage { get => GetField<string>(); set => SetField(value); }

        public ICommand OkCommand { get; }

        public ICommand ContactUsCommand { get; }

        private async Task TryAgain()
        {
            await _locationPairingLauncher.Launch(this, _dog, _isReplace, false);
        }
    }
}
