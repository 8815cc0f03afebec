/*
 * Turns the weight-history page model's flags into one of four named visual states and applies
 * that state to five child views through VisualStateManager. The state is worked out in the
 * constructor and again each time the page appears; if there is no page model yet, nothing is
 * applied. The last applied state is cached so that repeating the same state skips the GoToState
 * calls. On appearing, the page also clears the weight-detail visibility flag in the shared
 * application state.
 */
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight
{
    public partial class HistoryPage : AlviVel.Mobile.UI.Pages.AlviVelBasePage<WeightHistoryPageModel>
    {
        private HistoryPage.DogWeightHistoryPageVisualStates _currentDogWeightHistoryPageVisualState;

        private bool _visualStateApplied;

        private readonly IApplicationState _applicationState;

        /// <summary>
        /// Null when BindingContext is unset or is not a WeightHistoryPageModel, which
        /// DetermineListVisualState checks before reading any flags.
        /// </summary>
        private WeightHistoryPageModel _viewModel => base.BindingContext as WeightHistoryPageModel;

        public HistoryPage(IApplicationState applicationState)
        {
            InitializeComponent();

            // Only on Android are the behaviors attached to these two box views removed; other
            // platforms keep them.
            if (Device.RuntimePlatform == "Android")
            {
                CenterLineBoxView.Behaviors.Clear();
                SwimlaneBoxView.Behaviors.Clear();
            }

            DetermineListVisualState();

            _applicationState = applicationState;
        }

        public void DetermineListVisualState()
        {
            if (_viewModel is null)
            {
                return;
            }

            // A missing dog outranks everything, so no dog plus a failed request gives
            // NoDogSelected; a failed request gives Error; only a successful one is split by
            // IsIdealWeightSet.
            var visualState =
                !_viewModel.HasDogSelected ?
                    DogWeightHistoryPageVisualStates.NoDogSelected :
                    _viewModel.WeightHistoryRequestSuccessful
                        ? (_viewModel.IsIdealWeightSet ? DogWeightHistoryPageVisualStates.IdealWeightSet : DogWeightHistoryPageVisualStates.IdealWeightNotSet)
                        : DogWeightHistoryPageVisualStates.Error;

            SetDogWeightHistoryPageVisualState(visualState);
        }

        private void SetDogWeightHistoryPageVisualState(HistoryPage.DogWeightHistoryPageVisualStates state)
        {
            // The flag is needed because the field starts at the default value IdealWeightSet,
            // which would otherwise make a first IdealWeightSet request look already applied.
            if (_visualStateApplied && state == _currentDogWeightHistoryPageVisualState)
            {
                return;
            }

            _currentDogWeightHistoryPageVisualState = state;
            _visualStateApplied = true;
            // The enum member's name is the state name passed to every view, so the named states
            // on these views must match the member names exactly.
            var stateString = state.ToString();

            VisualStateManager.GoToState(CenterLineBoxView, stateString);
            VisualStateManager.GoToState(SwimlaneBoxView, stateString);
            VisualStateManager.GoToState(WeeksToGoView, stateString);
            VisualStateManager.GoToState(IdealWeightView, stateString);
            VisualStateManager.GoToState(CurrentWeightView, stateString);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Re-evaluated on every appearance so the views follow the page model's current flags
            // rather than only those read at construction.
            DetermineListVisualState();

            _applicationState.WeightDetailViewIsVisible = false;
        }

        private enum DogWeightHistoryPageVisualStates
        {
            IdealWeightSet,
            IdealWeightNotSet,
            Error,
            NoDogSelected
        }
    }
}
