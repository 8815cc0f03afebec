/*
 * Pairs a markup-built page with BodyConditionQuestionPageModel through the base page's type
 * argument, adding no logic of its own.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight.IdealWeight
{
    public partial class BodyConditionQuestionPage : AlviVelBasePage<BodyConditionQuestionPageModel>
    {
        public BodyConditionQuestionPage()
        {
            // Builds the controls declared in the page's markup.
            InitializeComponent();
        }
    }
}
