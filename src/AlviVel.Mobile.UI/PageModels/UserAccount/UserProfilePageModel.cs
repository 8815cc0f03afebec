/*
 * Modal profile page that lists user panels, sends the account closure email request and opens the
 * legal terms. On each appearance it fetches the user from the remote API and initialises every
 * panel concurrently with that user and itself as parent, then calls each panel's OnAppearing.
 * Close pops the modal and, if a child page set UserEdited, pushes the post-edit warning and
 * clears the flag. The closure flow asks for confirmation, calls the account API, then updates the
 * button text and the sending and sent flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.Connections.API.UserAccount;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Insurance;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Mobile.UI.ViewModels.UserAccount.Panels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.UserAccount
{
    public class UserProfilePageModel : AlviVelPageModel
    {
        private readonly IAlviVelApiService _service;
        private readonly IModalService _modalService;
        private readonly IAlertDialogs _alertDialogs;
        private readonly IApplicationState _applicationState;
        private readonly IUserAccountClientApi _userAccountClientApi;
        private readonly IPostEditDetailsWarningService _postEditDetailsWarningService;

        public UserProfilePageModel(
            IAlviVelApiService service,
            IModalService modalService,
            IAlertDialogs alertDialogs,
            IApplicationState applicationState,
            IUserAccountClientApi userAccountClientApi,
            IPostEditDetailsWarningService postEditDetailsWarningService,
            IUserProfilePanelViewModelCollection userProfilePanelViewModelCollection)
        {
            _service = service;
            _modalService = modalService;
            _alertDialogs = alertDialogs;
            _applicationState = applicationState;
            _userAccountClientApi = userAccountClientApi;
            _postEditDetailsWarningService = postEditDetailsWarningService;

            PanelCollection = userProfilePanelViewModelCollection;

            CancelCommand = new BaseCommand(t => Close());
            SendAccountClosureEmailCommand = new BaseCommand(ExecuteSendAccountClosureEmailCommand);
            ViewAllTermsCommand = new BaseCommand(f => _openUrlService.NewAccountLegal());

            // The email is read from state once, at construction, and is not refreshed on later
            // appearances.
            UserEmail = _applicationState.Email;
            SendEmailButtonText = UserProfileResources.UserProfileRequestDeletionButton;
            EmailSent = false;
        }

        /// <summary>
        /// The modal is popped first, so the warning appears over the page beneath. UserEdited is
        /// cleared afterwards, so the warning is shown once for each edit.
        /// </summary>
        private async Task Close()
        {
            await _modalService.Pop(true);

            if (UserEdited)
            {
                await _postEditDetailsWarningService.PushPostEditUserWarningModal();
                UserEdited = false;
            }
        }

        /// <summary>
        /// Panels get OnAppearing only after RefreshPanels completes; if the remote user came back
        /// null, they still get it, without being initialised again.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            await RefreshPanels();
            foreach (IUserPanelViewModel panel in PanelCollection)
            {
                panel.OnAppearing();
            }
        }

        private async Task RefreshPanels()
        {
            User user = await _service.GetUserRemote(_applicationState.UserId);

            if (user != null)
            {
                // All panels are initialised concurrently; if any fails, WhenAll rethrows once all
                // have finished, and the OnAppearing loop is not reached.
                await Task.WhenAll(PanelCollection.Select(panel => panel.Initialise(user, this)));
            }
        }

        private async Task ExecuteSendAccountClosureEmailCommand(object arg)
        {
            // Set before the confirmation dialog, so the button reads as busy while the user
            // decides; each ending shown below clears it.
            SendingEmail = true;
            bool sendEmail = await _alertDialogs.DisplayAlert(
                UserProfileResources.UserProfileDeleteAlertDialogTitle,
                UserProfileResources.UserProfileDeleteAlertDialogMessage,
                CommonResources.DialogYes,
                CommonResources.DialogCancel);

            if (!sendEmail)
            {
                SendingEmail = false;
                return;
            }

            Result<bool> result = await _userAccountClientApi.SendAccountClosureEmail();

            // Only success sets EmailSent and changes the button text; on failure both stay
            // unchanged, so the request can be made again.
            if (result.Succeeded)
            {
                SendEmailButtonText = UserProfileResources.UserProfileEmailSentButton;
                SendingEmail = false;
                EmailSent = true;
            }
            else
            {
                await _alertDialogs.DisplayAlert(
                    UserProfileResources.UserProfileEmailFailedDialogTitle,
                    UserProfileResources.UserProfileEmailFailedDialogMessage,
                    CommonResources.DialogOk);
                SendingEmail = false;
            }
        }

        /// <summary>
        /// Set by UserDetailsPageModel after a successful save, and read and cleared in Close.
        /// </summary>
        public bool UserEdited { get; set; }

        public bool PostEditWarningModalPushed { get; set; }

        public bool EmailSent
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool SendingEmail
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public string UserEmail
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public string SendEmailButtonText
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public IEnumerable<IUserPanelViewModel> PanelCollection
        {
            get => GetField<IEnumerable<IUserPanelViewModel>>();
            set => SetField(value);
        }

        public ICommand ViewAllTermsCommand { get; }
        public ICommand SendAccountClosureEmailCommand { get; }
    }
}
