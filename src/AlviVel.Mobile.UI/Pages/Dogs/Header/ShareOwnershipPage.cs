/*
 * Code-behind for a page whose layout comes from its compiled XAML, typed to
 * ShareOwnershipPageModel through its generic base; it only loads that layout.
 */
#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void
#pragma warning disable RECS0108 // Warns about static fields in generic types

using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Views.Library;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Views.Library.Navigation;
using AlviVel.Mobile.UI.Views.Library.Pages;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Controls.Modal;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.Views.Shared;
using SegmentedLabel = AlviVel.Mobile.UI.Controls.SegmentedLabel.SegmentedLabel;

namespace AlviVel.Mobile.UI.Pages.Dogs.Header
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShareOwnershipPage : AlviVelBasePage<ShareOwnershipPageModel>
    {
        public ShareOwnershipPage()
        {
            // This generated method builds the XAML controls, and named elements stay null until
            // it runs, so any constructor code that touches them must follow it.
            InitializeComponent();
        }
    }
}
