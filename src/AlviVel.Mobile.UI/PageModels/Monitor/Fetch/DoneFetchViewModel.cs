/*
 * Sets up the post-fetch screen shown once a fetch has finished. The constructor fills in its
 * title, close-button text and an animation that starts paused, and a 2000 ms self-close delay is
 * given to the base class.
 */
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Fetch
{
    public class DoneFetchViewModel : PostFetchViewModel
    {
        protected override Maybe<int> MillisecondsToWaitBeforeSelfClosing => MaybeConversions.ToMaybe(2000);

        public DoneFetchViewModel(IModalService modalService, IOpenUrlService openUrlService, ILogger logger)
            : base(modalService, openUrlService, logger)
        {
            TitleResource = CommonResources.NavigationDone;
            AnimationSource = "lottie_device_transferring_data.json";
            AnimationPlayState = false;
            BottomButtonText = CommonResources.NavigationClose;
        }

        /// <summary>
        /// Awaits the base class's auto-close procedure.
        /// </summary>
        public async Task BeginClose()
        {
            await StartAutoCloseProcedure();
        }
    }
}
