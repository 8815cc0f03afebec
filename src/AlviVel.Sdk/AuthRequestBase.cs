/*
 * Auth step whose virtual Execute completes at once with success and does no work.
 */
using System.Threading.Tasks;
using AlviVel.Common.Shared.Monad;

namespace AlviVel.Sdk
{
    public class AuthRequestBase
    {
        public virtual Task<Result> Execute()
        {
            return Task.FromResult(Result.Success());
        }
    }
}
