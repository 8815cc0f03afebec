/*
 * Adds no members of its own beyond those of IUserPanelViewModel.
 */
namespace AlviVel.Mobile.UI.ViewModels.UserAccount.Panels
{
    public interface IUserDetailsPanelViewModel : IUserPanelViewModel
    {
    }
}
