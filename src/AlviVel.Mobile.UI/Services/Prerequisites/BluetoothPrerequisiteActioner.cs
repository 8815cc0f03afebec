/*
 * Runs an action only when all Bluetooth prerequisites are met. It asks the check runner for the
 * first unmet prerequisite and, if there is one, shows that prerequisite's page modally with the
 * action handed to its page model. Otherwise it awaits the action at once.
 */
using System;
using AlviVel.Mobile.UI.PageModels.Permissions;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Prerequisites
{
    public class BluetoothPrerequisiteActioner : IBluetoothPrerequisiteActioner
    {
        private readonly IServiceCheckRunner _serviceCheckRunner;
        private readonly IBluetoothPrerequisiteViewModelProvider _viewModelProvider;

        private readonly IModalService _modalService;

        public BluetoothPrerequisiteActioner(IServiceCheckRunner serviceCheckRunner,
                                             IBluetoothPrerequisiteViewModelProvider viewModelProvider,
                                             IModalService modalService)
        {
            _serviceCheckRunner = serviceCheckRunner;
            _viewModelProvider = viewModelProvider;
            _modalService = modalService;
        }

        public async System.Threading.Tasks.Task PerformAction(Func<System.Threading.Tasks.Task> action)
        {
            var unmetPrerequisite = await _serviceCheckRunner.FirstUnmetPrerequisite();
            
            if (unmetPrerequisite.HasValue)
            {
                // The provider gives the page model type for the unmet prerequisite, and that type
                // is used to find the cached page.
                var viewModelType =
                    _viewModelProvider.GetPageModelTypeForPrerequisite(unmetPrerequisite.Value);

                var pm = new BasePageModel();
                // The page's BindingContext is then cast to PermissionsBasePageModel, so the
                // mapped page must be bound to one or the cast throws InvalidCastException.
                var page = (Page) pm.GetPageFromCache(viewModelType);

                ((PermissionsBasePageModel) page.BindingContext).Init(action);

                var navigationPage = new NavigationPage(page);
                await _modalService.Push(navigationPage, true);
            }
            else
            {
                // This branch is reached only when every check passed, and the returned task is
                // awaited so the action's exceptions reach the caller.
                await action.Invoke();
            }
        }
    }
}
