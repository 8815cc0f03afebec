namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    /// <summary>
    /// The parameter wrapper view under the name the profile panels' XAML uses for it.
    /// </summary>
    public class ParameterWrapperView : Views.ParameterWrapperView
    {
    }
}
