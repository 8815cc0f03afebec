/*
 * Supplies award strategies with a dog's step blocks by querying the local database's step-block
 * repository with the dog's id. The repository's list is returned as is, with no mapping step.
 */
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Domain;
using AlviVel.Common.Legacy.Domain;
using AlviVel.Mobile.Database.Repositories;
using AlviVel.Mobile.Services.Database;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Awards
{
    public class StepBlocksAccessor : IStepBlocksAccessor
    {
        private readonly IStepBlockRepository _stepBlockRepository;

        public StepBlocksAccessor(IAlviVelDatabase alviVelDatabase)
        {
            // Only the repository is kept from the database object.
            _stepBlockRepository = alviVelDatabase.StepBlockRepository;
        }

        public async Task<System.Collections.Generic.List<StepBlock>> GetStepBlocks(Dog dog)
        {
            return await _stepBlockRepository.FindStepBlocksForDog(dog.Id);
        }
    }
}
