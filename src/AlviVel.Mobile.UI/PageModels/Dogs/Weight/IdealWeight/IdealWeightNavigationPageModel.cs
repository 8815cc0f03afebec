/*
 * Page model for the ideal-weight navigation container, adding nothing to BasePageModel.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight
{
    public class IdealWeightNavigationPageModel : BasePageModel
    {
        public IdealWeightNavigationPageModel()
        {

        }
    }
}
