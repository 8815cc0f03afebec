/*
 * Monitor operations that pair the domain Dog with the mobile Monitor, as the aliases above
 * select, and return Maybe rather than ResultOrDefault. None of them take a user id, and detaching
 * needs only the dog.
 */
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Utilities.ResultTypes;
using Dog = AlviVel.Common.Domain.Dog;
using Monitor = AlviVel.Mobile.Models.Monitor;

namespace AlviVel.Mobile.Interfaces.Facades
{
    public interface IDomainMonitorFacade
    {
        Task<Maybe<Monitor>> CreateMonitor(string ieeeAddress);
        Task<Maybe<Monitor>> CreateMonitor(Monitor monitor);
        Task<Maybe<Dog>> DetachMonitor(Dog dog);
        Task<Maybe<Dog>> AttachMonitor(Dog dog, Monitor monitor);
        Task<Maybe<Dog>> ReplaceMonitor(Dog dog, Monitor monitor);
        Task<Maybe<Monitor>> UpdateMonitor(Monitor monitor);
    }
}
