/*
 * Page model that adds nothing to what BasePageModel already provides.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight
{
    public class IdealWeightNavigationPageModel : BasePageModel
    {
        public IdealWeightNavigationPageModel()
        {
        }
    }
}
