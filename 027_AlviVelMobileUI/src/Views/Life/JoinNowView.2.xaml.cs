using Xamarin.Forms.Xaml;
using Xamarin.Forms;
using AlviVel.Mobile.UI.Services.Helpers;

namespace AlviVel.Mobile.UI.Views.Life
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JoinNowView : ContentView
    {
        public static readonly BindableProperty BottomPanelColorProperty = BindablePropertyCreator.Create
            (
                (JoinNowView self) => self.BottomPanelColor
            );

        public Color BottomPanelColor { get; set; }


        public JoinNowView()
        {
            // InitializeComponent loads the compiled XAML layout, so elements named in the XAML
            // exist only after this call returns.
            InitializeComponent();
        }
    }
}
