/*
 * Picks one named visual state for the dog weight history page from flags on its page model and
 * sends that name to several child views through VisualStateManager. The constructor and
 * OnAppearing both run the choice. SetDogWeightHistoryPageVisualState remembers the last applied
 * state so repeats are skipped. OnAppearing also sets WeightDetailViewIsVisible to false on the
 * shared application state.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Weight;
using AlviVel.Mobile.Services.State;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Weight
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class HistoryPage : AlviVelBasePage<HistoryPageModel>
	{
		DogWeightHistoryPageVisualStates _currentDogWeightHistoryPageVisualState;
		/// <summary>
		/// Needed because the enum field starts at its default, IdealWeightNotSetOnline, so without
		/// this flag the first request for that state would be skipped.
		/// </summary>
		bool _visualStateApplied;
		private readonly IApplicationState _applicationState;

		/// <summary>
		/// Member names are passed as strings to GoToState, so each must match a visual state name
		/// defined on the target views.
		/// </summary>
		enum DogWeightHistoryPageVisualStates
		{
			IdealWeightNotSetOnline,
			IdealWeightNotSetOffline,
			IdealWeightSetOnline,
			IdealWeightSetOffline,
			Error,
			NoDogSelected,
			IsOfflineNoData
		}

		/// <summary>
		/// Null when BindingContext is unset or of another type, which makes
		/// DetermineListVisualState do nothing.
		/// </summary>
		HistoryPageModel _viewModel => BindingContext as HistoryPageModel;

		public HistoryPage() : this(AlviVelIoC.Resolve<IApplicationState>())
		{
		}
		public HistoryPage(IApplicationState applicationState)
		{
			InitializeComponent();
			//Lines and Boxview Required to fully fill container with colour on Android
			if (Device.RuntimePlatform == Device.Android)
			{
				CenterLineBoxView.Behaviors.Clear();
				SwimlaneBoxView.Behaviors.Clear();
			}
			// Runs before the binding context is likely set, in which case it returns early;
			// OnAppearing repeats the check.
			DetermineListVisualState();
			_applicationState = applicationState;
		}

		public void DetermineListVisualState()
		{
			if (_viewModel == null) return;
			
			// Order sets precedence: no dog wins, then offline cases, and request success is only
			// consulted when connected.
			if (!_viewModel.HasDogSelected)
			{
				SetDogWeightHistoryPageVisualState(DogWeightHistoryPageVisualStates.NoDogSelected);
			}
			else if (!_viewModel.IsNetworkConnected && !_viewModel.HasLocalWeightData)
			{
				SetDogWeightHistoryPageVisualState(DogWeightHistoryPageVisualStates.IsOfflineNoData);
			}
			else if (!_viewModel.IsNetworkConnected && _viewModel.HasLocalWeightData)
			{
				SetDogWeightHistoryPageVisualState(_viewModel.IsIdealWeightSet
					? DogWeightHistoryPageVisualStates.IdealWeightSetOffline
					: DogWeightHistoryPageVisualStates.IdealWeightNotSetOffline);
			}
			else if (_viewModel.WeightHistoryRequestSuccessful)
			{
				SetDogWeightHistoryPageVisualState(_viewModel.IsIdealWeightSet
					? DogWeightHistoryPageVisualStates.IdealWeightSetOnline
					: DogWeightHistoryPageVisualStates.IdealWeightNotSetOnline);
			}
			else
			{
				SetDogWeightHistoryPageVisualState(DogWeightHistoryPageVisualStates.Error);
			}
		}
		private void SetDogWeightHistoryPageVisualState(DogWeightHistoryPageVisualStates state)
		{
			// Skips the view updates when the state has not changed since one was applied.
			if (_visualStateApplied && state == _currentDogWeightHistoryPageVisualState) return;
			_currentDogWeightHistoryPageVisualState = state;
			_visualStateApplied = true;

			// GoToState takes the state by name, so the enum name is used directly.
			var stateName = state.ToString();

			VisualStateManager.GoToState(CenterLineBoxView, stateName);
			VisualStateManager.GoToState(OfflineErrorView, stateName);
			VisualStateManager.GoToState(SwimlaneBoxView, stateName);
			VisualStateManager.GoToState(WeeksToGoView, stateName);
			VisualStateManager.GoToState(OfflineErrorView, stateName);
			VisualStateManager.GoToState(IdealWeightView, stateName);
			VisualStateManager.GoToState(CurrentWeightView, stateName);

		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			DetermineListVisualState();
			_applicationState.WeightDetailViewIsVisible = false;
		}
    }
}
