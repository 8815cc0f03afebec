namespace AlviVel.Mobile.UI.Views.ProfilePage.Panels
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SexNeuteredPanel : ContentView
    {
        /// <summary>
        /// Small reusable component when editing the dog's sex and neutered state; the parent supplies a
        /// SexNeuteredPanelViewModel.
        /// </summary>
        public SexNeuteredPanel()
        {
            InitializeComponent();
        }
    }
}
