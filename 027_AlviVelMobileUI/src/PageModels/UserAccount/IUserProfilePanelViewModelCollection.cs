namespace AlviVel.Mobile.UI.PageModels.UserAccount
{
    public interface IUserProfilePanelViewModelCollection
    {
    }
}
