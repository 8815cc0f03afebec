/*
 * Cache contract returning a dog's activity blocks between two UTC times as a Result. The aliases
 * pin Dog and User to the Common.Domain types, so the ids are Id of those domain types, while
 * ActivityBlock is imported from the other namespaces.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Time;
using AlviVel.Mobile.Models;
using Dog = AlviVel.Common.Domain.Dog;
using User = AlviVel.Common.Domain.User;

namespace AlviVel.Mobile.UI.Services.Summary.Interfaces
{
    public interface IAverageActivityBlockCache
    {
        Task<Result<IEnumerable<ActivityBlock>>> Get(
            Id<User> userId,
            Id<Dog> dogId,
            UtcTime startTime,
            UtcTime endTime);
    }
}
