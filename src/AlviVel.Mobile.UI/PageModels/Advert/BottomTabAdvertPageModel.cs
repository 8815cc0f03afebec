/*
 * Page model whose cancel command pops the current modal and then records in application state
 * that the tab advert was dismissed.
 */
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Advert
{
    public class BottomTabAdvertPageModel : AlviVelPageModel
    {
        public BottomTabAdvertPageModel(IModalService modalService, IApplicationState applicationState)
        {
            CancelCommand = BaseCommand.FromTask(
                async _ =>
                {
                    await modalService.Pop(true);
                    // This runs only after the pop's task completes; if Pop throws, the flag is
                    // not set.
                    applicationState.HasDismissedTabAdvert = true;
                });
        }
    }
}
