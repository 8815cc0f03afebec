/*
 * A NavigationPage bound to IdealWeightNavigationPageModel through IBasePage, with no members
 * beyond its constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AlviVel.Xamvvm.Core;
using AlviVel.Common;
using AlviVel.Common.Legacy;

using AlviVel.Mobile.PageModels.Dogs.Weight;
using Ninject;
using AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight;

namespace AlviVel.Mobile.Pages.Dogs.Weight.IdealWeight
{
    public class IdealWeightNavigationPage : NavigationPage, IBasePage<IdealWeightNavigationPageModel>
    {
        /// <summary>
        /// The base constructor makes p the root of the navigation stack. Nothing else is set up.
        /// </summary>
        public IdealWeightNavigationPage(Page p) : base(p)
        {
            
        }
    }
}
