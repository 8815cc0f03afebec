/*
 * Page typed to FetchNudgePageModel through its generic base; it only loads its markup.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Notifications;

namespace AlviVel.Mobile.UI.Pages.Dogs.Notifications
{
    public partial class FetchNudgePage : AlviVelBasePage<FetchNudgePageModel>
    {
        public FetchNudgePage()
        {
            // Builds the controls declared in the paired XAML file.
            this.InitializeComponent();
        }
    }
}
