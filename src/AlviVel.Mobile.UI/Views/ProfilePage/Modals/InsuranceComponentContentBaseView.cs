/*
 * Base type for insurance content views that adds nothing to the library component content view.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    public class InsuranceComponentContentBaseView : Library.Pages.ComponentContentBaseView
    {
        public InsuranceComponentContentBaseView()
        {
        }
    }
}
