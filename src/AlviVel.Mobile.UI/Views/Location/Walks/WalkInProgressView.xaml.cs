/*
 * Code-behind for the walk-in-progress view; its constructor only loads the compiled XAML layout
 * through InitializeComponent.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Walks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WalkInProgressView
    {
        public WalkInProgressView ()
        {
            InitializeComponent ();
        }
    }
}
