/*
 * Declares one async call that returns the phone location inside a Result, unlike the
 * Maybe-returning shim, and takes a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;
using Xamarin.Essentials;

namespace AlviVel.Mobile.UI.Services.DeviceLocator
{
    public interface IPhoneGeoLocationService
    {
        Task<Result<Xamarin.Essentials.Location>> GetLocationOfPhone(CancellationToken cancellationToken);
    }
}
