/*
 * Makes the back button on permission pages start closing every modal before the usual back
 * handling runs.
 */
using System;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Permissions
{
    public class PermissionGroupedPage<T> : GroupedPage<T> where T: AlviVelPageModel, IBasePageModel
    {
        protected override bool OnBackButtonPressed()
        {
            // The async void call returns at its first await, so the base handling runs without
            // waiting for the modals to close.
            PopAllModalsFromCurrentNavigation();

            return base.OnBackButtonPressed();
        }

        private async void PopAllModalsFromCurrentNavigation()
        {
            var modalService = StaticServiceProvider.GetRequiredService<IModalService>();

            await modalService.PopAll(true);
        }
    }
}
