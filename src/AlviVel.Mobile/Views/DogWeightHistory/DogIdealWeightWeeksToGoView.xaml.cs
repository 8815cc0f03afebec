/*
 * Shows a framed message about how many weeks remain until a dog reaches its ideal weight, driven
 * by two bindable properties. A change to either property runs a static handler that refreshes the
 * frame's visibility, and a change to the week count also rewrites the label text. The constructor
 * runs both handlers once after InitializeComponent so the controls match the default values
 * before any binding arrives.
 */
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Theme;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views.DogWeightHistory
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogIdealWeightWeeksToGoView : StackLayout
    {
        public static readonly BindableProperty IsIdealWeightSetProperty = BindableProperty.Create(
            propertyName:nameof(IsIdealWeightSet),
            returnType:typeof(bool),
            declaringType: typeof(DogIdealWeightWeeksToGoView),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnIsIdealWeightSetChanged
        );

        public bool IsIdealWeightSet
        {
            get => (bool) GetValue(IsIdealWeightSetProperty);
            set => SetValue(IsIdealWeightSetProperty, value);
        }

        public static readonly BindableProperty WeeksUntilIdealWeightProperty = BindableProperty.Create(
            propertyName: nameof(WeeksUntilIdealWeight),
            returnType: typeof(int),
            declaringType: typeof(DogIdealWeightWeeksToGoView),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay,
            propertyChanged: OnWeeksUntilIdealWeightChanged
        );

        public int WeeksUntilIdealWeight
        {
            get => (int) GetValue(WeeksUntilIdealWeightProperty);
            set => SetValue(WeeksUntilIdealWeightProperty, value);
        }

        public DogIdealWeightWeeksToGoView()
        {
            InitializeComponent();
            // The handlers are called by hand because a property left at its default raises no
            // change callback; InitializeComponent must run first so the named label and frame
            // already exist.
            OnIsIdealWeightSetChanged(this, null, IsIdealWeightSetProperty.DefaultValue);
            OnWeeksUntilIdealWeightChanged(this, null, WeeksUntilIdealWeightProperty.DefaultValue);
        }

        private static void OnIsIdealWeightSetChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is DogIdealWeightWeeksToGoView weeksToGoView)
            {
                DetermineIsVisibleState(weeksToGoView);
            }
        }
        
        private static void OnWeeksUntilIdealWeightChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Acts only when the new value is an int; any other value leaves the text and
            // visibility unchanged.
            if (bindable is DogIdealWeightWeeksToGoView weeksToGoView && newValue is int weeksUntilIdealWeight)
            {
                // More than one week, e.g. 3, formats the count into the weeks-from-now text; 1 or
                // less, including 0 and negatives, shows the nearly-there text instead.
                if (weeksUntilIdealWeight > 1)
                {
                    weeksToGoView.ProgressMessageLabel.Text = string.Format(DogsResources.IdealWeightWeeksFromNow, weeksUntilIdealWeight);
                }
                else
                {
                    weeksToGoView.ProgressMessageLabel.Text = DogsResources.IdealWeightNearlyThere;
                }

                DetermineIsVisibleState(weeksToGoView);
            }
        }

        private static void DetermineIsVisibleState(DogIdealWeightWeeksToGoView weeksToGoView)
        {
            // Visibility rests only on the week count: 0 hides the frame even though the label
            // text was set, while 1 keeps it shown with the nearly-there text.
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
