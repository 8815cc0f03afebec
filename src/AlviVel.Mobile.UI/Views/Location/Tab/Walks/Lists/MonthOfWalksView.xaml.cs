/*
 * Code-behind for a ContentView whose layout is defined and precompiled from its XAML markup.
 */
using AlviVel.Mobile.UI.ViewModels.Location.Walks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks.Lists
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MonthOfWalksView : ContentView
    {
        public MonthOfWalksView()
        {
            // Builds the XAML content; named elements are unset until this returns.
            InitializeComponent();
        }
    }
}
