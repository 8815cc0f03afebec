/*
 * Code-behind for a XAML resource dictionary whose constructor loads its markup-defined resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Theme.Library
{
    public partial class Block : global::Xamarin.Forms.ResourceDictionary
    {
        public Block()
        {
            // Without this generated call, the resources declared in the XAML are never added.
            this.InitializeComponent();
        }
    }
}
