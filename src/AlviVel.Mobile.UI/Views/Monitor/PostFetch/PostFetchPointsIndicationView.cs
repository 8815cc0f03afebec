/*
 * A XAML-compiled post-fetch content view whose bindings read from the view model handed to its
 * constructor.
 */
using AlviVel.Mobile.UI.PageModels.Monitor.Fetch;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Monitor.PostFetch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PostFetchPointsIndicationView : PostFetchContentView
    {
        public PostFetchPointsIndicationView(PostFetchViewModel postFetchViewModel)
        {
            // The context is set before the XAML loads, so bindings resolve against this view
            // model as soon as elements are created.
            BindingContext = postFetchViewModel;
            InitializeComponent();
        }
    }
}
