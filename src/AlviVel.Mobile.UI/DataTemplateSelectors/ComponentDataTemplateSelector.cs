/*
 * Base for selectors that map a component view model to a template and attach the hosting
 * ComponentPage to it. OnSelectTemplate casts the item, asks the subclass's
 * GetDataTemplateForComponentPageModel for a template, then sets the page found by
 * FindComponentPage on that template.
 */
using Xamarin.Forms;
using AlviVel.Mobile.UI.Views.Library.Pages;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public abstract class ComponentDataTemplateSelector : DataTemplateSelector
    {
        protected abstract DataTemplate GetDataTemplateForComponentPageModel(ComponentContentBaseViewModel componentViewModel);

        /// <summary>
        /// Walks up the Parent chain from the container until it finds a ComponentPage. Returns
        /// null when the chain runs out or reaches something that is not an Element.
        /// </summary>
        protected ComponentPage FindComponentPage(BindableObject container) => container switch
        {
            ComponentPage componentPage => componentPage,
            Element element => FindComponentPage(element.Parent),
            _ => null
        };

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var dataTemplate = GetDataTemplateForComponentPageModel((ComponentContentBaseViewModel)item);
            // A subclass may return the same template instance for many items, so each selection
            // overwrites this page value on that shared instance.
            dataTemplate.SetValue(ComponentContentBaseView.PageProperty, FindComponentPage(container));

            return dataTemplate;
        }
    }
}
