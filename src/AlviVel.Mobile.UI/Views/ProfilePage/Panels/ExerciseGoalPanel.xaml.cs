
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    /// <summary>
    /// The wrapper for the exercise goal view.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditProfileExerciseGoalPanel : ContentView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EditProfileExerciseGoalPanel"/> class.
        /// </summary>
        public EditProfileExerciseGoalPanel()
        {
            // Builds the compiled XAML; Tapped binds to PanelTappedCommand on whatever
            // BindingContext this view receives.
            this.InitializeComponent();
        }
    }
}
