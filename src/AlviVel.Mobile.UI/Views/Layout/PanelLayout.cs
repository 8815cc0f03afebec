using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Layout
{
    /// <summary>
    /// A rounded, bordered panel; its look comes from the implicit style in Theme/Library/Block.xaml.
    /// </summary>
    public class PanelLayout : Frame
    {
    }
}
