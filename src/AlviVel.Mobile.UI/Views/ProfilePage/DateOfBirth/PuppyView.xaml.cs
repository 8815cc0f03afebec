/*
 * Code-behind for a XAML-defined Xamarin.Forms view whose constructor only loads its markup.
 */
using AlviVel.Common.Enums;

namespace AlviVel.Mobile.UI.Views.ProfilePage.DateOfBirth
{
    using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PuppyView
    {
        public PuppyView()
        {
            // Builds this view's elements from its XAML, so named elements exist only after this
            // call.
            InitializeComponent();
        }
    }
}
