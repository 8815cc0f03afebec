using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Behaviours
{
    /// <summary>
    /// Labels elements for UI tests and for accessibility. Test ids become automation ids only in
    /// test mode; accessibility names are always applied.
    /// </summary>
    public static class Descriptor
    {
        /// <summary>
        /// Set once at start-up from the app's config.
        /// </summary>
        public static bool TestMode { get; set; }

        /// <summary>
        /// The name a screen reader announces for the element; bindable, so it can follow the
        /// element's binding context.
        /// </summary>
        public static readonly BindableProperty AccessibilityNameProperty = BindableProperty.CreateAttached(
            "AccessibilityName",
            typeof(string),
            typeof(Descriptor),
            null,
            propertyChanged: (bindable, oldValue, newValue) => AutomationProperties.SetName(bindable, (string)newValue));

        public static string GetAccessibilityName(BindableObject bindable) =>
            (string)bindable.GetValue(AccessibilityNameProperty);

        public static void SetAccessibilityName(BindableObject bindable, string value) =>
            bindable.SetValue(AccessibilityNameProperty, value);

        /// <summary>
        /// In test mode, gives the element the id as its automation id. An element keeps the
        /// first automation id it was given.
        /// </summary>
        public static void SetTestId(this Element element, string testId)
        {
            if (TestMode && element.AutomationId == null)
            {
                element.AutomationId = testId;
            }
        }

        public static void SetAccessibilityName(this Element element, string name) =>
            element.SetValue(AccessibilityNameProperty, name);
    }
}
