using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Life
{
    /// <summary>
    /// View for join now link when the user is not a subscriber.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoMembershipView : ContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NoMembershipView" /> class.
        /// </summary>
        public NoMembershipView()
        {
            // The child binds to JoinNowPageModel, so this view expects an inherited LifePageModel
            // binding context.
            InitializeComponent();
        }
    }
}
