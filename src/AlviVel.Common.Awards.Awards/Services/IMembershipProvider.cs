/*
 * Fetches a dog's membership asynchronously; Result carries success or failure, and the inner
 * Maybe allows a successful lookup that finds no membership.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Life;
using AlviVel.Common.Shared.Monad;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards.Awards.Services
{
    public interface IMembershipProvider
    {
        Task<Result<Maybe<Membership>>> GetMembership(Id<Dog> dog);
    }
}
