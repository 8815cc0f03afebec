/*
 * Code-behind for a compiled XAML resource dictionary whose entries are declared in its paired
 * XAML.
 */
namespace AlviVel.Mobile.UI.Converters
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Converters : Xamarin.Forms.ResourceDictionary
    {
        public Converters()
        {
            // Without this call, none of the XAML-declared resources are added.
            this.InitializeComponent();
        }
    }
}
