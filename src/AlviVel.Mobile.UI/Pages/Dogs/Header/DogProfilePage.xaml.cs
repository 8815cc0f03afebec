using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Header
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DogProfilePage : AlviVelBasePage<DogProfilePageModel>
    {
        /// <summary>
        /// The current dog's profile: its photo and name in the header, then one panel per entry of the page
        /// model's PanelCollection (each bound to its own panel view model), and the remove-dog link.
        /// </summary>
        public DogProfilePage()
        {
            InitializeComponent();
        }
    }
}
