/*
 * A NavigationPage bound to WeightChangeWarningNavigationPageModel through IBasePage, with no
 * members beyond its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AlviVel.Xamvvm.Core;
using AlviVel.Common;
using AlviVel.Common.Legacy;

using AlviVel.Mobile.PageModels.Dogs.Weight;
using Ninject;

namespace AlviVel.Mobile.Pages.Dogs.Weight.IdealWeight
{
    public class WeightChangeWarningNavigationPage : NavigationPage, IBasePage<WeightChangeWarningNavigationPageModel>
    {
        /// <summary>
        /// Passing p to the base constructor makes it the stack's root page.
        /// </summary>
        public WeightChangeWarningNavigationPage(Page p) : base(p)
        {
            
        }
    }
}
