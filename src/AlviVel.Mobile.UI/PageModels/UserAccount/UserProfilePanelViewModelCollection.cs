/*
 * Panel list for the profile page; construction adds the user details panel as its only item, and
 * further panels can be added.
 */
using System.Collections.Generic;
using AlviVel.Mobile.UI.ViewModels.UserAccount.Panels;

namespace AlviVel.Mobile.UI.PageModels.UserAccount
{
    public class UserProfilePanelViewModelCollection
        : List<IUserPanelViewModel>, IUserProfilePanelViewModelCollection
    {
        public UserProfilePanelViewModelCollection(IUserDetailsPanelViewModel userDetailsPanelViewModel)
        {
            Add(userDetailsPanelViewModel);
        }
    }
}
