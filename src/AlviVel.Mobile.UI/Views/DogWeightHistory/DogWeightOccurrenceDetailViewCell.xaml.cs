/*
 * Chooses a visual state for ScaleImage each time the cell appears, based on the cell's binding
 * context. An occurrence carrying ideal-weight feedback maps its difference from ideal to a
 * matching state. Any other occurrence gets NotSet.
 */
using AlviVel.Common.Enums;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.DogWeightHistory
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DogWeightOccurrenceDetailViewCell : ViewCell
	{
		public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
			nameof(ParentContext),
			typeof(object),
			typeof(DogWeightOccurrenceDetailViewCell),
			default(object),
			BindingMode.OneWay,
			propertyChanged: OnParentContextPropertyChanged);

		/// <summary>
		/// Each member's name doubles as a visual state name through ToString, so renaming one
		/// changes which ScaleImage state is requested.
		/// </summary>
		enum IdealWeightVisualStates
		{
			NotSet,
			Overweight,
			WithinOneWeekOfChange,
			Underweight
		}

		public object ParentContext
		{
			get
			{
				return GetValue(ParentContextProperty);
			}

			set
			{
				SetValue(ParentContextProperty, value);
			}
		}

		static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
		{
			if (newValue != oldValue && newValue != null)
			{
				var page = (DogWeightOccurrenceDetailViewCell)bindable;
				page.ParentContext = newValue;
			}
		}

		DogWeightOccurrenceViewModel _viewModel => BindingContext as DogWeightOccurrenceViewModel;

		public DogWeightOccurrenceDetailViewCell()
		{
			InitializeComponent();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Runs on every appearance, so the state follows whatever BindingContext the cell
			// holds at that moment.
			DetermineIdealWeightVisualState();
		}

		void DetermineIdealWeightVisualState()
		{
			// A missing or non-occurrence BindingContext returns here and leaves ScaleImage's
			// current state as it was.
			if (_viewModel == null)
			{
				return;
			}

			var state = IdealWeightVisualStates.NotSet;
			if (_viewModel is DogWeightWithIdealFeedbackOccurrenceViewModel occurrenceWithFeedback)
			{
				// For example, Overweight feedback selects the Overweight state, while any
				// feedback value not listed falls back to NotSet.
				state = occurrenceWithFeedback.OccurrenceWithIdealFeedback.Value.Feedback.DifferenceFromIdeal switch
				{
					IdealFeedbackDifferenceFromIdeal.Underweight => IdealWeightVisualStates.Underweight,
					IdealFeedbackDifferenceFromIdeal.WithinOneWeekOfChange => IdealWeightVisualStates.WithinOneWeekOfChange,
					IdealFeedbackDifferenceFromIdeal.Overweight => IdealWeightVisualStates.Overweight,
					_ => IdealWeightVisualStates.NotSet
				};
			}

			SetIdealWeightVisualState(state);
		}

		void SetIdealWeightVisualState(IdealWeightVisualStates state)
		{
			var stateName = state.ToString();
			VisualStateManager.GoToState(ScaleImage, stateName);
		}
	}
}
