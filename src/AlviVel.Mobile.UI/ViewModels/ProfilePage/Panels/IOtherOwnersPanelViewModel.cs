/*
 * Adds no members of its own beyond those of IProfilePanelViewModel.
 */
namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels
{
    public interface IOtherOwnersPanelViewModel : IProfilePanelViewModel
    {
    }
}
