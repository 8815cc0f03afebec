using AlviVel.Mobile.UI.PageModels;

namespace AlviVel.Mobile.UI.ViewModels
{
    /// <summary>
    /// Base for view models. It reuses the page-model plumbing from AlviVelPageModel.
    /// </summary>
    public abstract class ViewModel : AlviVelPageModel
    {
        protected ViewModel()
        {
        }
    }
}
