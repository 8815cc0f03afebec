/*
 * Contract with a single awaitable call that prompts for re-authentication.
 */
using System.Threading.Tasks;

namespace AlviVel.Sdk.Auth
{
    public interface IReAuthPrompter
    {
        Task PromptToReAuth();
    }
}
