/*
 * Base for a chain of modal steps, each waiting on one Bluetooth-related prerequisite. Confirm can
 * run from the confirm command, from subclasses or when the app becomes active. It asks the
 * service checker for the first unmet prerequisite. With none left, the step unsubscribes, closes
 * the modal and runs the action given to Init. If the unmet one is still this step's own
 * prerequisite, the step may show an alert. Otherwise it builds the page for that prerequisite,
 * hands it the same action and pushes it. Every check goes through one static BypassLock.
 */
using AlviVel.Common.Locking;
using AlviVel.Common.Logging;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.Prerequisites;
using AlviVel.Mobile.UI.Services.ServiceChecker;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.Permissions
{
    public abstract class PermissionsBasePageModel : AlviVelPageModel
    {
        protected IServiceCheckRunner ServiceCheckRunner;
        protected IBluetoothPrerequisiteViewModelProvider BluetoothPrerequisiteViewModelProvider;
        protected ISystemServiceRequester SystemServiceRequester;

        private readonly IMainThreadInvoker _mainThreadInvoker;
        private readonly IMessenger _messenger;
        private readonly IModalService _modalService;

        /// <summary>
        /// Services come from the static provider rather than the constructor, so subclasses need
        /// no constructor of their own. The lifecycle subscription made here is dropped once the
        /// step finishes or hands off.
        /// </summary>
        protected PermissionsBasePageModel()
        {
            ServiceCheckRunner = StaticServiceProvider.GetRequiredService<IServiceCheckRunner>();
            SystemServiceRequester = StaticServiceProvider.GetRequiredService<ISystemServiceRequester>();
            BluetoothPrerequisiteViewModelProvider = StaticServiceProvider.GetRequiredService<IBluetoothPrerequisiteViewModelProvider>();

            _mainThreadInvoker = StaticServiceProvider.GetRequiredService<IMainThreadInvoker>();
            _messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
            _modalService = StaticServiceProvider.GetRequiredService<IModalService>();

            // Every new instance subscribes, and each app resume re-runs the check without the
            // failure alert.
            _messenger.Subscribe<AppLifecycleMessage>(this, async (sender, message) => await HandleApplicationLifecycleMessage(message));
            CancelCommand = new BaseCommand(t => HideModal());
            ConfirmCommand = new BaseCommand(t => Confirm());
        }

        /// <summary>
        /// Must be called before a Confirm reaches the success path, because _action is invoked
        /// there directly. NavigateToNextPage passes the same action on to the next step.
        /// </summary>
        public void Init(Func<Task> action)
        {
            _action = action;
        }

        protected abstract BluetoothPrerequisite Prerequisite { get; }
        protected abstract string AlertQuote { get; }
        /// <summary>
        /// Static, so a single lock is shared by all permission steps and all of their instances.
        /// </summary>
        private static readonly BypassLock PerformCheckLock = new BypassLock();
        private Func<Task> _action;
        public ICommand ConfirmCommand { get; }

        private async Task HandleApplicationLifecycleMessage(AppLifecycleMessage message)
        {
            if (message.Result == AppLifecycleMessage.Status.DidBecomeActive)
            {
                // No alert on resume, so returning to the app with this step's prerequisite still
                // unmet leaves the page quietly as it was.
                await Confirm(allowFailurePopup: false);
            }
        }

        protected async Task Confirm(bool allowFailurePopup = true)
        {
            await PerformCheckLock.ActIfNotBusy(async () => await ConfirmInner(allowFailurePopup));
        }

        private async Task ConfirmInner(bool allowFailurePopup)
        {
            try
            {
                // Example: on the Bluetooth-enabled step, if location permission is now the first
                // unmet prerequisite, the alert is skipped and the page the provider maps to
                // location permission is pushed.
                var maybeUnmetPrerequisite = await ServiceCheckRunner.FirstUnmetPrerequisite();
                if (!maybeUnmetPrerequisite.HasValue)
                {
                    // Unsubscribing first stops a later resume from running this step again after
                    // its work is done.
                    _messenger.Unsubscribe<AppLifecycleMessage>(this);
                    await HideModal();
                    // The action runs only after the modal has been popped.
                    await _action();
                    return;
                }

                BluetoothPrerequisite unmetPrerequisiste = maybeUnmetPrerequisite.Value;
                // When still blocked on this step's own prerequisite, the step stays on this page
                // and shows an alert only if allowed.
                if (unmetPrerequisiste == Prerequisite)
                {
                    if (allowFailurePopup)
                    {
                        await DisplayFailureAlert();
                    }
                    return;
                }

                await NavigateToNextPage(unmetPrerequisiste);
            }
            catch (Exception ex)
            {
                // Failures are only logged, with no alert, and the page stays where it is.
                L.Log(LogEntry.Error(this, LogData.Create(ex)));
            }
        }

        private async Task NavigateToNextPage(BluetoothPrerequisite prerequisite)
        {
            // This page stops reacting to resumes. The pushed page subscribes in its own
            // constructor, which is this base constructor.
            _messenger.Unsubscribe<AppLifecycleMessage>(this);

            Type typeofViewForPrerequisite = BluetoothPrerequisiteViewModelProvider.GetPageModelTypeForPrerequisite(prerequisite);

            IBasePage<IBasePageModel> xamvvmPage = this.GetPageAsNewInstance(typeofViewForPrerequisite);
            // The new page's binding context is cast to PermissionsBasePageModel and given
            // _action, so the final action travels along the chain.
            Page page = (Page)xamvvmPage;
            ((PermissionsBasePageModel)page.BindingContext).Init(_action);

            // Both the push here and the pop in HideModal go through the main-thread invoker.
            await _mainThreadInvoker.InvokeOnMainThreadAsync(
                async () => await this.PushPageAsync(xamvvmPage));
        }

        private async Task HideModal()
        {
            await _mainThreadInvoker.InvokeOnMainThreadAsync(
                async () => await _modalService.Pop(animated: true));
        }

        protected async Task DisplayFailureAlert()
        {
            // AlertQuote is substituted into the formatted prerequisite message resource.
            await Application.Current.MainPage.DisplayAlert(
                PermissionsResources.PrerequisiteAlertTitle,
                string.Format(PermissionsResources.PrerequisiteAlertMessage, AlertQuote),
                CommonResources.DialogOk);
        }
    }
}
