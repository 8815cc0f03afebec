using System.Collections.Generic;
using AlviVel.Mobile.UI.ViewModels.UserAccount.Panels;

namespace AlviVel.Mobile.UI.PageModels.UserAccount
{
    /// <summary>
    /// The panels shown on the user profile page, in display order.
    /// </summary>
    public interface IUserProfilePanelViewModelCollection : IEnumerable<IUserPanelViewModel>
    {
    }
}
