/*
 * Gives this page its own status bar color only while it is on screen: a status bar color effect
 * is added each time the page appears and removed each time it disappears.
 */
using AlviVel.Mobile.Theme;
using AlviVel.Mobile;
using AlviVel.Mobile.Effects;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace AlviVel.Mobile.Pages.Dogs.Weight.IdealWeight
{
    public partial class ConsultVetPage : AlviVelBasePage<AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight.ConsultVetPageModel>
    {
        public ConsultVetPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Effects.Add(new CustomStatusBarColorEffect()
            {
                StatusBarColor = Brand.ConsultVetStatusBarColor
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // SingleOrDefault throws if two such effects are attached, so each add in OnAppearing
            // must be paired with this removal.
            var customStatusBarColorEffect = Effects.SingleOrDefault(e => e is CustomStatusBarColorEffect);

            if (customStatusBarColorEffect != null)
            {
                Effects.Remove(customStatusBarColorEffect);
            }
        }
    }
}
