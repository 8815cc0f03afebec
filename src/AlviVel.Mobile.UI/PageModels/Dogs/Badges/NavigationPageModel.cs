/*
 * Holds the title and icon strings for a navigation tab as plain auto-properties, so assigning
 * them raises no property-change notification from this class.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Monad;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Badge;
using AlviVel.Mobile.UI.Services.Pages;
using AlviVel.Mobile.UI.Services.State;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using AlviVel.AwardService.DataTransfer.Dtos;

namespace AlviVel.Mobile.UI.PageModels.Dogs.Badges
{
    /// <summary>
    /// Supplies the badges tab's title; Icon stays null unless set.
    /// </summary>
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Icon { get; set; }
        /// <summary>
        /// The resource string is read once when the instance is constructed, so a later culture
        /// change does not update it.
        /// </summary>
        public string Title { get; set; } = DogsResources.BadgesTabTitle;
    }
}
