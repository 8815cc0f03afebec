/*
 * Exposes create, list, single-get and update operations for dogs, each run on behalf of the
 * current user. Every public method builds a nested local function that receives a User from the
 * application context handler. Inside it, a task calling the API with that user's id is handed to
 * the result handler. The stored token credentials are read afresh inside each API task, so no
 * credentials are cached in this class. The context handler's outcome is then unwrapped into a
 * single Result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Client.API;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Monad;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Client.Auth;
using AlviVel.Sdk.Context;
using Dog = AlviVel.Common.Legacy.DTO.Dog;
using User = AlviVel.Common.Domain.User;

namespace AlviVel.Sdk.Parts.Legacy
{
    public class LegacyDogsSdkPart :
        ILegacySdkPart<Dog>
    {
        private readonly IResultHandler _resultHandler;

        private readonly IResultAlviVelApi _alviVelApi;

        /// <summary>
        /// Source of token credentials, read once per API call by GetAuthCredentials.
        /// </summary>
        private readonly IStored<ITokenAuthCredentials> _storedAuthCredentials;

        private readonly IApplicationContextHandler _contextHandler;

        internal LegacyDogsSdkPart(
            IResultHandler resultHandler,
            IResultAlviVelApi legacyApi,
            IStored<ITokenAuthCredentials> storedAuthCredentials,
            IApplicationContextHandler contextHandler)
        {
            _resultHandler = resultHandler;
            _alviVelApi = legacyApi;
            _storedAuthCredentials = storedAuthCredentials;
            _contextHandler = contextHandler;
        }

        public async Task<Result<Dog>> Create(
            Dog dog)
        {
            // The null check runs before the context handler or API is touched, so a null dog
            // throws directly to the caller instead of becoming a failed Result.
            if (dog is null)
            {
                throw new ArgumentNullException(nameof(dog));
            }

            async Task<Result<Dog>> PerformCreate(
                User user)
            {
                async Task<Result<Dog>> createDogTask()
                {
                    // Credentials are awaited only when the result handler runs this task, after
                    // the context handler has supplied the user.
                    return await _alviVelApi.CreateDog(user.Id, dog, await GetAuthCredentials());
                }

                return await _resultHandler.Execute(createDogTask);
            }

            // Perform yields a wrapped outcome of PerformCreate; Unwrap collapses it to the
            // Result<Dog> this method returns.
            return (await _contextHandler.Perform(PerformCreate)).Unwrap();
        }

        public async Task<Result<IEnumerable<Dog>>> Get()
        {
            async Task<Result<IEnumerable<Dog>>> PerformCreate(
                User user)
            {
                async Task<Result<IEnumerable<Dog>>> getAllDogsTask()
                {
                    // Lists dogs only for the user the context handler supplies; no filter is
                    // given.
                    return await _alviVelApi.GetAllDogs(user.Id, await GetAuthCredentials());
                }

                return await _resultHandler.Execute(getAllDogsTask);
            }

            return (await _contextHandler.Perform(PerformCreate)).Unwrap();
        }

        public async Task<Result<Dog>> Get(
            Guid id)
        {
            async Task<Result<Dog>> PerformGet(
                User user)
            {
                async Task<Result<Dog>> getDogTask()
                {
                    // The dog id is sent together with the user id, so the lookup is scoped to
                    // that user.
                    return await _alviVelApi.GetDog(user.Id, id, await GetAuthCredentials());
                }

                return await _resultHandler.Execute(getDogTask);
            }

            return (await _contextHandler.Perform(PerformGet)).Unwrap();
        }

        public async Task<Result<Dog>> Update(
            Dog updated)
        {
            if (updated is null)
            {
                throw new ArgumentNullException(nameof(updated));
            }

            async Task<Result<Dog>> PerformUpdateDog(
                User user)
            {
                async Task<Result<Dog>> updateAllDogsTask()
                {
                    // updated.Id selects the dog to change, and the whole updated object is sent
                    // as its new content.
                    return
                        await _alviVelApi.UpdateDog(
                            user.Id,
                            updated.Id,
                            updated,
                            await GetAuthCredentials());
                }

                return await _resultHandler.Execute(updateAllDogsTask);
            }

            return (await _contextHandler.Perform(PerformUpdateDog)).Unwrap();
        }

        private async Task<ITokenAuthCredentials> GetAuthCredentials()
        {
            var result = await _storedAuthCredentials.Get();

            // Both a failed read and a successful read with no stored value end in the same thrown
            // exception, not a failed Result.
            if (result.Failed ||
                !result.Data.HasValue)
            {
                throw new Exception();
            }

            return result.Data.Value;
        }
    }
}
