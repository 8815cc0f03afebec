/*
 * Builds the compiled-XAML post-fetch done view, bound to the view model it is given.
 */
using AlviVel.Mobile.UI.PageModels.Monitor.Fetch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Monitor.PostFetch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostFetchDoneView : PostFetchContentView
    {
        public PostFetchDoneView(PostFetchViewModel postFetchViewModel)
        {
            // Bindings declared in the XAML resolve against this view model, which is set before
            // InitializeComponent creates the content.
            BindingContext = postFetchViewModel;
            InitializeComponent();
        }
    }
}
