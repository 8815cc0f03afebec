/*
 * Code-behind for a view whose layout is defined in XAML and compiled at build time, extending
 * ProfileComponentContentBaseView without adding its own logic.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals;
using AlviVel.Mobile.UI.Views.Library;
using AlviVel.Mobile.UI;


namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WeightComponentView : ProfileComponentContentBaseView
    {
        public WeightComponentView()
        {
            // Builds the controls declared in the paired XAML file; without this call the view
            // would show none of its markup.
            InitializeComponent();
        }
    }
}
