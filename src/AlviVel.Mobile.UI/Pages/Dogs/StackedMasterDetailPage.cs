namespace AlviVel.Mobile.UI.Pages.Dogs
{
    /// <summary>
    /// The stacked master-detail page under the name the dogs area's XAML uses for it.
    /// </summary>
    public class StackedMasterDetailPage : Pages.StackedMasterDetailPage
    {
    }
}
