/*
 * Base auth request whose virtual Execute, unless overridden, completes at once with success.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Sdk.Auth
{
    public class AuthRequestBase
    {
        public virtual Task<Result> Execute()
        {
            return Task.FromResult(Result.Success());
        }
    }
}
