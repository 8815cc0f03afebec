/*
 * Tracks a per-dog SettingsChanged flag in the local dog repository and links the dog's breed
 * settings to that flag. Get yields Nothing when the repository has no dog with the id; otherwise
 * it passes the breed settings through Then on the flag. SetFlag and ClearFlag share one routine
 * that writes the dog back only when the flag actually changes.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Identification;
using AlviVel.Common.Logging;
using AlviVel.Maybe;
using AlviVel.Mobile.DataAccess.Database.Dog;
using AlviVel.Common.Domain;

namespace AlviVel.Mobile.Monitor.PostProcessing.Settings
{
    class SettingsChangedService : ISettingsChangedService
    {
        private readonly IDogRepository _dogRepository;
        private readonly ILogger _logger;

        public SettingsChangedService(IDogRepository dogRepository, ILogger logger)
        {
            _dogRepository = dogRepository;
            _logger = logger;
        }

        public async Task<Maybe<byte[]>> Get(Id<Common.Domain.Dog> dogId) =>
            (await _dogRepository.GetDogById(dogId.AsGuid))
            .ToMaybe()
            .Select(dog => dog.SettingsChanged.Then(() => dog.DogBreed.Settings));

        public async Task ClearFlag(Id<Common.Domain.Dog> dogId) =>
            await ModifyFlagOnDogInDatabase(dogId, false);

        public async Task SetFlag(Id<Common.Domain.Dog> dogId) =>
            await ModifyFlagOnDogInDatabase(dogId, true);

        private async Task ModifyFlagOnDogInDatabase(Id<Common.Domain.Dog> dogId, bool flag)
        {
            try
            {
                var dog = await _dogRepository.GetDogById(dogId.AsGuid);
                // A missing dog or one already holding the wanted value causes no write, so
                // repeated Set or Clear calls touch the database only once.
                if (dog != null && dog.SettingsChanged != flag)
                {
                    dog.SettingsChanged = flag;
                    await _dogRepository.InsertOrUpdateDog(dog);
                }
            }
            catch (Exception e)
            {
                // Failures are logged with the dog id and not rethrown, so the caller carries on
                // even if the flag was not saved.
                _logger.Log(LogEntry.Error(this, LogData.Create(e, $"Failed to save SettingsChanged flag for dog {dogId}")));
            }
        }
    }
}
