/*
 * Draws a list cell's horizontal weight bar against a scale centred on a display weight, and
 * switches the bar and scale image between visual states based on ideal-weight feedback.
 * OnAppearing subscribes to the cell view's size changes, applies the visual state, then draws the
 * bar. Each resize redraws the bar until OnDisappearing unsubscribes. Drawing happens only when
 * the cell's parent is a ListView, whose width sets the space the bar can use.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.ViewModels;
using AlviVel.Mobile.Helpers;

namespace AlviVel.Mobile.Views.DogWeightHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogWeightOccurrenceViewCell : Xamarin.Forms.ViewCell
    {
        /// <summary>
        /// Null when there is no binding context or it is another type; both the state and drawing
        /// methods return early in that case.
        /// </summary>
        private DogWeightOccurrenceViewModel _viewModel => BindingContext as DogWeightOccurrenceViewModel;

        private const int SCALEIMAGE_WIDTH = 42;
        /// <summary>
        /// 42 / 2.0 gives 21, the offset used to centre the scale image on the bar's end.
        /// </summary>
        private const int SCALEIMAGE_HALFWIDTH = (int)(SCALEIMAGE_WIDTH / 2.0);
        private const int BAR_MIN_WIDTH = 82;
        private const int CELL_MARGIN = 10;

        private void Cell_SizeChanged(object sender, System.EventArgs e)
        {
            DrawScaledBar();
        }

        private void OnScaleChanged(object sender, System.EventArgs e)
        {
            DrawScaledBar();
        }

        protected override void OnAppearing()
        {
            // Subscribing before the first draw means any later width change redraws the bar.
            this.View.SizeChanged += Cell_SizeChanged;
            base.OnAppearing();
            DetermineIdealWeightVisualState();
            DrawScaledBar();
        }

        protected override void OnDisappearing()
        {
            this.View.SizeChanged -= Cell_SizeChanged;
            base.OnDisappearing();
        }

        public DogWeightOccurrenceViewCell()
        {
            InitializeComponent();
        }

        private enum IdealWeightVisualStates
        {
            NotSet,
            Overweight,
            WithinOneWeekOfChange,
            Underweight
        }

        private void DetermineIdealWeightVisualState()
        {
            if(_viewModel == null)
            {
                return;
            }

            // Only the feedback subtype carries a difference from ideal; any other view model, or
            // an unlisted difference, gives NotSet.
            var state = _viewModel is DogWeightWithIdealFeedbackOccurrenceViewModel occurrence ?
                occurrence.OccurrenceWithIdealFeedback.Value.Feedback.DifferenceFromIdeal switch
                {
                    Common.Enums.IdealFeedbackDifferenceFromIdeal.Underweight => IdealWeightVisualStates.Underweight,
                    Common.Enums.IdealFeedbackDifferenceFromIdeal.WithinOneWeekOfChange => IdealWeightVisualStates.WithinOneWeekOfChange,
                    Common.Enums.IdealFeedbackDifferenceFromIdeal.Overweight => IdealWeightVisualStates.Overweight,
                    _ => IdealWeightVisualStates.NotSet,
                } : IdealWeightVisualStates.NotSet;

            SetIdealWeightVisualState(state);
        }

        private void SetIdealWeightVisualState(IdealWeightVisualStates state)
        {
            // The enum member's name is used as the visual state name, so renaming a member
            // changes which state is applied.
            var stateString = state.ToString();
            VisualStateManager.GoToState(WeightBar, stateString);
            VisualStateManager.GoToState(ScaleImage, stateString);
          
        }

        private void DrawScaledBar()
        {
            if (_viewModel == null || !(this.Parent is ListView listView))
            {
                return;
            }

            var cellWidth = listView.Width;

            cellFullWidthColumn.Width = cellWidth;

            // The scale spans the centre weight plus or minus the full-scale difference, e.g.
            // centre 20 and difference 5 give 15 to 25.
            var minScaleWeight = _viewModel.DisplayCentreWeightInCurrentUnit - _viewModel.DisplayFullScaleWeightDifferenceInCurrentUnit;
            var maxScaleWeight = _viewModel.DisplayCentreWeightInCurrentUnit + _viewModel.DisplayFullScaleWeightDifferenceInCurrentUnit;

            var topLabelWidth = CELL_MARGIN + SCALEIMAGE_HALFWIDTH;
            var barWidth = cellWidth - SCALEIMAGE_HALFWIDTH - CELL_MARGIN;

            // Clamping keeps out-of-range weights pinned to the ends of the scale rather than past
            // them.
            var sdw = _viewModel.WeightInCurrentUnit;

            if (sdw > maxScaleWeight)
            {
                sdw = maxScaleWeight;
            }
            else if(sdw < minScaleWeight)
            {
                sdw = minScaleWeight;
            }

            // The pixel span runs from topLabelWidth to barWidth, e.g. a 400-wide list gives 31 to
            // 369.
            var weightWidth = (int)AlviVel.Mobile.Helpers.ScaleDataHelper.ScaleDataRange(minScaleWeight, maxScaleWeight, topLabelWidth, barWidth, sdw);

            // The bar is never narrower than 82, however low the weight.
            if (weightWidth < BAR_MIN_WIDTH)
            {
                weightWidth = BAR_MIN_WIDTH;
            }

            WeightBar.WidthRequest = weightWidth;

            // The grid's left margin is the bar width minus 21, e.g. a 200-wide bar gives 179, so
            // the scale image sits centred over the bar's end.
            ScalesAndWeightGrid.Margin = new Thickness(weightWidth - SCALEIMAGE_HALFWIDTH, ScalesAndWeightGrid.Margin.Top, ScalesAndWeightGrid.Margin.Right, ScalesAndWeightGrid.Margin.Bottom);
        }
    }
}
