using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Controls
{
    /// <summary>
    /// A stack of paragraphs; its spacing comes from the implicit style in Block.xaml.
    /// </summary>
    public class ParagraphStack : StackLayout
    {
    }
}
