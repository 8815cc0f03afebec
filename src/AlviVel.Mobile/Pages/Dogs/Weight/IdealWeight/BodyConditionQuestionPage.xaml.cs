/*
 * Xamarin.Forms page tied to BodyConditionQuestionPageModel through the generic base page; its
 * constructor just loads the XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlviVel.Mobile.PageModels.Dogs.Weight.IdealWeight;

namespace AlviVel.Mobile.Pages.Dogs.Weight.IdealWeight
{
	public partial class BodyConditionQuestionPage : AlviVelBasePage<BodyConditionQuestionPageModel>
    {
        public BodyConditionQuestionPage() : base()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
