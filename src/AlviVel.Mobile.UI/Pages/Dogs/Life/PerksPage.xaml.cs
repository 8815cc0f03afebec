/*
 * Xamarin.Forms page whose generic base takes PerksPageModel as its page model; it only loads its
 * XAML.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Life;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Life
{
    public partial class PerksPage : AlviVelBasePage<PerksPageModel>
    {
        #region Construction

        public PerksPage()
        {
            // Builds the XAML-declared layout; named controls stay null until this call.
            this.InitializeComponent();
        }

        #endregion
    }
}
