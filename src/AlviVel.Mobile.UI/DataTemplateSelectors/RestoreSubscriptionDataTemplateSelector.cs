/*
 * Chooses the restore subscription view for the page's current state. Anything the selector does
 * not recognise falls back to the landing template.
 */
using AlviVel.Mobile.UI.ViewModels.Subscription.Restore;

using Xamarin.Forms;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    public class RestoreSubscriptionDataTemplateSelector
        : DataTemplateSelector
    {
        #region Public Props

        /// <summary>
        ///     The landing template
        /// </summary>
        public DataTemplate LandingTemplate { get; set; }

        /// <summary>
        ///     The success template
        /// </summary>
        public DataTemplate SuccessTemplate { get; set; }

        /// <summary>
        ///     The failure template
        /// </summary>
        public DataTemplate FailureTemplate { get; set; }

        #endregion

        #region Overrides of DataTemplateSelector

        /// <inheritdoc />
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Landing is the default, so null, items that are not a RestorePageState, and enum
            // values without an arm all get it instead of causing an exception.
            DataTemplate template = LandingTemplate;

            if (item is RestorePageState pageState)
            {
                // A template property left unset yields null for its state.
                template = pageState switch
                {
                    RestorePageState.Landing => LandingTemplate,
                    RestorePageState.Success => SuccessTemplate,
                    RestorePageState.Failed => FailureTemplate,
                    _ => template
                };
            }

            return template;
        }

        #endregion
    }
}
