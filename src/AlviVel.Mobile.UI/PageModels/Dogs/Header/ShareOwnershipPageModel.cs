/*
 * Shares ownership of a dog with another user identified by email. Init stores the dog, whether
 * the page is a modal, and an optional parent profile page model. It also sets ComponentState to
 * Complete or Offline from connectivity, and the cancel button and keyboard follow that state.
 * ShareDog checks connectivity, validates the trimmed email, rejects the user's own email, calls
 * the API, broadcasts the updated dog and closes. An API not-found code shows an alert, and any
 * other failure opens the error modal. Retry checks connectivity again after a short loading
 * state.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Validation;
using AlviVel.Maybe;
using AlviVel.Mobile.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Mobile.Utilities.Exceptions;
using AlviVel.Xamvvm.Core;
using UserValidator = AlviVel.Mobile.UI.Services.Validators.UserValidator;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Header
{
    using AlviVelException = AlviVel.Mobile.Utilities.Exceptions.AlviVelException;

    public class ShareOwnershipPageModel : AlviVelPageModel
    {
        private Dog _dog;
        private readonly IMessenger _messenger;
        private readonly IAlviVelApiService _api;
        private readonly IApplicationState _state;
        private readonly IModalService _modalService;
        private readonly IConnectivity _connectivity;
        /// <summary>
        /// When the page is not modal, this parent is used to pop the page.
        /// </summary>
        private Maybe.Maybe<DogProfilePageModel> _maybeParent;
        private bool _isModal;

        public ShareOwnershipPageModel(
            IAlviVelApiService api, 
            IApplicationState state,
            IMessenger messenger, 
            IModalService modalService,
            IConnectivity connectivity)
        {
            _state = state;
            _messenger = messenger;
            _api = api;
            _modalService = modalService;
            _connectivity = connectivity;

            CancelCommand = new BaseCommand(t => Close());
            RetryCommand = new BaseCommand(ExecuteRetryCommand);
            ShareDogCommand = new BaseCommand(t => ShareDog());
            ViewPrivacyPolicyCommand = new BaseCommand(f => _openUrlService.NewAccountPrivacyPolicy());
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            // The keyboard is raised on appearing only when the page is in the Complete state, not
            // when it is Offline.
            ShowKeyboard = (ComponentState == ComponentState.Complete);
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            ShowKeyboard = false;
        }

        public void Init(Dog dog, bool isModal, Maybe.Maybe<DogProfilePageModel> parent)
        {
            _dog = dog;
            _maybeParent = parent;
            _isModal = isModal;

            ComponentState = _connectivity.IsConnected ? ComponentState.Complete : ComponentState.Offline;
            IsCancelButtonVisible = (ComponentState == ComponentState.Complete);
        }

        public async Task ShareDog()
        {
            // Failures are recorded here and reported after the try/catch, so the dialogs are
            // awaited outside the catch blocks.
            object shareDogFailure = default;
            Exception unexpected = null;

            try
            {
                if (!_connectivity.IsConnected)
                {
                    ComponentState = ComponentState.Offline;
                    IsCancelButtonVisible = false;
                    return;
                }

                var validator = new UserValidator();
                var validationResult = validator.ValidateEmail(Email?.Trim());

                if(!validationResult.IsValid)
                {
                    await Dialogs.DisplayAlert(DogsResources.IdealWeightChangeOopsProgressTitle, ValidatorResources.UserEmailInvalidError, CommonResources.DialogOk);
                    return;
                }

                if (Email?.ToLower().Trim() == _state.Email.ToLower().Trim())
                {
                    await Dialogs.DisplayAlert(DogsResources.DogProfileShareOwnershipPageWithSelfTitle, DogsResources.DogProfileShareOwnershipPageWithSelfContent, CommonResources.DialogOk);
                    return;
                }

                // The trimmed Email is sent to the API, as validation used the trimmed value.
                _dog = await _api.ShareDogOwnership(_state.UserId, _dog.Id, Email?.Trim());
                // The dog returned by the API replaces _dog before it is broadcast, so listeners
                // receive the updated ownership.
                _messenger.Send(new DogProfileMessage(_dog, DogProfileMessage.Status.ShareDog, false));

                // Exceptions from closing are ignored so that a failed pop after a successful
                // share is not reported as a sharing failure.
                try
                {
                    await Close();
                }
                catch
                {
                }
            }
            catch (AlviVelApiServiceException apiException)
            {
                shareDogFailure = apiException;
            }
            catch (Exception e)
            {
                L.Log(LogEntry.Error(this, LogData.Create(e)));
                unexpected = e;
            }

            // For example, the NotFound_APIFindDogBasedOnEmailFailure code shows the unknown-owner
            // alert, while any other API code falls through to the error modal tagged
            // InvalidRequest_ShareDogFailed.
            if (shareDogFailure is AlviVelApiServiceException pex)
            {
                if (pex.Code == AlviVelException.ExternalCode.NotFound_APIFindDogBasedOnEmailFailure)
                {
                    await Dialogs.DisplayAlert(DogsResources.DogProfileShareOwnershipPageUnknownOwnerTitle, DogsResources.DogProfileShareOwnershipPageUnknownOwnerContent, CommonResources.DialogOk);
                }
                else
                {
                    unexpected = pex;
                }
            }

            if (unexpected != null) await _modalService.PushErrorModal(unexpected, AlviVelException.ExternalCode.InvalidRequest_ShareDogFailed);
        }

        /// <summary>
        /// The page shows Loading for 500 ms and then checks connectivity again. Only the Complete
        /// result turns the cancel button and keyboard on. An Offline result leaves them as they
        /// were.
        /// </summary>
        private async Task ExecuteRetryCommand(object arg)
        {
            ComponentState = ComponentState.Loading;
            await Task.Delay(500);
            ComponentState = _connectivity.IsConnected ? ComponentState.Complete : ComponentState.Offline;

            if (ComponentState == ComponentState.Complete)
            {
                IsCancelButtonVisible = true;
                ShowKeyboard = true;
            }
        }

        /// <summary>
        /// The page is popped through the modal service or the parent, whichever applies. Email is
        /// then cleared so the next share starts empty.
        /// </summary>
        public async Task Close()
        {
            if (_isModal)
            {
                await _modalService.Pop();
            }
            else
            {
                await _maybeParent.Do(model => model.PopPageAsync());
            }

            Email = string.Empty;
        }

        public ComponentState ComponentState
        {
            get => GetField<ComponentState>();
            set => SetField(value);
        }

        public string Email
        {
            get => GetField<string>();
            set => SetField(value);
        }

        public bool IsCancelButtonVisible
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool ShowKeyboard
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public ICommand ShareDogCommand { get; }
        public ICommand RetryCommand { get; }
        public ICommand ViewPrivacyPolicyCommand { get; }
    }
}
