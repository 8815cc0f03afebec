/*
 * Code-behind whose layout comes entirely from the paired XAML markup.
 */
using AlviVel.Mobile.UI.Views.ProfilePage.Modals;

namespace AlviVel.Mobile.UI.Views.Insurance.ComponentViews
{
    public partial class PriceChangeAlertComponentView : InsuranceComponentContentBaseView
    {
        public PriceChangeAlertComponentView()
        {
            // Builds that layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
