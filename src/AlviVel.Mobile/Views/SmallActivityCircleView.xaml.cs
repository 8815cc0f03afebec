/*
 * A compact activity badge that shows a title, a value and a unit, and colours its title text and
 * box. Each of the five bindable properties has a static change callback. The callback casts the
 * bindable object back to this view and pushes the new value onto child elements named in the
 * XAML. FillColor and ActivityGoal both write the same two colours, so whichever of them changed
 * last decides what is shown.
 */
using Xamarin.Forms;


using AlviVel.Mobile.Theme;


namespace AlviVel.Mobile.Views
{
    public partial class SmallActivityCircleView : StackLayout
    {

        /// <summary>
        /// Defaults to black with one-way binding, and Xamarin.Forms invokes the callback only when
        /// a value differs from the current one, so the default itself never triggers recolouring.
        /// </summary>
        public static readonly BindableProperty FillColorProperty =
           BindableProperty.Create<SmallActivityCircleView, Color>(
               p => p.FillColor, Color.Black, BindingMode.OneWay, null,
               OnFillColorChanged);

        public static readonly BindableProperty ActivityGoalProperty =
           BindableProperty.Create<SmallActivityCircleView, int>(
               p => p.ActivityGoal, 0, BindingMode.OneWay, null,
               OnActivityGoalChanged);

        public static readonly BindableProperty ActivityTitleProperty =
           BindableProperty.Create<SmallActivityCircleView, string>(
               p => p.ActivityTitle, "", BindingMode.OneWay, null,
               OnActivityTitleChanged);

        public static readonly BindableProperty ActivityValueProperty =
           BindableProperty.Create<SmallActivityCircleView, string>(
               p => p.ActivityValue, "", BindingMode.OneWay, null,
               OnActivityValueChanged);

        public static readonly BindableProperty ActivityUnitProperty =
           BindableProperty.Create<SmallActivityCircleView, string>(
               p => p.ActivityUnit, "", BindingMode.OneWay, null,
               OnActivityUnitChanged);
        
        public SmallActivityCircleView()
        {
            // Builds the XAML-named children that every change callback dereferences, so this must
            // run before any property callback can fire.
            InitializeComponent();
        }

        #region FillColor
        private static void OnFillColorChanged(BindableObject bindable, Color oldValue, Color newValue)
        {

            // The cast holds because the properties are registered with this class as their owner
            // type.
            SmallActivityCircleView smallActivityCircleView = (SmallActivityCircleView)bindable;
            smallActivityCircleView.SmallActivityCircleTitle.TextColor = newValue;
            smallActivityCircleView.SmallActivityCircleBox.BackgroundColor = newValue;
        }

        /// <summary>
        /// The getter returns the stored colour, which can differ from what is displayed once
        /// ActivityGoal has recoloured the same elements.
        /// </summary>
        public Color FillColor
        {

            get { return (Color)GetValue(FillColorProperty); }
            set
            {
                SetValue(FillColorProperty, value);
            }
        }
        #endregion

        #region ActivityGoal
        private static void OnActivityGoalChanged(BindableObject bindable, int oldValue, int newValue)
        {

            SmallActivityCircleView smallActivityCircleView = (SmallActivityCircleView)bindable;

            // Seeding with the no-data colour means any value outside the three recognised cases
            // renders like 0.
            Color tempFillColor = Brand.DogHistoryDayNoData;


            // Maps the goal state to a brand colour: 0 is no data, 1 is goal not met and 2 is goal
            // met. For example, 7 or -1 hits the default case and keeps the no-data colour.
            switch (newValue)
            {
                case 0:
                    tempFillColor = Brand.DogHistoryDayNoData;
                    break;
                case 1:
                    tempFillColor = Brand.DogHistoryDayGoalNotMet;
                    break;
                case 2:
                    tempFillColor = Brand.DogHistoryDayGoalMet;
                    break;
                default:
                    break;
            }
            
            // This overwrites any colour set through FillColor without changing the FillColor
            // property value.
            smallActivityCircleView.SmallActivityCircleTitle.TextColor = tempFillColor;
            smallActivityCircleView.SmallActivityCircleBox.BackgroundColor = tempFillColor;
        }

        public int ActivityGoal
        {

            // Goal starts at 0, so setting 0 again does not run the callback, and the colours stay
            // as the XAML defines them until another value arrives.
            get { return (int)GetValue(ActivityGoalProperty); }
            set
            {
                SetValue(ActivityGoalProperty, value);
            }
        }
        #endregion

        #region ActivityTitle
        private static void OnActivityTitleChanged(BindableObject bindable, string oldValue, string newValue)
        {

            SmallActivityCircleView smallActivityCircleView = (SmallActivityCircleView)bindable;
            // The string is copied straight to the label, so a null or empty title simply clears
            // the text.
            smallActivityCircleView.SmallActivityCircleTitle.Text = newValue;

        }

        public string ActivityTitle
        {

            get { return (string)GetValue(ActivityTitleProperty); }
            set
            {
                SetValue(ActivityTitleProperty, value);
            }
        }
        #endregion

        #region ActivityValue
        private static void OnActivityValueChanged(BindableObject bindable, string oldValue, string newValue)
        {
            SmallActivityCircleView smallActivityCircleView = (SmallActivityCircleView)bindable;
            // The value is shown as preformatted text, and no numeric parsing or formatting
            // happens here.
            smallActivityCircleView.SmallActivityCircleValue.Text = newValue;

        }

        public string ActivityValue
        {

            get { return (string)GetValue(ActivityValueProperty); }
            set
            {
                SetValue(ActivityValueProperty, value);
            }
        }
        #endregion

        #region ActivityUnit
        private static void OnActivityUnitChanged(BindableObject bindable, string oldValue, string newValue)
        {
            SmallActivityCircleView smallActivityCircleView = (SmallActivityCircleView)bindable;
            // The unit label is set independently of the value, so the caller keeps the two
            // consistent.
            smallActivityCircleView.SmallActivityCircleUnit.Text = newValue;
        }

        public string ActivityUnit
        {

            get { return (string)GetValue(ActivityUnitProperty); }
            set
            {
                SetValue(ActivityUnitProperty, value);
            }
        }
        #endregion
    }
}
