/*
 * Asynchronously loads a dog's step blocks, as the legacy domain StepBlock type, into a list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Maybe;

namespace AlviVel.Common.Awards.Strategies
{
    public interface IStepBlocksAccessor
    {
        Task<List<StepBlock>> GetStepBlocks(Dog dog);
    }
}
