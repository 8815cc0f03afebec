/*
 * Describes what follows a fetch as a flow carrying a state, and selects that flow. The selector
 * returns Done for any membership id, present or not, as an already-completed task.
 */
using System.Threading.Tasks;
using AlviVel.Maybe;

namespace AlviVel.Mobile.UI.Services.Monitors {
    public class PostFetchFlow {
        /// <summary>
        /// Each static property builds a new instance on every access, so two Done values are
        /// distinct objects. Compare State, not references.
        /// </summary>
        public static PostFetchFlow Done => new PostFetchFlow(PostFetchFlowState.Done);
        public static PostFetchFlow Advertisement => new PostFetchFlow(PostFetchFlowState.Advertisement);
        public static PostFetchFlow Points => new PostFetchFlow(PostFetchFlowState.Points);
        public PostFetchFlow(PostFetchFlowState state) {
            State = state;
        }

        public PostFetchFlowState State { get; }
    }

    public class PostFetchFlowSelector : IPostFetchFlowSelector {
        public Task<PostFetchFlow> SelectFlow(Maybe<Common.Identification.Id<Common.Domain.Life.WebMembership>> maybeMembershipId) => Task.FromResult(PostFetchFlow.Done);
    }
}
