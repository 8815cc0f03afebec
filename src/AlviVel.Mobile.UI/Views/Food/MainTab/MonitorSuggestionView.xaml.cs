/*
 * Code-behind for a Xamarin.Forms view whose XAML layout is compiled at build time and loaded on
 * construction.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Food;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Food.MainTab
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonitorSuggestionView
    {
        public MonitorSuggestionView()
        {
            // Builds the controls declared in the paired XAML; named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
