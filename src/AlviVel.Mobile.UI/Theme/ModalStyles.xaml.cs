/*
 * Code-behind for a XAML resource dictionary, compiled at build time, whose constructor loads its
 * markup.
 */
using AlviVel.Mobile.UI.Theme.Library;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Theme
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModalStyles : ResourceDictionary
    {
        public ModalStyles()
        {
            // Without this call the dictionary stays empty and its XAML resources are never added.
            InitializeComponent();
        }
    }
}
