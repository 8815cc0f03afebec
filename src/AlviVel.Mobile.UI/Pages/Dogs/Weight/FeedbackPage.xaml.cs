/*
 * Pairs this page's XAML layout with FeedbackPageModel through the generic base page.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Weight;

namespace AlviVel.Mobile.UI.Pages.Dogs.Weight
{
    public partial class FeedbackPage : AlviVelBasePage<FeedbackPageModel>
    {
        /// <summary>
        /// InitializeComponent builds the controls declared in the XAML markup.
        /// </summary>
        public FeedbackPage()
        { InitializeComponent(); }
    }
}
