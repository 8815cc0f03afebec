/*
 * An empty page model that adds no state or behaviour to BasePageModel.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.PageModels.Dogs
{
    public class DogLoadingNavigationPageModel : BasePageModel
    {
        public DogLoadingNavigationPageModel()
        {

        }
    }
}
