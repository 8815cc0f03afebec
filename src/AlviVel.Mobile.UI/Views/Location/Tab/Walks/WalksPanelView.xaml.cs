/*
 * Code-behind for a XAML-defined content view, whose constructor only loads the layout declared in
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.ViewModels.Location.Walks;

namespace AlviVel.Mobile.UI.Views.Location.Tab.Walks
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class WalksPanelView : ContentView
  {
    public WalksPanelView()
    {
      // Builds the view's child elements from its XAML; without this call the view would stay
      // empty.
      InitializeComponent();
    }
  }
}
