/*
 * An empty page model that adds nothing to BasePageModel.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Auth
{
    public class PasswordCheckNavigationPageModel : BasePageModel
    {
        public PasswordCheckNavigationPageModel()
        {
        }
    }
}
