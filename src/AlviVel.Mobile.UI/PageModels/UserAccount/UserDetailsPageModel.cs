/*
 * Edits a signed-in user's personal details, opened from the user profile page. Init stores the
 * parent profile page model and the user, and initialises the personal-details view model only
 * when a connection is present; otherwise the page shows Failed. Retry can perform that
 * initialisation later, and PreviouslyInitialised keeps it to one run. Save persists through the
 * view model, marks the parent as edited and pops back to the root. Cancel pops back without
 * saving, and both pop paths first set the details panel's loading flag.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Maybe;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Mobile.UI.ViewModels.UserAccount;
using AlviVel.Mobile.UI.ViewModels.UserAccount.Panels;
using AlviVel.Sdk.Configuration;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.PageModels.UserAccount
{
    public class UserDetailsPageModel : AlviVelPageModel
    {
        private readonly IConnectivity _connectivity;

        private User _user;
        private UserProfilePageModel _parent;
        private IUserDetailsPanelViewModel _panelViewModel;

        public UserDetailsPageModel(
            IConnectivity connectivity,
            IUserDetailsPanelViewModel panelViewModel,
            IPersonalDetailsViewModel personalDetailsViewModel)
        {
            _connectivity = connectivity;
            _panelViewModel = panelViewModel;
            PersonalDetailsViewModel = personalDetailsViewModel;

            this.UseNavigationAnimation = true;
            // Starts in Loading until Init decides between Complete and Failed.
            CurrentLoadingState = LoadingState.Loading;

            CancelCommand = new BaseCommand(async t =>
            {
                await PopToRoot();
            });

            SaveCommand = new BaseCommand(async t =>
            {
                await Save();
            });

            RetryCommand = new BaseCommand(async t =>
            {
                await Retry();
            });

            OpenExplanatoryModalCommand = PersonalDetailsViewModel.OpenExplanatoryModalCommand;
        }

        public LoadingState CurrentLoadingState
        {
            get => GetField<LoadingState>();
            set => SetField(value);
        }

        public bool ShowKeyboard
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Set after the first successful initialisation, so Retry does not initialise the view
        /// model again.
        /// </summary>
        private bool PreviouslyInitialised { get; set; }

        public IPersonalDetailsViewModel PersonalDetailsViewModel { get; }
        public ICommand SaveCommand { get; }
        public ICommand RetryCommand { get; }
        public ICommand OpenExplanatoryModalCommand { get; }

        public override void OnAppearing()
        {
            base.OnAppearing();
            ShowKeyboard = true;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();
            ShowKeyboard = false;
        }

        public async Task Init(User user, UserProfilePageModel parent)
        {
            _parent = parent;

            _user = user;

            // Connectivity is checked only once, here; if it is missing, Retry repeats the check
            // and performs the initialisation.
            if (_connectivity.IsConnected)
            {
                await PersonalDetailsViewModel.Init(_user);
                // Set after Init, so it overrides whatever value Init leaves.
                PersonalDetailsViewModel.UserCanProceed = false;
                PreviouslyInitialised = true;

                CurrentLoadingState = LoadingState.Complete;
            }
            else
            {
                CurrentLoadingState = LoadingState.Failed;
            }
        }

        private async Task Save()
        {
            CurrentLoadingState = LoadingState.Loading;

            // Keeps the loading state visible for at least the configured minimum.
            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);

            Maybe<User> savedUser = await PersonalDetailsViewModel.SaveUser();

            if (savedUser.IsNothing())
            {
                // After a failed save, Retry skips initialisation because PreviouslyInitialised is
                // already true, and it only returns to Complete when connected; the user must
                // press save again.
                CurrentLoadingState = LoadingState.Failed;
                return;
            }

            if (_parent != null)
            {
                // UserProfilePageModel.Close reads this flag to push the post-edit warning. A null
                // parent is tolerated.
                _parent.UserEdited = true;
            }

            await PopToRoot();
        }

        private async Task PopToRoot()
        {
            // Set even when _parent is null, in which case nothing is popped.
            _panelViewModel.PanelLoading = true;

            if (_parent != null)
            {
                // The parent's page is used to pop its navigation stack back to the root page.
                Page parentPage = (Page) _parent.GetCurrentPage();
                await parentPage.Navigation.PopToRootAsync();
            }
        }

        private async Task Retry()
        {
            CurrentLoadingState = LoadingState.Loading;

            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);

            if (_connectivity.IsConnected)
            {
                if (!PreviouslyInitialised)
                {
                    await PersonalDetailsViewModel.Init(_user);
                    PersonalDetailsViewModel.UserCanProceed = false;
                    PreviouslyInitialised = true;
                }

                CurrentLoadingState = LoadingState.Complete;
            }
            else
            {
                CurrentLoadingState = LoadingState.Failed;
            }
        }
    }
}
