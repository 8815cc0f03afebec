/*
 * Runs the onboarding step where a new user enters personal details. The constructor sets the
 * onboarding flag on shared application state and builds one User whose agreement times are
 * stamped with the current UTC time. It then wires commands to the injected personal-details view
 * model, which is initialised with that same User on every appearance and on refresh. Continue
 * saves through the view model and moves on to marketing consent only when a saved user comes
 * back. An invalid-credentials message opens a password check modal on the UI thread unless
 * HasPasswordCheckPageBeenPushed reports that one is already shown.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Common.Logging;
using AlviVel.Common.Time;
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.ViewModels.UserAccount;
using AlviVel.Sdk.Configuration;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding
{
    public class AboutMePageModel : UserAccountBasePageModel
    {
        private readonly ICurrentApplication _currentApplication;

        /// <summary>
        /// Built once in the constructor and reused by OnAppearing and RefreshCommand, so its
        /// agreement timestamps reflect when this page model was created, not when the page was
        /// shown.
        /// </summary>
        private User _user;

        public AboutMePageModel(
            ITimeNow timeNow,
            IMessenger messenger,
            IPageFinder pageFinder,
            IApplicationState state,
            IBreedFacade breedFacade,
            IAlviVelDatabase database,
            IModalService modalService,
            IAlviVelApiService alvivelApiService,
            ICurrentApplication currentApplication,
            IPersonalDetailsViewModel personalDetailsViewModel,
            INavigationAnimationService navigationService,
            IPushRegistrationUpdaterService pushRegistrationUpdaterService,
            ISignInNavigator signInNavigator)
            : base(messenger, pageFinder, state, breedFacade, database, modalService, alvivelApiService,
                navigationService, pushRegistrationUpdaterService, signInNavigator)
        {
            _currentApplication = currentApplication;
            PersonalDetailsViewModel = personalDetailsViewModel;

            // Set while the page model is built, so the flag is already on before the page first
            // appears.
            _state.IsOnboarding = true;

            _user = SetAgreementTimesToNow(timeNow);

            ContinueCommand = new BaseCommand(async t => { await Continue(); });

            ReturnToStartPageCommand = new BaseCommand(async t => { await ReturnToStartPage(); });

            // Refresh passes the same _user instance as OnAppearing, so it starts again from the
            // agreement-stamped user built in the constructor.
            RefreshCommand = new BaseCommand(async t => { await PersonalDetailsViewModel.Init(_user); });

            // Exposes the view model's own command instance, so binding to either one triggers the
            // same action.
            OpenExplanatoryModalCommand = PersonalDetailsViewModel.OpenExplanatoryModalCommand;

            // This subscription stays active until Dispose removes it.
            _messenger.Subscribe<InvalidCredentialsMessage>(this, HandleInvalidCredentialsMessage);
        }

        /// <summary>
        /// The clock is read once and that single value goes into both fields, so the two agreement
        /// times are always equal.
        /// </summary>
        private static User SetAgreementTimesToNow(ITimeNow timeNow)
        {
            UtcTime nowTimeStamp = timeNow.UtcNow;

            User user = new User()
            {
                TermsOfUseAgreedToAt = nowTimeStamp,
                PrivacyPolicyUnderstoodAt = nowTimeStamp,
            };

            return user;
        }

        /// <summary>
        /// Being async void, exceptions from Init are not seen by the caller; ShowKeyboard is set
        /// before the await, so the keyboard is requested without waiting for initialisation.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            ShowKeyboard = true;
            await PersonalDetailsViewModel.Init(_user);
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            ShowKeyboard = false;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Unsubscribe from messages
            _messenger?.Unsubscribe<InvalidCredentialsMessage>(this);
        }

        public IPersonalDetailsViewModel PersonalDetailsViewModel { get; }

        private async Task Continue()
        {
            // The next page is only pushed when the save succeeds.
            var savedUser = await PersonalDetailsViewModel.SaveUser();
            // A failed save leaves the user on this page.
            if (savedUser.HasNoValue)
            {
                return;
            }

            await this.PushPageFromCacheAsync<MarketingConsentPageModel>();
        }

        private async Task ReturnToStartPage()
        {
            AlviVelBasePage<StartScreenPageModel> startPage =
                _pageFinder.GetPageFromCacheAsAlviVelBasePage<StartScreenPageModel>();
            // Inserting the start page beneath the current bottom page and then popping the top
            // page with animation means that a stack holding only this page, [AboutMe], becomes
            // [Start, AboutMe] and then [Start].
            Page currentPage = _currentApplication.Navigation.NavigationStack[0];
            _currentApplication.Navigation.InsertPageBefore(startPage, currentPage);

            // State and the view model are reset before the pop begins.
            _state.Clear();
            PersonalDetailsViewModel.Reset();

            await _navigationService.Pop(true);
        }

        private void HandleInvalidCredentialsMessage(object sender, InvalidCredentialsMessage message)
        {
            // This check keeps repeated invalid-credential messages from stacking a second
            // password check modal.
            if (!HasPasswordCheckPageBeenPushed())
            {
                // The modal push runs on the UI thread, whichever thread delivered the message.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        await _modalService.Push<PasswordCheckNavigationPageModel>();
                    }
                    catch (Exception e)
                    {
                        // The failure is logged here, because an exception from this async lambda
                        // would not reach the handler's caller.
                        L.Log(LogLevel.Error, this, LogData.Create(e, "Failed to show password check"));
                    }
                });
            }
        }

        public ICommand ContinueCommand { get; }

        public ICommand ReturnToStartPageCommand { get; }

        public ICommand OpenExplanatoryModalCommand { get; }
    }
}
