/*
 * Gives the Pack navigation tab the fixed title "Pack" and the tabPack.png icon.
 */
using AlviVel.Mobile.Resources;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Pack
{
    public class NavigationPageModel : BasePageModel, INavigationPageModel
    {
        public string Title { get; set; } = "Pack";

        public string Icon { get; set; } = "tabPack.png";
    }
}
