/*
 * Page model for a tab in the dog section. Title defaults to the localized points tab title, and
 * Icon starts unset.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Resources;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs.Points
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Icon { get; set; }

        public string Title { get; set; } = DogsResources.PointsTabTitle;

        public NavigationPageModel()
        {

        }
    }
}
