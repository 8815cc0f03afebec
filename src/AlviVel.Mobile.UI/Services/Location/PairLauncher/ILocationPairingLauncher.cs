/*
 * Declares an async Launch that takes the calling page model, a dog, and replacing and
 * pushStandAlone flags.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.Services.Location.PairLauncher
{
    public interface ILocationPairingLauncher
    {
        Task Launch(IBasePageModel caller, Dog dog, bool replacing, bool pushStandAlone);
    }
}
