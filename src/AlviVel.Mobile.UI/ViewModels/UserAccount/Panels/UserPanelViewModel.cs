/*
 * Base for account-screen panels: Initialise stores the parent page model before the subclass's
 * UpdateForUser runs, so the subclass can rely on Parent, and PanelLoading is a bindable flag for
 * the view.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.UserAccount;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.ViewModels.UserAccount.Panels
{
    public abstract class UserPanelViewModel : AlviVelPageModel, IUserPanelViewModel
    {
        public UserProfilePageModel Parent { get; set; }

        public bool PanelLoading
        {
            get => GetField<bool>();
            set => SetField(value);
        }

        public async Task Initialise(User user, UserProfilePageModel parent)
        {
            Parent = parent;
            await UpdateForUser(user);
        }

        protected abstract Task UpdateForUser(User user);
    }
}
