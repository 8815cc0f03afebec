/*
 * PASSES THE SLIM HEADER FLAG SET ON THIS CANCEL HEADER DOWN TO ITS TITLEHEADERVIEW ELEMENT FROM
 * THE XAML.
 */
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;
using AlviVel.Mobile.UI.Views.Library.Navigation;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    public partial class TitleHeaderCancelView : ContentView
    {
        /// <summary>
        /// BINDS TWO WAY BY DEFAULT. THE DEFAULT OF FALSE IS NOT PASSED DOWN, BECAUSE THE CHANGE
        /// CALLBACK ONLY RUNS WHEN A NEW VALUE IS SET.
        /// </summary>
        public static readonly BindableProperty IsSlimHeaderProperty =
            BindableProperty.Create("IsSlimHeader", typeof(bool), typeof(TitleHeaderView), false,
            BindingMode.TwoWay, propertyChanged: OnIsSlimHeaderChanged);

        public TitleHeaderCancelView()
        {
            InitializeComponent();
        }

        public bool IsSlimHeader
        {
            get { return (bool)GetValue(IsSlimHeaderProperty); }
            set { SetValue(IsSlimHeaderProperty, value); }
        }

        /// <summary>
        /// A NEW VALUE THAT IS NOT A BOOL, OR A SENDER OF ANOTHER TYPE, IS IGNORED. THE INNER
        /// HEADER IS ONLY UPDATED WITH A REAL BOOL SET ON THIS VIEW.
        /// </summary>
        static void OnIsSlimHeaderChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // PARSE SLIM HEADER STATUS
            if (!(newValue is bool isSlimHeader))
                return;

            // FIND VIEW
            if (!(bindable is TitleHeaderCancelView titleHeaderView))
                return;

            // SETUP ACCORDINGLY
            titleHeaderView.TitleHeaderView.IsSlimHeader = isSlimHeader;
        }
    }
}
