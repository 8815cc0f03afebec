/*
 * Declares a page model that adds no state or behaviour to its base class.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Notifications
{
    public class FetchNudgeNavigationPageModel : BasePageModel
    {
        public FetchNudgeNavigationPageModel()
        {
        }
    }
}
