/*
 * Builds a post-fetch content view whose XAML bindings read from the view model passed in by the
 * caller.
 */
using System.Diagnostics.CodeAnalysis;
using AlviVel.Mobile.UI.PageModels.Monitor.Fetch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Monitor.PostFetch
{
    public partial class PostFetchUploadFailedView : PostFetchContentView
    {
        public PostFetchUploadFailedView(PostFetchViewModel viewModel)
        {
            // Assigned before InitializeComponent, so controls loaded from the markup bind to this
            // view model.
            BindingContext = viewModel;

            InitializeComponent();
        }
    }
}
