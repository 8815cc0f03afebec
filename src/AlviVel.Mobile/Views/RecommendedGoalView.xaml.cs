/*
 * A layout whose goal value and tap-to-adjust label both open a picker of goal minutes, which also
 * opens whenever the bindable ShowPicker value changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Views
{
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class RecommendedGoalView : StackLayout
    {
        private const int MAXIMIUM_OVERRIDE_GOAL_MINUTES = 360;

        public static readonly BindableProperty ShowPickerProperty = BindableProperty.Create<RecommendedGoalView, bool>(
          getter: p => p.ShowPicker,
          defaultValue: false,
          defaultBindingMode: BindingMode.TwoWay,
          propertyChanged: ShowPickerChanged);

        /// <summary>
        /// Runs on every change of ShowPicker, to true or to false alike, and each time opens the
        /// picker.
        /// </summary>
        static void ShowPickerChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            (bindable as RecommendedGoalView)?.DogGoalViewTapped();
        }

        public bool ShowPicker
        {
            get => (bool)GetValue(ShowPickerProperty);
            set => SetValue(ShowPickerProperty, value);
        }

        public RecommendedGoalView()
        {
            InitializeComponent();
            // One recognizer instance is shared by both labels, so a tap on either runs the same
            // command.
            var tapGestureRecognizer = new TapGestureRecognizer()
            {
                Command = new Command(DogGoalViewTapped)
            };
            DogGoalValue.GestureRecognizers.Add(tapGestureRecognizer);
            TapToAdjust.GestureRecognizers.Add(tapGestureRecognizer);

            // Steps by 5 up to and including 360, giving 72 string entries from "5" to "360".
            for (var minutes = 5; minutes <= MAXIMIUM_OVERRIDE_GOAL_MINUTES; minutes += 5)
            {
                GoalPicker.Items.Add(minutes.ToString());
            }
        }

        public void DogGoalViewTapped()
        {
            // Focus is queued on the main thread, so callers on any thread can use this; focusing
            // the picker is what opens it.
            Device.BeginInvokeOnMainThread(() =>
            {
                GoalPicker.Focus();
            });
        }
    }
}
