/*
 * Code-behind for a content view; the constructor loads its XAML layout via InitializeComponent.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views
{
    public partial class ModalOverlayLoadingView : ContentView
    {
        public ModalOverlayLoadingView()
        {
            InitializeComponent();
        }
    }
}
