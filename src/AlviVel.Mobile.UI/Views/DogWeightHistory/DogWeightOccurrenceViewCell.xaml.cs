/*
 * A list cell draws a horizontal bar whose length follows a dog's weight on a scale around a
 * centre weight, and sets the visual state of the bar and scale image from ideal-weight feedback.
 * When the cell appears, it subscribes to its view's SizeChanged event, picks the visual state and
 * sizes the bar. Later size or scale changes resize the bar again. The handler is removed when the
 * cell disappears. Nothing is drawn unless the binding context is a DogWeightOccurrenceViewModel
 * and the cell's parent is a ListView.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Common.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.DogWeightHistory
{
    [SuppressMessage("ReSharper", "RedundantCast", Justification = "Casts are used by XAML and still required")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogWeightOccurrenceViewCell : ViewCell
    {
        /// <summary>
        /// Visual state values for the <see cref="WeightBar"/> and <see cref="ScaleImage"/>
        /// elements.
        /// </summary>
        private enum IdealWeightVisualStates
        {
            /// <summary>
            /// Ideal weight state is not currently set.
            /// </summary>
            NotSet,
            /// <summary>
            /// Dog is overweight.
            /// </summary>
            Overweight,
            /// <summary>
            /// Dog is within one weeks gain or loss of ideal weight.
            /// </summary>
            WithinOneWeekOfChange,
            /// <summary>
            /// Dog is underweight.
            /// </summary>
            Underweight,
        }

        private const int SCALEIMAGE_WIDTH = 42;
        /// <summary>
        /// Half of SCALEIMAGE_WIDTH, used to offset the bar's right end and the grid margin.
        /// </summary>
        private const int SCALEIMAGE_HALFWIDTH = 21;
        /// <summary>
        /// Floor for the bar width. It is larger than the 31 output start, so low weights all give
        /// an 82-wide bar.
        /// </summary>
        private const int BAR_MIN_WIDTH = 82;
        private const int CELL_MARGIN = 10;

        public DogWeightOccurrenceViewCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null when the binding context is unset or of another type. Both callers return early in
        /// that case.
        /// </summary>
        private DogWeightOccurrenceViewModel _viewModel => BindingContext as DogWeightOccurrenceViewModel;

        /// <summary>
        /// Sets the ideal weight visual state based on the ideal weight feedback
        /// contained in the weight occurrence
        /// </summary>
        private void DetermineIdealWeightVisualState()
        {
            IdealWeightVisualStates returnValue;

            if (_viewModel == null)
            {
                // Leaves whatever visual state is already set unchanged.
                return;
            }
            else if (_viewModel is DogWeightWithIdealFeedbackOccurrenceViewModel withFeedbackViewModel)
            {
                // Any DifferenceFromIdeal value not listed below maps to NotSet.
                returnValue = withFeedbackViewModel.OccurrenceWithIdealFeedback.Value.Feedback
                    .DifferenceFromIdeal switch
                    {
                        (IdealFeedbackDifferenceFromIdeal.Underweight) => IdealWeightVisualStates.Underweight,
                        (IdealFeedbackDifferenceFromIdeal.WithinOneWeekOfChange) => IdealWeightVisualStates.WithinOneWeekOfChange,
                        (IdealFeedbackDifferenceFromIdeal.Overweight) => IdealWeightVisualStates.Overweight,
                        (_) => IdealWeightVisualStates.NotSet
                    };
            }
            else
            {
                // A plain occurrence without feedback resets the bar and image to NotSet.
                returnValue = IdealWeightVisualStates.NotSet;
            }

            SetIdealWeightVisualState(returnValue);
        }

        /// <summary>
        /// Sets the ideal weight visual state elements for the cell
        /// </summary>
        /// <param name="state">Ideal weight visual state</param>
        private void SetIdealWeightVisualState(IdealWeightVisualStates state)
        {
            // The enum member name is passed as the visual state name, so renaming a member
            // changes which named state is requested.
            var stateName = state.ToString();

            VisualStateManager.GoToState(WeightBar, stateName);
            VisualStateManager.GoToState(ScaleImage, stateName);
        }

        protected override void OnAppearing()
        {
            // Subscribed on each appearance and removed on disappearing, so the handler is not
            // attached twice when a cell reappears.
            View.SizeChanged += Cell_SizeChanged;
            base.OnAppearing();
            DetermineIdealWeightVisualState();
            DrawScaledBar();
        }

        protected override void OnDisappearing()
        {
            View.SizeChanged -= Cell_SizeChanged;
            base.OnDisappearing();
        }

        private void Cell_SizeChanged(object sender, EventArgs e)
        {
            DrawScaledBar();
        }

        private void OnScaleChanged(object sender, EventArgs e)
        {
            DrawScaledBar();
        }

        /// <summary>
        /// Resizes the weight bar to the correct position.
        /// </summary>
        private void DrawScaledBar()
        {
            if (_viewModel == null) return;
            // Without a ListView parent there is no width to scale against, so the bar keeps its
            // current size.
            if (!(Parent is ListView parentListView)) return;

            double parentWidth = parentListView.Width;
            cellFullWidthColumn.Width = parentWidth;

            // The input range is centre ± full-scale difference. For example, a centre of 20 and a
            // difference of 5 give 15 to 25.
            double from = _viewModel.DisplayCentreWeightInCurrentUnit - _viewModel.DisplayFullScaleWeightDifferenceInCurrentUnit;
            double to = _viewModel.DisplayCentreWeightInCurrentUnit + _viewModel.DisplayFullScaleWeightDifferenceInCurrentUnit;
            
            var fromOutput = 31;
            // Pixel range end. For a 400-wide list, 400 − 21 − 10 = 369, so the output range is 31
            // to 369.
            var toOutput = parentWidth - SCALEIMAGE_HALFWIDTH - CELL_MARGIN;
            
            var weight = _viewModel.WeightInCurrentUnit;
            
            // Out-of-range weights are clamped to the scale ends before conversion.
            if (weight > to)
            {
                weight = to;
            }
            else if (weight < from)
            {
                weight = from;
            }

            // The result is truncated to int.
            var newWidth = (int) ScaleDataHelper.ScaleDataRange(from, to, fromOutput, toOutput, weight);
            if (newWidth < BAR_MIN_WIDTH)
            {
                newWidth = BAR_MIN_WIDTH;
            }

            WeightBar.WidthRequest = newWidth;
            // Moves the grid's left edge to half the scale image width before the bar's end. Top,
            // right and bottom margins are kept.
            ScalesAndWeightGrid.Margin = new Thickness(newWidth- SCALEIMAGE_HALFWIDTH, ScalesAndWeightGrid.Margin.Top, ScalesAndWeightGrid.Margin.Right, ScalesAndWeightGrid.Margin.Bottom);
        }
    }
}
