/*
 * Empty page model: a BasePageModel subclass with no state or behaviour of its own.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs
{
    public class DogLoadingNavigationPageModel : BasePageModel
    {
        public DogLoadingNavigationPageModel()
        {
        }
    }
}
