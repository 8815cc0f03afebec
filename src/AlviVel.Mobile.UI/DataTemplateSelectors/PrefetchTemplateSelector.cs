/*
 * Chooses a template for the prefetch status. In progress, phone offline and failed server check
 * each get their own template, and anything else shows the in-progress template.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AlviVel.Mobile.UI.Services.Gatekeeper;

namespace AlviVel.Mobile.UI.DataTemplateSelectors
{
    [Preserve]
    public class PrefetchTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InProgressTemplate { get; set; }
        public DataTemplate OfflineTemplate { get; set; }
        public DataTemplate CheckFailedTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // Items that are not a PrefetchStatus, including null, skip the switch.
            if (item is PrefetchStatus prefetchStatus)
            {
                switch (prefetchStatus)
                {
                    case PrefetchStatus.InProgress: return InProgressTemplate;
                    case PrefetchStatus.PhoneOffline: return OfflineTemplate;
                    case PrefetchStatus.FailedToCheckServer: return CheckFailedTemplate;
                }
            }

            // Reached by non-PrefetchStatus items, by null and by enum values with no case above,
            // so any unknown state looks like a check still in progress rather than throwing.
            return InProgressTemplate;
        }
    }
}
