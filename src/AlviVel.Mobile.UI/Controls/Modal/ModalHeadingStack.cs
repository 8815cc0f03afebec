using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls.Modal
{
    /// <summary>
    /// The heading block at the top of a modal. Its spacing and margins come from the styles in Theme/Library/Modal.xaml.
    /// </summary>
    public class ModalHeadingStack : StackLayout
    {
    }
}
