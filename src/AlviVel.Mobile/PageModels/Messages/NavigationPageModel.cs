/*
 * Page model that supplies a title and an icon image name through INavigationPageModel, both
 * settable, with fixed default values.
 */
namespace AlviVel.Mobile.PageModels.Messages
{
    public class NavigationPageModel : Xamvvm.Core.BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = "Messages";

        public string Icon { get; set; } = "tabTreats.png";

        public NavigationPageModel() : base()
        {
        }
    }
}
