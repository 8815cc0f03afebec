/*
 * Code-behind for a Xamarin.Forms page whose generic base page is typed with
 * IdealWeightMenuPageModel.
 */
using Xamarin.Forms;

namespace AlviVel.Mobile.Pages.Dogs.Weight.IdealWeight
{
    public partial class IdealWeightMenuPage : AlviVelBasePage<PageModels.Dogs.Weight.IdealWeight.IdealWeightMenuPageModel>
    {
        public IdealWeightMenuPage()
        {
            // Builds the XAML-defined controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
