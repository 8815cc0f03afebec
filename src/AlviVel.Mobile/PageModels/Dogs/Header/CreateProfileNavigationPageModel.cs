/*
 * Empty navigation page model for the create-profile flow, with no state.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
    public class CreateProfileNavigationPageModel : BasePageModel
    {
        public CreateProfileNavigationPageModel()
        {
        }
    }
}
