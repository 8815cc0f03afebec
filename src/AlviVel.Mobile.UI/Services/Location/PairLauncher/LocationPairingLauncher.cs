/*
 * Opens the page for attaching a cellular monitor to a dog. It first asks for camera permission,
 * then picks the scan-code page if permission is granted and the manual-entry page otherwise. The
 * page is created and pushed on the main thread. With pushStandAlone the page is wrapped in its
 * own NavigationPage and pushed as a modal; otherwise it is pushed onto the caller's navigation.
 * In every branch the page model's Init gets the dog and the isReplacing flag.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.UI.PageModels.Monitor.Pair.Location;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Location.PairLauncher
{
    public class LocationPairingLauncher : ILocationPairingLauncher
    {
        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly IBaseFactory _baseFactory;
        private readonly IModalService _modalService;

        public LocationPairingLauncher(IMainThreadInvoker mainThreadInvoker,
            IBaseFactory baseFactory,
            IModalService modalService)
        {
            _mainThreadInvoker = mainThreadInvoker;
            _baseFactory = baseFactory;
            _modalService = modalService;
        }

        public async Task Launch(IBasePageModel caller, Dog dog, bool isReplacing, bool pushStandAlone)
        {
            // The permission request comes before any navigation, so the page choice is made once.
            // Any status other than Granted falls through to manual entry.
            var permissions = await Permissions.RequestAsync<Permissions.Camera>();

            if (permissions == PermissionStatus.Granted)
            {
                // Page creation and pushes touch the UI, so they are run through the main-thread
                // invoker, and Launch awaits the invoker's task.
                await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                {
                    if (pushStandAlone)
                    {
                        // A new instance on every launch, so no page-model state carries over from
                        // an earlier pairing.
                        var scanAttachPage = _baseFactory.GetPageAsNewInstance<ScanCodeAttachCellularMonitorPageModel>();

                        // Init runs before the push, so the model has its dog and flag before the
                        // page is shown.
                        scanAttachPage.ExecuteOnPageModel(pm =>
                            pm.Init(dog, isReplacing));

                        // The cast needs the factory result to be a Xamarin.Forms Page. Wrapping
                        // it gives the modal its own navigation stack.
                        await _modalService.Push(new NavigationPage((Page) scanAttachPage), true);
                    }
                    else
                    {
                        // Here Init is handed to the push helper as a callback, and the base page
                        // model is cast to the concrete type.
                        await NavigationExtensions.PushPageAsync(caller,
                            _baseFactory.GetPageAsNewInstance(typeof(ScanCodeAttachCellularMonitorPageModel)),
                            basePageModel => ((ScanCodeAttachCellularMonitorPageModel) basePageModel).Init(dog, isReplacing));
                    }
                });
            }
            else
            {
                // Same two paths as the granted branch, but with the manual-entry page model.
                await _mainThreadInvoker.InvokeOnMainThreadAsync(async () =>
                {
                    if (pushStandAlone)
                    {
                        var manualAttachPage = _baseFactory.GetPageAsNewInstance<ManualEntryAttachCellularMonitorPageModel>();

                        manualAttachPage.ExecuteOnPageModel(pm =>
                            pm.Init(dog, isReplacing));

                        await _modalService.Push(new NavigationPage((Page) manualAttachPage), true);
                    }
                    else
                    {
                        await NavigationExtensions.PushPageAsync(caller,
                            _baseFactory.GetPageAsNewInstance(typeof(ManualEntryAttachCellularMonitorPageModel)),
                            basePageModel => ((ManualEntryAttachCellularMonitorPageModel) basePageModel).Init(dog, isReplacing));
                    }
                });
            }
        }
    }
}
