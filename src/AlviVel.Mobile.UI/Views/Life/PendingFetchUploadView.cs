namespace AlviVel.Mobile.UI.Views.Life
{
    /// <summary>
    /// The pending fetch upload prompt under the name the life area's XAML uses for it.
    /// </summary>
    public class PendingFetchUploadView : Views.PendingFetchUploadView
    {
    }
}
