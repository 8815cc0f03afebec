/*
 * Code-behind for a compiled-XAML ComponentPage whose only behavior is loading its markup.
 */
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Pages.Dogs.Profile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileComponentPage : Views.Library.Pages.ComponentPage
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in the paired XAML file.
        /// </summary>
        public ProfileComponentPage() =>
            InitializeComponent();
    }
}
