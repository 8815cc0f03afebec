/*
 * Empty page model; it adds nothing beyond what BasePageModel provides.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Header
{
    public class EditProfileNavigationPageModel : BasePageModel
    {
        public EditProfileNavigationPageModel()
        {
        }
    }
}
