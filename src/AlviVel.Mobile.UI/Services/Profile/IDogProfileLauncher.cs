/*
 * Opens a dog profile, either for a given model Dog or for the current dog.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Profile
{
    public interface IDogProfileLauncher
    {
        Task OpenDogProfileOf(Dog modelDog);
        Task OpenDogProfileOfCurrentDog();
    }
}
