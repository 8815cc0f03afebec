/*
 * Carries a post-fetch flow state together with the view model to display for it, both set once in
 * the constructor.
 */
using AlviVel.Mobile.UI.Services.Monitors;

namespace AlviVel.Mobile.UI.PageModels.Monitor.Fetch
{
    public class FetchViewChangedEventArgs : System.EventArgs
    {
        public FetchViewChangedEventArgs(PostFetchFlowState state, PostFetchViewModel model)
        {
            State = state;
            PostFetchModelForView = model;
        }

        public PostFetchFlowState State { get; }

        public PostFetchViewModel PostFetchModelForView { get; }
    }
}
