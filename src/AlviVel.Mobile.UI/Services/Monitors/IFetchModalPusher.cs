/*
 * Declares two async ways to push a fetch modal for a dog: PushToParent with a calling page model,
 * or Push with only the dog.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Services.Monitors
{
    public interface IFetchModalPusher
    {
        Task PushToParent(
            IBasePageModel pageModel,
            Dog dog);

        Task Push(Dog dog);
    }
}
