/*
 * Page model for restoring a subscription, driven by a flow state and a bottom button that gets
 * swapped. It starts in Landing with a restore button. Restoring disables the button, asks the
 * purchaser to restore, and then moves to Success or Failed. It then replaces the button with an
 * OK button bound to the matching command. The success OK clears all modals and opens subscription
 * management, while the failure OK and cancel each pop one modal.
 */
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models.Purchasing;
using AlviVel.Mobile.Purchasing.InAppPurchase;
using AlviVel.Mobile.UI.ViewModels.Subscription.Restore;
using AlviVel.Xamvvm.Core;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.UI.Services.Pages;

namespace AlviVel.Mobile.UI.PageModels.Subscription
{
    public class RestoreSubscriptionPageModel : AlviVelPageModel
    {
        private readonly ISubscriptionPurchaser _subscriptionPurchaser;
        private readonly ILogger _logger;
        private readonly IModalService _modalService;

        public RestoreSubscriptionPageModel(ISubscriptionPurchaser subscriptionPurchaser, ILogger logger, IModalService modalService)
        {
            _subscriptionPurchaser = subscriptionPurchaser;
            _logger = logger;
            _modalService = modalService;

            FlowState = RestorePageState.Landing;

            RestoreSubscriptionCommand = new BaseCommand(ExecuteRestoreSubscriptionCommand);
            CancelCommand = new BaseCommand(ExecuteCancelCommand);
            SuccessOKCommand = new BaseCommand(ExecuteSuccessOKCommand);
            FailureOKCommand = new BaseCommand(ExecuteFailureOKCommand);

            // The restore command is private, and the view reaches it only through this button.
            BottomButton = RestoreButtonViewModel.AsRestoreButton(RestoreSubscriptionCommand);
        }

        private async Task ExecuteFailureOKCommand(object arg)
        {
            await _modalService.Pop(animated: true);
        }

        private async Task ExecuteSuccessOKCommand(object arg)
        {
            // PopAll runs before Push, so the management page opens on a cleared modal stack
            // rather than on top of this page.
            await _modalService.PopAll(animated: true);
            await _modalService.Push<ManageSubscriptionPageModel>(async m => await m.Init());
        }

        private async Task ExecuteCancelCommand(object arg)
        {
            await _modalService.Pop(animated: true);
        }

        private async Task ExecuteRestoreSubscriptionCommand(object arg)
        {
            try
            {
                // IsBusy and the button's disabled flag are set together, and the finally clears
                // both.
                BottomButton.IsDisabled = IsBusy = true;
                Maybe<Purchase> maybeRestoredPurchase = await _subscriptionPurchaser.RestorePurchase();
                // The restore counts as a success only when the Maybe holds a purchase; an empty
                // Maybe leads to Failed.
                bool purchaseRestoredSuccessfully = maybeRestoredPurchase.IsSomething();

                FlowState = purchaseRestoredSuccessfully ? RestorePageState.Success : RestorePageState.Failed;
                BottomButton = purchaseRestoredSuccessfully ? RestoreButtonViewModel.AsOkButton(SuccessOKCommand) : RestoreButtonViewModel.AsOkButton(FailureOKCommand);
            }
            catch (Exception ex)
            {
                // If the purchaser throws, FlowState and the button stay unchanged, so the finally
                // re-enables the original restore button for another attempt.
                _logger.Log(LogEntry.Error(this, LogData.Create(ex)));
            }
            finally
            {
                // After a normal restore, this re-enables the new OK button, because the
                // assignment above has already replaced the original button.
                BottomButton.IsDisabled = IsBusy = false;
            }
        }

        private ICommand RestoreSubscriptionCommand { get; }

        private ICommand SuccessOKCommand { get; }
        private ICommand FailureOKCommand { get; }

        public RestorePageState FlowState
        {
            get => GetField<RestorePageState>();
            set => SetField(value);
        }

        public RestoreButtonViewModel BottomButton
        {
            get => GetField<RestoreButtonViewModel>();
            set => SetField(value);
        }
    }
}
