/*
 * Empty page model that adds nothing to BasePageModel beyond a public parameterless constructor.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Weight
{
    public class WeightChangeWarningNavigationPageModel : BasePageModel
    {
        public WeightChangeWarningNavigationPageModel()
        {
        }
    }
}
