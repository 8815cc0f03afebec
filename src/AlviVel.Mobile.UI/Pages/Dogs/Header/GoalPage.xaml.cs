/*
 * Code-behind for a XAML page whose base class is typed on GoalPageModel; it only builds its
 * markup.
 */
using AlviVel.Mobile.UI.PageModels.Dogs.Header;

namespace AlviVel.Mobile.UI.Pages.Dogs.Header
{
    public partial class GoalPage : AlviVelBasePage<GoalPageModel>
    {
        #region Constructors

        public GoalPage()
        {
            // Loads the controls declared in the page's XAML, so they exist once construction
            // finishes.
            InitializeComponent();
        }

        #endregion Constructors
    }
}
