using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Modals
{
    /// <summary>
    /// Adds nothing; profile modal panels like AlviVelLifeComponentView use it as XAML root type.
    /// </summary>
    public class ProfileComponentContentBaseView : ComponentContentBaseView
    {
    }
}
