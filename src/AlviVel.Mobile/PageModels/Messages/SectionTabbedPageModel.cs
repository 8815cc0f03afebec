/*
 * Page model that supplies a title and an icon through INavigationPageModel; the title defaults to
 * a localized resource string and the icon to a fixed image file name.
 */
using AlviVel.Mobile.Resources;

namespace AlviVel.Mobile.PageModels.Messages
{
    public class SectionTabbedPageModel : Xamvvm.Core.BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = MessagesResources.MessagesParentTabTitle;

        public string Icon { get; set; } = "tabTreats.png";

        public SectionTabbedPageModel() : base()
        {
        }
    }
}
