/*
 * Shows how many weeks a dog has left to reach its ideal weight, driven by two bindable
 * properties. Each property's change handler updates the message label or the frame's visibility.
 * Visibility is decided only from WeeksUntilIdealWeight.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.DogWeightHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogIdealWeightWeeksToGoView : StackLayout
    {
        public static readonly BindableProperty IsIdealWeightSetProperty = BindableProperty.Create(nameof(IsIdealWeightSet), typeof(bool), typeof(DogIdealWeightWeeksToGoView), default(bool), propertyChanged: OnIsIdealWeightSetChanged);
        public static readonly BindableProperty WeeksUntilIdealWeightProperty = BindableProperty.Create(nameof(WeeksUntilIdealWeight), typeof(int), typeof(DogIdealWeightWeeksToGoView), propertyChanged: OnWeeksUntilIdealWeightChanged);

        public bool IsIdealWeightSet
        {
            get => (bool)GetValue(IsIdealWeightSetProperty);
            set => SetValue(IsIdealWeightSetProperty, value);
        }

        public int WeeksUntilIdealWeight
        {
            get => (int)GetValue(WeeksUntilIdealWeightProperty);
            set => SetValue(WeeksUntilIdealWeightProperty, value);
        }

        public DogIdealWeightWeeksToGoView()
        {
            InitializeComponent();

            // Xamarin.Forms only raises propertyChanged when a value actually changes, so the
            // handlers are run here with the default values to set the label and frame before any
            // binding assigns a value.
            OnIsIdealWeightSetChanged(this, null, IsIdealWeightSetProperty.DefaultValue);
            OnWeeksUntilIdealWeightChanged(this, null, WeeksUntilIdealWeightProperty.DefaultValue);
        }

        /// <summary>
        /// Re-runs the visibility check, which reads only WeeksUntilIdealWeight, so the new flag
        /// itself does not change the outcome.
        /// </summary>
        private static void OnIsIdealWeightSetChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is DogIdealWeightWeeksToGoView weeksToGoView)
            {
                DetermineIsVisibleState(weeksToGoView);
            }
        }

        private static void OnWeeksUntilIdealWeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is DogIdealWeightWeeksToGoView weeksToGoView
                && newValue is int weeksUntilIdealWeight)
            {
                // For example, 3 fills the weeks-from-now text with 3, while 1 or less shows the
                // nearly-there text.
                if (weeksUntilIdealWeight > 1)
                {
                    weeksToGoView.ProgressMessageLabel.Text = string.Format(DogsResources.IdealWeightWeeksFromNow, weeksUntilIdealWeight);
                }
                else
                {
                    weeksToGoView.ProgressMessageLabel.Text = DogsResources.IdealWeightNearlyThere;
                }

                // The property already holds the new value when this handler runs, so the check
                // below sees the same number.
                DetermineIsVisibleState(weeksToGoView);
            }
        }

        private static void DetermineIsVisibleState(DogIdealWeightWeeksToGoView weeksToGoView)
        {
            // With 1 the frame stays visible with the nearly-there text, and with 0 or a negative
            // count it is hidden.
            if (weeksToGoView.WeeksUntilIdealWeight < 1)
            {
                weeksToGoView.weeksToGoFrame.IsVisible = false;
            }
            else
            {
                weeksToGoView.weeksToGoFrame.IsVisible = true;
            }
        }
    }
}
