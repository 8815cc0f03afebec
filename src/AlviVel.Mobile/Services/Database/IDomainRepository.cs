/*
 * Turns stored records into the AlviVel.Common.Domain user and dog types, either asynchronously by
 * id or directly from a Dog model.
 */
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Database
{
    public interface IDomainRepository
    {
        Task<AlviVel.Common.Domain.User> GetDomainUser(Guid id);

        Task<AlviVel.Common.Domain.Dog> GetDomainDog(Guid id);

        AlviVel.Common.Domain.Dog GetDomainDogFromDogModel(Models.Dog dog);
    }
}
