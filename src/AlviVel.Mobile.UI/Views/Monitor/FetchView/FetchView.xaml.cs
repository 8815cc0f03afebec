/*
 * Code-behind for a compiled XAML view; the constructor only loads its markup.
 */
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.UI.DataTemplateSelectors;

namespace AlviVel.Mobile.UI.Views.Monitor.FetchView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FetchView
    {
        public FetchView()
        {
            // Creates the controls declared in the paired XAML file.
            InitializeComponent();
        }
    }
}
