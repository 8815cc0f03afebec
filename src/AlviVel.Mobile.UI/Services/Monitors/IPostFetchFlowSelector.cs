/*
 * Selects a PostFetchFlow asynchronously from an optional membership id.
 */
using System.Threading.Tasks;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Identification;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Monitors
{
    public interface IPostFetchFlowSelector
    {
        Task<PostFetchFlow> SelectFlow(Maybe<Id<WebMembership>> maybeMebershipId);
    }
}
