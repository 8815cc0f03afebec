/*
 * A page model that holds a list of content view models but reads everything from the first one:
 * titles, validity, button visibility and commands all pass through to it. Init sets up that
 * content model, then shows the offline state if there is no connection, or else clears busy and
 * marks the page complete. When Init is called from a retry, it also sends a reconnect message.
 * The retry commands show Loading for a minimum time, then either re-run Init or execute the
 * content's primary command. Changing IsBusy also moves ComponentState through OnIsBusyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using AlviVel.Sdk.Configuration;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library.Pages
{
    public abstract class ComponentPageModel : AlviVelPageModel
    {
        private readonly IMessenger _messenger;
        private readonly IConnectivity _connectivity;
        private readonly IComponentService _componentService;

        #region Properties

        public IList<ComponentContentBaseViewModel> ComponentContentViewModels
        {
            get => GetField<IList<ComponentContentBaseViewModel>>();
            set => SetField(value);
        }

        /// <summary>
        /// Every pass-through property below depends on this first entry. The constructor seeds the
        /// list with exactly one model, so replacing it with an empty list makes those getters
        /// throw NullReferenceException.
        /// </summary>
        public ComponentContentBaseViewModel ComponentContentViewModel => ComponentContentViewModels.FirstOrDefault();

        public string PageTitle => ComponentContentViewModel.PageTitle;

        public bool HasPageTitle => !string.IsNullOrEmpty(PageTitle);

        public string PageSubTitle => ComponentContentViewModel.PageSubTitle;

        public bool HasSubTitle => !string.IsNullOrEmpty(PageSubTitle);

        /// <summary>
        /// A busy page is never valid, so the primary button fades to Brand.DisabledOpacityState
        /// while loading.
        /// </summary>
        public bool IsValid => ComponentContentViewModel.IsValid && !IsBusy;

        public double PrimaryButtonOpacity => IsValid ? 1 : Brand.DisabledOpacityState;

        public bool IsPrimaryButtonVisible
        {
            get => ComponentContentViewModel.IsPrimaryButtonVisible;
            set => ComponentContentViewModel.IsPrimaryButtonVisible = value;
        }

        public bool IsSecondaryButtonVisible
        {
            get => ComponentContentViewModel.IsSecondaryButtonVisible;
            set => ComponentContentViewModel.IsSecondaryButtonVisible = value;
        }

        public virtual NavigationButtonType PrimaryButtonType => NavigationButtonType.Next;

        public virtual NavigationButtonType SecondaryButtonType => NavigationButtonType.Back;

        public ComponentState ComponentState        
        {
            get => GetField<ComponentState>();
            set => SetField(value);
        }

        public bool ShowKeyboard
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Indicates whether this component has restored a connection thus whether
        /// it may require further restoration upon state validation. This property should be
        /// reset at the beginning of the page initialization.
        /// </summary>
        public bool HasRestoredConnection { get; set; }

        public bool IsModal => ComponentContentViewModel.IsModal;

        public string ServerErrorMessage => ComponentContentViewModel.ServerErrorMessage;

        public ScrollOrientation ScrollOrientation => ComponentContentViewModel.ScrollOrientation;

        public virtual Task Primary() => Task.CompletedTask;

        public virtual Task Secondary() => Task.CompletedTask;

        public virtual Task Cancel() => Task.CompletedTask;

        #endregion

        #region Commands

        public ICommand OfflineViewRetryCommand { get; }

        public ICommand ServerErrorViewRetryCommand { get; }

        public ICommand PrimaryCommand => ComponentContentViewModel.PrimaryCommand;

        public ICommand SecondaryCommand => ComponentContentViewModel.SecondaryCommand;

        public ICommand CancelCommand => ComponentContentViewModel.CancelCommand;

        #endregion

        protected ComponentPageModel(ComponentContentBaseViewModel componentContentViewModel, IComponentService componentService)
        {
            _componentService = componentService;
            _messenger = StaticServiceProvider.GetRequiredService<IMessenger>();
            _connectivity = StaticServiceProvider.GetRequiredService<IConnectivity>();

            ComponentContentViewModels = new List<ComponentContentBaseViewModel>
            {
                componentContentViewModel
            };

            OfflineViewRetryCommand = new BaseCommand(ExecuteOfflineRetryCommand);
            ServerErrorViewRetryCommand = new BaseCommand(ExecuteServerRetryCommand);
        }

        protected override void OnIsBusyChanged()
        {
            base.OnIsBusyChanged();

            // IsValid depends on IsBusy, so its change is raised here. Each IsBusy change also
            // overwrites ComponentState, so callers that want a different state, such as Offline,
            // must set it after IsBusy.
            OnPropertyChanged(nameof(IsValid));
            ComponentState = IsBusy ? ComponentState.Loading : ComponentState.Complete;
        }

        public async Task Init(bool isRestoringConnection = false)
        {
            // The flag is reset first so that a normal re-initialisation does not keep a value
            // left over from an earlier retry.
            HasRestoredConnection = false;
            await ComponentContentViewModel.Init(this, _componentService);

            // The content model is initialised even when offline, so its properties are ready for
            // the offline view.
            if (!_connectivity.IsConnected)
            {
                SetUpOfflineView();
                return;
            }

            // Clearing IsBusy sets Complete through OnIsBusyChanged when that change is raised;
            // the explicit assignment sets it in any case.
            IsBusy = false;
            ComponentState = ComponentState.Complete;

            if (isRestoringConnection)
            {
                HasRestoredConnection = true;
                _messenger.Send(new ReconnectedMessage(), null);
            }
        }

        public override void Show()
        {
            ComponentContentViewModel.OnAppearing();
            // The content model's appearing logic runs before the base OnAppearing.
            base.OnAppearing();
        }

        private async Task ExecuteOfflineRetryCommand(object arg)
        {
            // Setting IsBusy already switches to Loading. The delay keeps the loading view visible
            // for at least MinimumLoadStateVisibility, and Init(true) then sends
            // ReconnectedMessage if the connection is back.
            IsBusy = true;
            ComponentState = ComponentState.Loading;
            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);
            await Init(true);
        }

        private async Task ExecuteServerRetryCommand(object arg)
        {
            IsBusy = true;
            ComponentState = ComponentState.Loading;
            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);
            // Unlike the offline retry, this re-runs the content's primary action with a null
            // parameter instead of calling Init.
            ComponentContentViewModel.PrimaryCommand.Execute(null);
        }

        public void SetUpOfflineView()
        {
            // Both buttons are hidden, and IsBusy is cleared before Offline is set, because
            // clearing it afterwards would overwrite the state with Complete.
            IsPrimaryButtonVisible = IsSecondaryButtonVisible = false;
            IsBusy = false;
            ComponentState = ComponentState.Offline;
        }

        public async Task SetUpOfflineViewWithAdditionalLoading()
        {
            // Loading is shown for the minimum visibility time before switching to Offline, so the
            // loading indicator does not just flash.
            ComponentState = ComponentState.Loading;
            await Task.Delay(TimingConfiguration.Loading.MinimumLoadStateVisibility);

            SetUpOfflineView();
        }
    }
}
