/*
 * Backs a XAML resource dictionary, loading its markup-defined entries on construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Theme.Library
{
    public partial class Typography : ResourceDictionary
    {
        public Typography()
        {
            InitializeComponent();
        }
    }
}
