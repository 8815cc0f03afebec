/*
 * Declares a XAML page typed to PointsPageModel through its generic base page; the constructor
 * only loads its markup.
 */
namespace AlviVel.Mobile.Pages.Dogs.Points
{
    public partial class PointsPage 
        : AlviVelBasePage<PageModels.Dogs.Points.PointsPageModel>
    {
        /// <summary>
        /// Initialise this instance.
        /// </summary>
        public PointsPage()
        {
            // Builds the controls declared in the page's XAML, so named elements are unset before
            // this call.
            InitializeComponent();
        }
    }
}
