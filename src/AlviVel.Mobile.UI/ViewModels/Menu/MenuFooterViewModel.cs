/*
 * Supplies the menu footer's data. It joins the current version and build into one label, so a
 * version "A" and build "B" give "A (B)". It also offers a tap command that modally pushes the
 * onboarding tour page.
 */
using System.Windows.Input;
using AlviVel.Mobile.Connections.Version;
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels.Menu
{
    public class MenuFooterViewModel
    {
        private readonly IVersionTracking _versionTracking;
        private readonly IModalService _modalService;

        public MenuFooterViewModel(
            IVersionTracking versionTracking,
            IModalService modalService
        )
        {
            _versionTracking = versionTracking;
            _modalService = modalService;

            TappedCommand = new BaseCommand(async (_) =>
            {
                // Uses the constructor parameter, which is the same instance stored in
                // _modalService.
                await modalService.Push<TourPageModel>(null, true);
            });
        }

        /// <summary>
        /// Rebuilt from version tracking on every read rather than cached.
        /// </summary>
        public string VersionText => _versionTracking.GetCurrentVersion() + " (" + _versionTracking.GetCurrentBuild() + ")";

        public ICommand TappedCommand { get; }
    }
}
