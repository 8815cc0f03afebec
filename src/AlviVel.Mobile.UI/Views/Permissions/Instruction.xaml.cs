/*
 * Code-behind for a SegmentedLabel subclass whose settings come from compiled XAML.
 */
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Controls.SegmentedLabel;

namespace AlviVel.Mobile.UI.Views.Permissions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Instruction : SegmentedLabel
    {
        public Instruction()
        {
            // Applies the XAML after the SegmentedLabel base constructor has run.
            InitializeComponent();
        }
    }
}
