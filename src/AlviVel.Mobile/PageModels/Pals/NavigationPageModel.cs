/*
 * Gives the Pals navigation tab the fixed title "Pals" and the tabPals.png icon.
 */
using AlviVel.Xamvvm.Core;


namespace AlviVel.Mobile.PageModels.Pals
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = "Pals";

        public string Icon { get; set; } = "tabPals.png";
    }
}
