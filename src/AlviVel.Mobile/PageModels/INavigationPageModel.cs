/*
 * Extends IBasePageModel with settable Title and Icon strings.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels
{
    public interface INavigationPageModel : IBasePageModel
    {
        string Title { get; set; }
        string Icon { get; set; }
    }
}
