/*
 * Resource dictionary whose entries come from its paired XAML markup.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme.Library
{
    public partial class Button : ResourceDictionary
    {
        public Button()
        {
            // Populates this dictionary from that XAML when constructed.
            InitializeComponent();
        }
    }

}
