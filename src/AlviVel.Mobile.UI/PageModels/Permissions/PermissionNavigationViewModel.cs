/*
 * Page model that derives from BasePageModel and adds no members of its own.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Permissions
{
    public class PermissionNavigationViewModel : BasePageModel
    {
    }
}
