/*
 * Page model for the dog section tabbed page that adds nothing to BasePageModel.
 */
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels.Dogs
{
    public class SectionTabbedPageModel : BasePageModel
    {
        public SectionTabbedPageModel()
        {
        }
    }
}
