/*
 * Code-behind for a XAML resource dictionary; InitializeComponent loads its entries at
 * construction.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme
{
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            InitializeComponent();
        }
    }
}
