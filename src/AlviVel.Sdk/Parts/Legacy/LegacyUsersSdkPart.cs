/*
 * Wraps the API's user operations (create, list all, fetch one, update) behind a result handler.
 * Each public operation builds a local DoRequest closure that reads the stored token credentials
 * and then calls the matching API method. It passes that closure to the handler's Execute and
 * throws InvalidOperationException if the handler returns null. The credentials are read inside
 * the closure, so the lookup happens only when the handler invokes it. Its failures then surface
 * through Execute rather than before it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AlviVel.Common.Client.API;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Monad;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Sdk.Parts.Legacy
{
    public class LegacyUsersSdkPart : ILegacySdkPart<User>
    {

        private readonly IResultAlviVelApi _alviVelApi;
        private readonly IResultHandler _resultHandler;
        /// <summary>
        /// Read once per request by GetAuthCredentials; nothing here caches the credentials between
        /// calls.
        /// </summary>
        private readonly IStored<ITokenAuthCredentials> _storedAuthCredentials;

        public LegacyUsersSdkPart(
            IResultAlviVelApi alviVelApi,
            IResultHandler resultHandler,
            IStored<ITokenAuthCredentials> storedAuthCredentials)
        {
            // Every dependency is guarded here, so later code uses the fields without null checks.
            _alviVelApi = alviVelApi ?? throw new ArgumentNullException(
                             nameof(alviVelApi),
                             $"[NullGuard] {nameof(alviVelApi)} is null.");
            _resultHandler = resultHandler ?? throw new ArgumentNullException(
                                 nameof(resultHandler),
                                 $"[NullGuard] {nameof(resultHandler)} is null.");
            _storedAuthCredentials = storedAuthCredentials ?? throw new ArgumentNullException(
                                         nameof(storedAuthCredentials),
                                         $"[NullGuard] {nameof(storedAuthCredentials)} is null.");
        }

        public async Task<Result<User>> Create(
            User created)
        {
            if (created == null)
            {
                throw new ArgumentNullException(
                    nameof(created), $"[NullGuard] {nameof(created)} is null.");
            }

            // The closure captures created, so the Id reset below is already applied by the time
            // the handler runs it.
            async Task<Result<User>> DoRequest()
            {
                var alviVelApi = _alviVelApi;
                var auth = await GetAuthCredentials();
                return await alviVelApi.CreateUser(created, auth);
            }

            // The caller's own object is changed: any Id it held is discarded and Guid.Empty is
            // sent with the create request.
            created.Id = Guid.Empty;

            var result = await _resultHandler.Execute(DoRequest);
            // A null from the handler becomes an exception, so callers always get a Result object
            // back.
            return result ?? throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Shared.Monad.Result`1<AlviVel.Common.Legacy.DTO.User>> AlviVel.Sdk.Parts.Legacy.LegacyUsersSdkPart::Create(AlviVel.Common.Legacy.DTO.User)' is null.");
        }

        public async Task<Result<IEnumerable<User>>> Get()
        {
            async Task<Result<IEnumerable<User>>> DoRequest()
            {
                var alviVelApi = _alviVelApi;
                var auth = await GetAuthCredentials();
                // Lists users with no id filter, unlike Get(Guid) below.
                return await alviVelApi.GetUsers(string.Empty, auth);
            }

            var result = await _resultHandler.Execute(DoRequest);
            return result ?? throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Shared.Monad.Result`1<System.Collections.Generic.IEnumerable`1<AlviVel.Common.Legacy.DTO.User>>> AlviVel.Sdk.Parts.Legacy.LegacyUsersSdkPart::Get()' is null.");
        }

        public async Task<Result<User>> Get(Guid id)
        {
            async Task<Result<User>> DoRequest()
            {
                var alviVelApi = _alviVelApi;
                var auth = await GetAuthCredentials();
                // The id is forwarded unchecked; Guid.Empty is not rejected here.
                return await alviVelApi.GetUser(id, auth);
            }
            
            var result = await _resultHandler.Execute(DoRequest);
            return result ?? throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Shared.Monad.Result`1<AlviVel.Common.Legacy.DTO.User>> AlviVel.Sdk.Parts.Legacy.LegacyUsersSdkPart::Get(System.Guid)' is null.");
        }

        public async Task<Result<User>> Update(
            User updated)
        {
            if (updated == null)
            {
                throw new ArgumentNullException(
                    nameof(updated), $"[NullGuard] {nameof(updated)} is null.");
            }

            async Task<Result<User>> DoRequest()
            {
                var alviVelApi = _alviVelApi;
                // Unlike Create, Update keeps the object's Id and uses it as the target. It is
                // read when the closure runs, not when Update is called.
                var id = updated.Id;
                var data = updated;
                var auth = await GetAuthCredentials();
                return await alviVelApi.UpdateUser(id, data, auth);
            }
            
            var result = await _resultHandler.Execute(DoRequest);
            return result ?? throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Shared.Monad.Result`1<AlviVel.Common.Legacy.DTO.User>> AlviVel.Sdk.Parts.Legacy.LegacyUsersSdkPart::Update(AlviVel.Common.Legacy.DTO.User)' is null.");
        }

        /// <summary>
        /// Public helper that each DoRequest closure awaits; a missing credential aborts the
        /// request with an exception instead of a failed Result.
        /// </summary>
        public async Task<ITokenAuthCredentials> GetAuthCredentials()
        {
            var getAuthCredentialsResult = await _storedAuthCredentials.Get();

            // The || short-circuits, so Data is only inspected once the storage read has not
            // failed.
            if (getAuthCredentialsResult.Failed
                || !getAuthCredentialsResult.Data.HasValue)
            {
                throw new Exception();
            }

            // Storage can report a value whose content is still null; that case is turned into
            // InvalidOperationException.
            return getAuthCredentialsResult.Data.Value ?? throw new InvalidOperationException(
                       "[NullGuard] Return value of method 'System.Threading.Tasks.Task`1<AlviVel.Common.Client.Auth.ITokenAuthCredentials> AlviVel.Sdk.Parts.Legacy.LegacyUsersSdkPart::GetAuthCredentials()' is null.");
        }

    }
}
