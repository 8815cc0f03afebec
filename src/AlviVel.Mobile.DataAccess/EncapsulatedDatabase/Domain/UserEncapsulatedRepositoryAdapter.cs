/*
 * Reads stored users by id as UserBasic values through the shared adapter logic.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.DataAccess.EncapsulatedDatabase.Domain
{
    public class UserEncapsulatedRepositoryAdapter : EncapsulatedRepositoryAdapter<UserBasic, User>
    {
        public UserEncapsulatedRepositoryAdapter(IBaseRepository<User> repository, IMap mapper) : base(repository, mapper)
        {
        }
    }
}
