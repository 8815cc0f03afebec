/*
 * Gives profile modal view models typed access to their ProfileComponentPageModel. PPM, Mode and
 * ProfileComponentService use hard casts that throw on a mismatched type, while Dog uses as and
 * yields null instead. MaybeParentPanel starts as Nothing.
 */
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.PageModels.Dogs.Profile;
using AlviVel.Mobile.UI.Services.Profile;
using AlviVel.Mobile.UI.ViewModels.ProfilePage.Panels;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.ViewModels.ProfilePage.Modals
{
    public abstract class ProfileComponentContentBaseViewModel : ComponentContentBaseViewModel
    {
        public ProfileComponentPageModel PPM => (ProfileComponentPageModel) PageModel;
        public ProfileComponentMode Mode => ((ProfileComponentPageModel)PageModel).Mode;
        public Dog Dog => (PageModel as ProfileComponentPageModel)?.Dog;
        public new ProfileComponentService ProfileComponentService => (ProfileComponentService) ComponentService;
        public Maybe<IProfilePanelViewModel> MaybeParentPanel { get; set; } = Maybe<IProfilePanelViewModel>.Nothing;
    }
}
