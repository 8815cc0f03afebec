/*
 * Empty navigation page model that WeightBasePageModel pushes modally after caching the warning
 * page.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Weight
{
    public class WeightChangeWarningNavigationPageModel : BasePageModel
    {
    }
}
