/*
 * Extends IBasePageModel with a settable Title and a settable Icon, both strings.
 */
using AlviVel.Xamvvm.Core;  

namespace AlviVel.Mobile.UI.PageModels
{
    public interface INavigationPageModel : IBasePageModel
    {
        string Title { get; set; }
        string Icon { get; set; }
    }
}
