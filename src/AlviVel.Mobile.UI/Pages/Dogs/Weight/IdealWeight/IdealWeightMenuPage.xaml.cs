/*
 * Code-behind typed to IdealWeightMenuPageModel; its constructor only loads the page's compiled
 * XAML.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight.IdealWeight
{
    public partial class IdealWeightMenuPage : AlviVelBasePage<IdealWeightMenuPageModel>
    {
        public IdealWeightMenuPage()
        {
            InitializeComponent();
        }
    }
}
