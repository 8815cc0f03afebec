/*
 * Code-behind for a XAML content view whose constructor only loads the markup, which is compiled
 * ahead of time, so its layout lives in the paired XAML.
 */
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.DataTemplateSelectors;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.ViewModels.Summary.Activity;
using AlviVel.Mobile.UI.Views.Library.Filter;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Summary.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivitySummaryPanel : ContentView
    {
        public ActivitySummaryPanel()
        {
            // Builds the elements declared in the XAML; without this call the view renders empty.
            this.InitializeComponent();
        }
    }
}
