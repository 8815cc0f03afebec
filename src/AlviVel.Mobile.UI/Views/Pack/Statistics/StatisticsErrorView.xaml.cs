/*
 * Code-behind for a content view that exposes one bindable text color, so XAML or a parent can
 * bind or style it.
 */
using System.Linq.Expressions;
using AlviVel.Mobile.UI.Services.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack.Statistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatisticsErrorView : ContentView
    {
        /// <summary>
        /// The selector expression names the property that this bindable property backs.
        /// </summary>
        public static BindableProperty TextColorProperty = BindablePropertyCreator.Create<StatisticsErrorView, Color>(self => self.TextColor);

        public StatisticsErrorView()
        {
            InitializeComponent();
        }

        public Color TextColor
        {
            // Reads through the bindable property, so bound values apply.
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
    }
}
