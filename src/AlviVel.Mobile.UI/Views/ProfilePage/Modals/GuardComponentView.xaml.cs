/*
 * Code-behind for a XAML view derived from ProfileComponentContentBaseView; it adds no logic
 * beyond loading its markup.
 */
using System.Diagnostics.CodeAnalysis;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI;
using AlviVel.Mobile.UI.Views;
using AlviVel.Mobile.UI.Views.ProfilePage;
using AlviVel.Mobile.UI.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GuardComponentView : ProfileComponentContentBaseView
    {
        public GuardComponentView()
        {
            // Builds the controls declared in the XAML, which is compiled ahead of time; named
            // elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
