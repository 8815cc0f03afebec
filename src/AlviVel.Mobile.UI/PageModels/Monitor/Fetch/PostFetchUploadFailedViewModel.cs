/*
 * A post-fetch screen for a failed upload that never closes on its own. Its delay is Nothing, so
 * the base auto-close routine does nothing, and the screen closes only through its commands.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.OpenUrl;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Fetch
{
    public class PostFetchUploadFailedViewModel : PostFetchViewModel
    {
        public PostFetchUploadFailedViewModel(IModalService modalService,
                                              IOpenUrlService openUrlService,
                                              ILogger logger
                                              ) : base(modalService, openUrlService, logger)
        {
            // CloseCommand pops the modal, which does the same as the base class's CancelCommand.
            CloseCommand = new BaseCommand(ExecuteCloseCommand);
        }

        public ICommand CloseCommand { get; private set; }

        protected override Maybe<int> MillisecondsToWaitBeforeSelfClosing => Maybe<int>.Nothing;

        async Task ExecuteCloseCommand(object p)
        {
            await _modalService.Pop();
        }
    }
}
