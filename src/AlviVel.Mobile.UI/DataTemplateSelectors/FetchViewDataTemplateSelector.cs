/*
 * Chooses between the compatibility-mode and the default fetch view template. It ignores the bound
 * item and asks IFetchViewCompatibilityChecker again on every selection.
 */
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Services.FeatureLock;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    [Preserve]
    public class FetchViewDataTemplateSelector : DataTemplateSelector
    {
        private readonly IFetchViewCompatibilityChecker _fetchViewCompatibilityChecker;

        /// <summary>
        /// The parameterless constructor lets XAML create the selector. It resolves the checker
        /// through StaticServiceProvider, so the checker must already be registered when the
        /// selector is built.
        /// </summary>
        public FetchViewDataTemplateSelector()
            : this(StaticServiceProvider.GetRequiredService<IFetchViewCompatibilityChecker>())
        {
        }

        /// <summary>
        /// Takes the checker directly, so code can supply its own instance without going through
        /// StaticServiceProvider.
        /// </summary>
        public FetchViewDataTemplateSelector(IFetchViewCompatibilityChecker fetchViewCompatibilityChecker)
        {
            _fetchViewCompatibilityChecker = fetchViewCompatibilityChecker;
        }

        public DataTemplate CompatibilityModeFetchView { get; set; }
        public DataTemplate DefaultFetchView { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The answer is not cached, so a change in the checker's result takes effect the next
            // time a template is chosen.
            return _fetchViewCompatibilityChecker.UseCompatibilityView() ? CompatibilityModeFetchView : DefaultFetchView;
        }
    }
}
