/*
 * Model for the location tab's navigation page; its title comes from the localized tab heading and
 * its icon is set from outside.
 */
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms.Extensions;
using Behaviors;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Location {
    public class NavigationPageModel : BasePageModel, INavigationPageModel {
        public string Icon { get; set; }
        public string Title { get; set; } = LocationResources.TabHeading;
    }
}
