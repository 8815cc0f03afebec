/*
 * Shows the consult-vet page and gives the status bar a brand color only while the page is
 * visible, adding the effect on appearing and removing it on disappearing.
 */
using AlviVel.Mobile.UI.Effects;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.UI.Theme;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight.IdealWeight
{
    public partial class ConsultVetPage : AlviVelBasePage<ConsultVetPageModel>
    {
        public ConsultVetPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Added on every appearance, so the matching removal on disappearing keeps at most one
            // such effect attached.
            Effects.Add(new CustomStatusBarColorEffect { StatusBarColor = Brand.ConsultVetStatusBarColor });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // SingleOrDefault throws if more than one status bar effect is attached.
            var statusBarEffect = Effects.SingleOrDefault(e => e is CustomStatusBarColorEffect);
            if (statusBarEffect != null) Effects.Remove(statusBarEffect);
        }
    }
}
