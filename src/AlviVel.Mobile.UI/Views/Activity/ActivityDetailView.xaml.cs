/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Activity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActivityDetailView : ContentView
    {
        /// <summary>
        /// InitializeComponent builds the XAML-defined content; without it the view stays empty.
        /// </summary>
        public ActivityDetailView() => InitializeComponent();
    }
}
