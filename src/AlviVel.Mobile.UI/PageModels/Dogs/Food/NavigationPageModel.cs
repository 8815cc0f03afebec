/*
 * Holds the icon and title for the food navigation tab, with the title defaulting to the food tab
 * resource string and the icon left null until something sets it.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Services.Messaging;
using AlviVel.Mobile.Utilities.Utilities;
using Xamarin.Forms;
using AlviVel.Maybe;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Xamvvm.Core;
namespace AlviVel.Mobile.UI.PageModels.Dogs.Food
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Icon { get; set; }

        public string Title { get; set; } = DogsResources.FoodTabTitle;
    }
}
