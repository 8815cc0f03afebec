/*
 * Code-behind for a page whose generic base class ties it to BodyConditionResultsPageModel.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight.IdealWeight
{
    public partial class BodyConditionResultsPage : AlviVelBasePage<BodyConditionResultsPageModel>
    {
        /// <summary>
        /// The base constructor runs before InitializeComponent builds the XAML-defined view.
        /// </summary>
        public BodyConditionResultsPage() : base() => InitializeComponent();
    }
}
