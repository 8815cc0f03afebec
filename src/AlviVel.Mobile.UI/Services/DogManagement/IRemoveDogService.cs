/*
 * Declares an async TryRemoveDog that takes a Dog and returns a plain Task.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.DogManagement
{
    public interface IRemoveDogService
    {
        Task TryRemoveDog(Dog dog);
    }
}
