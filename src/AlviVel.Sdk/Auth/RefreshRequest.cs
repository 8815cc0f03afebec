/*
 * Saves newly issued token credentials and then runs the shared auth request step. The constructor
 * captures a token result and a credential store, and Execute writes the token's value into that
 * store before handing over to the base class.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Client.Auth;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Monad;
using NullGuard;

namespace AlviVel.Sdk.Auth
{
    public class RefreshRequest : AuthRequestBase
    {
        protected Result<ITokenAuthCredentials> _tokenResult;
        protected IStored<ITokenAuthCredentials> _credentialsStorage;

        public RefreshRequest([AllowNull]Result<ITokenAuthCredentials> tokenResult, [AllowNull] IStored<ITokenAuthCredentials> credentialsStorage)
        {
            // These checks reject null even though the parameters are marked AllowNull, so a
            // request can never be built without both collaborators.
            if (tokenResult == null) throw new ArgumentNullException(nameof(tokenResult), "[NullGuard] tokenResult is null.");
            if (credentialsStorage == null) throw new ArgumentNullException(nameof(credentialsStorage), "[NullGuard] credentialsStorage is null.");

            _tokenResult = tokenResult;
            _credentialsStorage = credentialsStorage;
        }

        public override async Task<Result> Execute()
        {
            var result = await _credentialsStorage.StoreOrUpdate(_tokenResult.Data.Value);
            // A failed store throws instead of returning a failed Result, so the base step never
            // runs with unsaved credentials.
            if (result.Failed) throw new Exception("Failure storing new auth credentials.");
            return await base.Execute();
        }
    }
}
