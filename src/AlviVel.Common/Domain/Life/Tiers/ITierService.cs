/*
 * Asynchronously looks up the tier that follows a given tier; the result may be absent.
 */
using AlviVel.Maybe;
using System.Threading.Tasks;

namespace AlviVel.Common.Domain.Life.Tiers
{
    public interface ITierService
    {
        Task<Maybe<Tier>> Next(Tier tier);
    }
}
