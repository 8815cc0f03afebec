/*
 * A list cell that picks a visual state for ScaleImage from its binding context each time it
 * appears. Only a DogWeightWithIdealFeedbackOccurrenceViewModel carries ideal-weight feedback, and
 * its DifferenceFromIdeal value chooses the state. Any other view model, or an unmapped value,
 * falls back to NotSet. ParentContext is a separate bindable property that keeps any non-null
 * object bound to it.
 */
using AlviVel.Common.Enums;
using AlviVel.Mobile.Converters;
using AlviVel.Mobile.ViewModels;
using AlviVel.Mobile.Controls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views.DogWeightHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogWeightOccurrenceDetailViewCell : ViewCell
    {
        public static readonly BindableProperty ParentContextProperty =
            BindableProperty.Create(propertyName: "ParentContext",
                returnType: typeof(Object),
                declaringType: typeof(DogWeightOccurrenceDetailViewCell),
                defaultValue: null,
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: OnParentContextPropertyChanged);

        private static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue)
            {
                // A null new value is ignored, so clearing the binding does not pass null on
                // through this callback.
                if (newValue != null)
                    (bindable as DogWeightOccurrenceDetailViewCell).ParentContext = newValue;
            }
        }

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        /// <summary>
        /// Null when the context is absent or of another type, which makes
        /// DetermineIdealWeightVisualState return early and leave the current state as it is.
        /// </summary>
        private DogWeightOccurrenceViewModel _viewModel => BindingContext as DogWeightOccurrenceViewModel;

        public DogWeightOccurrenceDetailViewCell()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Recomputed on every appearance, so the state follows the context the cell holds at
            // that moment.
            DetermineIdealWeightVisualState();
        }

        private void DetermineIdealWeightVisualState()
        {
            if (_viewModel == null)
                return;

            // For example, feedback of Underweight yields the Underweight state, while a plain
            // DogWeightOccurrenceViewModel yields NotSet.
            var idealWeightVisualState = _viewModel is DogWeightWithIdealFeedbackOccurrenceViewModel dogWeightWithIdealFeedbackOccurrence ?
                dogWeightWithIdealFeedbackOccurrence.OccurrenceWithIdealFeedback.Value.Feedback.DifferenceFromIdeal switch
                {
                    IdealFeedbackDifferenceFromIdeal.Overweight => IdealWeightVisualStates.Overweight,
                    IdealFeedbackDifferenceFromIdeal.WithinOneWeekOfChange => IdealWeightVisualStates.WithinOneWeekOfChange,
                    IdealFeedbackDifferenceFromIdeal.Underweight => IdealWeightVisualStates.Underweight,
                    _ => IdealWeightVisualStates.NotSet
                }
                :
            IdealWeightVisualStates.NotSet;

            SetIdealWeightVisualState(idealWeightVisualState);
        }

        private void SetIdealWeightVisualState(IdealWeightVisualStates state)
        {
            // The member name doubles as the state name, so ScaleImage's visual states need these
            // exact names for GoToState to apply them.
            var stateString = state.ToString();
            VisualStateManager.GoToState(ScaleImage, stateString);
        }

        private enum IdealWeightVisualStates
        {
            NotSet = 0,
            Overweight,
            WithinOneWeekOfChange,
            Underweight
        }
    }
}
