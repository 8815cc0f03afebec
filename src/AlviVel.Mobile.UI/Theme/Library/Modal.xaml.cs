/*
 * Backs a XAML resource dictionary whose entries load on construction.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme.Library
{
    public partial class Modal : ResourceDictionary
    {
        public Modal()
        {
            // Fills this dictionary from its paired XAML markup.
            InitializeComponent();
        }
    }
}
