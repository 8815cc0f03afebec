using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Library.Pages
{
    /// <summary>
    /// Base of the views that show one step of a component page. The template selector gives
    /// each view the page it is shown on, and subclasses hear of it through OnPageChange.
    /// </summary>
    public class ComponentContentBaseView : ContentView
    {
        public static readonly BindableProperty PageProperty = BindableProperty.Create(
            nameof(Page),
            typeof(ComponentPage),
            typeof(ComponentContentBaseView),
            null,
            propertyChanged: (bindable, oldValue, newValue) => ((ComponentContentBaseView)bindable).OnPageChange(bindable, (ComponentPage)newValue));

        public ComponentPage Page
        {
            get => (ComponentPage)GetValue(PageProperty);
            set => SetValue(PageProperty, value);
        }

        /// <summary>
        /// Called when the view is given the page it is shown on.
        /// </summary>
        protected virtual void OnPageChange(BindableObject parentObject, ComponentPage page)
        {
        }
    }
}
