using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls.Modal
{
    /// <summary>
    /// The block of buttons at the foot of a modal. Its spacing and margins come from the styles in Theme/Library/Modal.xaml.
    /// </summary>
    public class ModalButtonSection : StackLayout
    {
    }
}
