/*
 * Supplies the summary tab's text as static properties, each asking a lazily created
 * ResourceManager for the entry named after the property. Every lookup uses the shared Culture,
 * falling back to the current UI culture when it is null. A missing entry comes back as null
 * rather than an exception.
 */
using System.Globalization;
using System.Resources;

namespace AlviVel.Mobile.UI.Resources
{
    /// <summary>
    /// The localised strings of the summary tab, read from SummaryResources.resx.
    /// </summary>
    public static class SummaryResources
    {
        private static ResourceManager _resourceManager;

        /// <summary>
        /// Created on first use and reused afterwards. The base name must match the embedded resx's
        /// manifest name, or the first lookup throws MissingManifestResourceException.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("AlviVel.Mobile.UI.Resources.SummaryResources", typeof(SummaryResources).Assembly);

        /// <summary>
        /// The culture to look strings up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Returned exactly as stored. Any number of days is filled in by the caller, since this
        /// class does no formatting.
        /// </summary>
        public static string ActivityPanelTabFilterNDays => ResourceManager.GetString(nameof(ActivityPanelTabFilterNDays), Culture);

        public static string ActivityPanelTabFilterOfAllTime => ResourceManager.GetString(nameof(ActivityPanelTabFilterOfAllTime), Culture);

        public static string ActivityPanelTabTitleAverageDay => ResourceManager.GetString(nameof(ActivityPanelTabTitleAverageDay), Culture);

        public static string ActivityPanelTabTitleBestDay => ResourceManager.GetString(nameof(ActivityPanelTabTitleBestDay), Culture);

        /// <summary>
        /// Five separate activity keys follow. Each is an independent lookup, so renaming one of
        /// these properties breaks only that key's match with the resx.
        /// </summary>
        public static string ActivityPlaying => ResourceManager.GetString(nameof(ActivityPlaying), Culture);

        public static string ActivityPottering => ResourceManager.GetString(nameof(ActivityPottering), Culture);

        public static string ActivityResting => ResourceManager.GetString(nameof(ActivityResting), Culture);

        public static string ActivityRunning => ResourceManager.GetString(nameof(ActivityRunning), Culture);

        public static string ActivityWalking => ResourceManager.GetString(nameof(ActivityWalking), Culture);

        public static string DistancePanelInvalidAlviVel => ResourceManager.GetString(nameof(DistancePanelInvalidAlviVel), Culture);

        public static string DistancePanelNoAlviVel => ResourceManager.GetString(nameof(DistancePanelNoAlviVel), Culture);

        public static string DistancePanelTotalDistance => ResourceManager.GetString(nameof(DistancePanelTotalDistance), Culture);

        public static string SummaryAverageNonDataBottom => ResourceManager.GetString(nameof(SummaryAverageNonDataBottom), Culture);

        public static string SummaryBestNonDataBottom => ResourceManager.GetString(nameof(SummaryBestNonDataBottom), Culture);

        public static string SummaryNonDataHeading => ResourceManager.GetString(nameof(SummaryNonDataHeading), Culture);

        /// <summary>
        /// Because the key is taken from nameof, this property and its resx entry must be renamed
        /// together.
        /// </summary>
        public static string SummaryPageTitle => ResourceManager.GetString(nameof(SummaryPageTitle), Culture);
    }
}
