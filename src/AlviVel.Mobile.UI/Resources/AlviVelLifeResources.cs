/*
 * Exposes the strings of one embedded resource table as static properties, each a live lookup
 * keyed by its own name. A single ResourceManager is built on first use and shared by every
 * property. The settable Culture is passed on each lookup, so changing it alters what the next
 * read returns and nothing needs clearing. Every string comes back exactly as stored: no
 * formatting, joining or choice between variants happens here, so callers handle those.
 */
using System.Globalization;
using System.Resources;

namespace AlviVel.Mobile.UI.Resources
{
    /// <summary>
    /// The localised strings of the AlviVel Life membership and subscription pages, read from AlviVelLifeResources.resx.
    /// </summary>
    public static class AlviVelLifeResources
    {
        /// <summary>
        /// Backing field for the lazily built manager; it is null until ResourceManager is first
        /// read, and this class never resets it.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The first read creates the manager with ??=, which takes no lock, so two threads reading
        /// at once may each build one; both use the same base name and assembly, so either serves.
        /// The base name must equal the embedded resource's manifest name, which is the namespace
        /// path plus the file name without .resx. If it does not, GetString throws
        /// MissingManifestResourceException instead of returning a string.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("AlviVel.Mobile.UI.Resources.AlviVelLifeResources", typeof(AlviVelLifeResources).Assembly);

        /// <summary>
        /// The culture to look strings up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Like every property below, this passes its own name through nameof as the resource key.
        /// Renaming a property therefore changes the key it asks for, and the resx entry must be
        /// renamed to match. A key the table lacks makes GetString return null rather than throw.
        /// </summary>
        public static string AccessOtherPerks => ResourceManager.GetString(nameof(AccessOtherPerks), Culture);

        /// <summary>
        /// Returned as stored; any value shown alongside this text is added by whoever reads it,
        /// not here.
        /// </summary>
        public static string AmountPerMonth => ResourceManager.GetString(nameof(AmountPerMonth), Culture);

        public static string AvailableOnlyToUKUsers => ResourceManager.GetString(nameof(AvailableOnlyToUKUsers), Culture);

        public static string BookVideoVetCall => ResourceManager.GetString(nameof(BookVideoVetCall), Culture);

        public static string ContactUs => ResourceManager.GetString(nameof(ContactUs), Culture);

        public static string CurrentSubscription => ResourceManager.GetString(nameof(CurrentSubscription), Culture);

        public static string DogNumber => ResourceManager.GetString(nameof(DogNumber), Culture);

        public static string FindOutMore => ResourceManager.GetString(nameof(FindOutMore), Culture);

        public static string InsuranceMembershipPanelText => ResourceManager.GetString(nameof(InsuranceMembershipPanelText), Culture);

        /// <summary>
        /// The carousel strings come in numbered Heading and Content pairs, 1 to 6, and each is
        /// read on its own. A seventh slide would need two new resx keys and two new properties
        /// with exactly matching names.
        /// </summary>
        public static string JoinNowCarousel1Content => ResourceManager.GetString(nameof(JoinNowCarousel1Content), Culture);

        public static string JoinNowCarousel1Heading => ResourceManager.GetString(nameof(JoinNowCarousel1Heading), Culture);

        public static string JoinNowCarousel2Content => ResourceManager.GetString(nameof(JoinNowCarousel2Content), Culture);

        public static string JoinNowCarousel2Heading => ResourceManager.GetString(nameof(JoinNowCarousel2Heading), Culture);

        public static string JoinNowCarousel3Content => ResourceManager.GetString(nameof(JoinNowCarousel3Content), Culture);

        public static string JoinNowCarousel3Heading => ResourceManager.GetString(nameof(JoinNowCarousel3Heading), Culture);

        public static string JoinNowCarousel4Content => ResourceManager.GetString(nameof(JoinNowCarousel4Content), Culture);

        public static string JoinNowCarousel4Heading => ResourceManager.GetString(nameof(JoinNowCarousel4Heading), Culture);

        public static string JoinNowCarousel5Content => ResourceManager.GetString(nameof(JoinNowCarousel5Content), Culture);

        public static string JoinNowCarousel5Heading => ResourceManager.GetString(nameof(JoinNowCarousel5Heading), Culture);

        public static string JoinNowCarousel6Content => ResourceManager.GetString(nameof(JoinNowCarousel6Content), Culture);

        public static string JoinNowCarousel6Heading => ResourceManager.GetString(nameof(JoinNowCarousel6Heading), Culture);

        /// <summary>
        /// Read independently of every other JoinNow key; this class links no error strings
        /// together.
        /// </summary>
        public static string JoinNowCompletionErrorBody2 => ResourceManager.GetString(nameof(JoinNowCompletionErrorBody2), Culture);

        public static string JoinNowPurchaseMadeSubheading => ResourceManager.GetString(nameof(JoinNowPurchaseMadeSubheading), Culture);

        public static string JoinNowPurchaseWaitingHeading => ResourceManager.GetString(nameof(JoinNowPurchaseWaitingHeading), Culture);

        public static string JoinNowRestoreText => ResourceManager.GetString(nameof(JoinNowRestoreText), Culture);

        public static string JoinNowTermsAndConditionsLink => ResourceManager.GetString(nameof(JoinNowTermsAndConditionsLink), Culture);

        /// <summary>
        /// JoinPageAllYourDogs, JoinPageBothYourDogs, JoinPageJustThisDog and JoinPageOneDog are
        /// four separate keys. No logic here selects among them, so picking one is left to the
        /// reader.
        /// </summary>
        public static string JoinPageAllYourDogs => ResourceManager.GetString(nameof(JoinPageAllYourDogs), Culture);

        public static string JoinPageBothYourDogs => ResourceManager.GetString(nameof(JoinPageBothYourDogs), Culture);

        public static string JoinPageJustThisDog => ResourceManager.GetString(nameof(JoinPageJustThisDog), Culture);

        public static string JoinPageOneDog => ResourceManager.GetString(nameof(JoinPageOneDog), Culture);

        public static string LearnMore => ResourceManager.GetString(nameof(LearnMore), Culture);

        public static string ManageMembership => ResourceManager.GetString(nameof(ManageMembership), Culture);

        /// <summary>
        /// The ManageSubscription strings are grouped by the state named in each key (Failed,
        /// Loading and so on). Each heading, subheading and body is its own lookup.
        /// </summary>
        public static string ManageSubscriptionDogsOnYourSubscription => ResourceManager.GetString(nameof(ManageSubscriptionDogsOnYourSubscription), Culture);

        public static string ManageSubscriptionFailedBody => ResourceManager.GetString(nameof(ManageSubscriptionFailedBody), Culture);

        public static string ManageSubscriptionFailedHeading => ResourceManager.GetString(nameof(ManageSubscriptionFailedHeading), Culture);

        public static string ManageSubscriptionFailedSubheading => ResourceManager.GetString(nameof(ManageSubscriptionFailedSubheading), Culture);

        public static string ManageSubscriptionLoadingButtonOverlayBody => ResourceManager.GetString(nameof(ManageSubscriptionLoadingButtonOverlayBody), Culture);

        public static string ManageSubscriptionLoadingButtonOverlayHeading => ResourceManager.GetString(nameof(ManageSubscriptionLoadingButtonOverlayHeading), Culture);

        public static string ManageSubscriptionLoadingHeading => ResourceManager.GetString(nameof(ManageSubscriptionLoadingHeading), Culture);

        public static string ManageSubscriptionLoadingSubheading => ResourceManager.GetString(nameof(ManageSubscriptionLoadingSubheading), Culture);

        /// <summary>
        /// Plural and Singular are separate keys, and this class does not choose between them;
        /// whoever reads them must pick one by the number of dogs.
        /// </summary>
        public static string ManageSubscriptionNumberOfDogsPlural => ResourceManager.GetString(nameof(ManageSubscriptionNumberOfDogsPlural), Culture);

        public static string ManageSubscriptionNumberOfDogsSingular => ResourceManager.GetString(nameof(ManageSubscriptionNumberOfDogsSingular), Culture);

        public static string ManageSubscriptionRestoreText => ResourceManager.GetString(nameof(ManageSubscriptionRestoreText), Culture);

        /// <summary>
        /// The three numbered ManagedByOtherAccount texts are independent keys, so the order they
        /// appear in is decided where they are read.
        /// </summary>
        public static string ManagedByOtherAccountText1 => ResourceManager.GetString(nameof(ManagedByOtherAccountText1), Culture);

        public static string ManagedByOtherAccountText2 => ResourceManager.GetString(nameof(ManagedByOtherAccountText2), Culture);

        public static string ManagedByOtherAccountText3 => ResourceManager.GetString(nameof(ManagedByOtherAccountText3), Culture);

        public static string MemberSince => ResourceManager.GetString(nameof(MemberSince), Culture);

        public static string OutsideUKParagraph1 => ResourceManager.GetString(nameof(OutsideUKParagraph1), Culture);

        public static string OutsideUKParagraph2 => ResourceManager.GetString(nameof(OutsideUKParagraph2), Culture);

        public static string PerksPageTitle => ResourceManager.GetString(nameof(PerksPageTitle), Culture);

        /// <summary>
        /// PluralDogButtonText and SingularDogButtonText are parallel keys with no selection logic
        /// here; the count that decides between them belongs to the caller.
        /// </summary>
        public static string PluralDogButtonText => ResourceManager.GetString(nameof(PluralDogButtonText), Culture);

        public static string PointsListEmptyItem => ResourceManager.GetString(nameof(PointsListEmptyItem), Culture);

        public static string PointsToSpend => ResourceManager.GetString(nameof(PointsToSpend), Culture);

        public static string PricePerMonth => ResourceManager.GetString(nameof(PricePerMonth), Culture);

        /// <summary>
        /// The ProfilePage strings come in AppleId and GoogleAccount variants of each message.
        /// Choosing by platform or account type does not happen in this class.
        /// </summary>
        public static string ProfilePageKnownAppleId => ResourceManager.GetString(nameof(ProfilePageKnownAppleId), Culture);

        public static string ProfilePageKnownGoogleAccount => ResourceManager.GetString(nameof(ProfilePageKnownGoogleAccount), Culture);

        public static string ProfilePageNonPPLButtonText => ResourceManager.GetString(nameof(ProfilePageNonPPLButtonText), Culture);

        public static string ProfilePageNonPPLTitle => ResourceManager.GetString(nameof(ProfilePageNonPPLTitle), Culture);

        public static string ProfilePagePortalContentText => ResourceManager.GetString(nameof(ProfilePagePortalContentText), Culture);

        public static string ProfilePageSignInToManageSubscriptionAppleId => ResourceManager.GetString(nameof(ProfilePageSignInToManageSubscriptionAppleId), Culture);

        public static string ProfilePageSignInToManageSubscriptionGoogleAccount => ResourceManager.GetString(nameof(ProfilePageSignInToManageSubscriptionGoogleAccount), Culture);

        public static string ProfilePageUnknownAppleId => ResourceManager.GetString(nameof(ProfilePageUnknownAppleId), Culture);

        public static string ProfilePageUnknownGoogleAccount => ResourceManager.GetString(nameof(ProfilePageUnknownGoogleAccount), Culture);

        public static string RemoveDogToEnable => ResourceManager.GetString(nameof(RemoveDogToEnable), Culture);

        public static string RestoreFailedAlertAcknowledgement => ResourceManager.GetString(nameof(RestoreFailedAlertAcknowledgement), Culture);

        public static string RestoreFailedAlertText => ResourceManager.GetString(nameof(RestoreFailedAlertText), Culture);

        public static string RestoreFailedAlertTitle => ResourceManager.GetString(nameof(RestoreFailedAlertTitle), Culture);

        public static string RestoreSubscriptionButtonText => ResourceManager.GetString(nameof(RestoreSubscriptionButtonText), Culture);

        public static string RestoreSubscriptionLinkText => ResourceManager.GetString(nameof(RestoreSubscriptionLinkText), Culture);

        /// <summary>
        /// Each restore page key names its state (Landing, Waiting, Success or Failure) and its
        /// role: heading, subheading or a numbered body line. Each is read on its own, so showing a
        /// state's set together is the page's job.
        /// </summary>
        public static string RestoreSubscriptionPageFailureBody1 => ResourceManager.GetString(nameof(RestoreSubscriptionPageFailureBody1), Culture);

        public static string RestoreSubscriptionPageFailureBody2 => ResourceManager.GetString(nameof(RestoreSubscriptionPageFailureBody2), Culture);

        public static string RestoreSubscriptionPageFailureBody3 => ResourceManager.GetString(nameof(RestoreSubscriptionPageFailureBody3), Culture);

        public static string RestoreSubscriptionPageFailureSubheading => ResourceManager.GetString(nameof(RestoreSubscriptionPageFailureSubheading), Culture);

        public static string RestoreSubscriptionPageLandingBody1 => ResourceManager.GetString(nameof(RestoreSubscriptionPageLandingBody1), Culture);

        public static string RestoreSubscriptionPageLandingBody2 => ResourceManager.GetString(nameof(RestoreSubscriptionPageLandingBody2), Culture);

        public static string RestoreSubscriptionPageLandingHeading => ResourceManager.GetString(nameof(RestoreSubscriptionPageLandingHeading), Culture);

        public static string RestoreSubscriptionPageLandingSubheading => ResourceManager.GetString(nameof(RestoreSubscriptionPageLandingSubheading), Culture);

        public static string RestoreSubscriptionPageRestoreButton => ResourceManager.GetString(nameof(RestoreSubscriptionPageRestoreButton), Culture);

        public static string RestoreSubscriptionPageSuccessBody1 => ResourceManager.GetString(nameof(RestoreSubscriptionPageSuccessBody1), Culture);

        public static string RestoreSubscriptionPageSuccessBody2 => ResourceManager.GetString(nameof(RestoreSubscriptionPageSuccessBody2), Culture);

        public static string RestoreSubscriptionPageSuccessHeading => ResourceManager.GetString(nameof(RestoreSubscriptionPageSuccessHeading), Culture);

        public static string RestoreSubscriptionPageSuccessSubheading => ResourceManager.GetString(nameof(RestoreSubscriptionPageSuccessSubheading), Culture);

        public static string RestoreSubscriptionPageWaitingSubheading => ResourceManager.GetString(nameof(RestoreSubscriptionPageWaitingSubheading), Culture);

        public static string SingularDogButtonText => ResourceManager.GetString(nameof(SingularDogButtonText), Culture);

        /// <summary>
        /// The fallback header and its two text lines are three lookups; nothing here decides when
        /// a fallback is shown.
        /// </summary>
        public static string StatusViewFallbackHeader => ResourceManager.GetString(nameof(StatusViewFallbackHeader), Culture);

        public static string StatusViewFallbackText1 => ResourceManager.GetString(nameof(StatusViewFallbackText1), Culture);

        public static string StatusViewFallbackText2 => ResourceManager.GetString(nameof(StatusViewFallbackText2), Culture);

        /// <summary>
        /// The StopSubscription strings are separate keys, even where they plainly form one screen
        /// of title, subtitle and paragraphs.
        /// </summary>
        public static string StopMySubscription => ResourceManager.GetString(nameof(StopMySubscription), Culture);

        public static string StopSubscriptionContactAlviVel => ResourceManager.GetString(nameof(StopSubscriptionContactAlviVel), Culture);

        public static string StopSubscriptionParagraph1 => ResourceManager.GetString(nameof(StopSubscriptionParagraph1), Culture);

        public static string StopSubscriptionParagraph2 => ResourceManager.GetString(nameof(StopSubscriptionParagraph2), Culture);

        public static string StopSubscriptionSubtitle => ResourceManager.GetString(nameof(StopSubscriptionSubtitle), Culture);

        public static string StopSubscriptionTitle => ResourceManager.GetString(nameof(StopSubscriptionTitle), Culture);

        public static string SubscriptionReference => ResourceManager.GetString(nameof(SubscriptionReference), Culture);

        public static string UnrecognisedOriginDescription => ResourceManager.GetString(nameof(UnrecognisedOriginDescription), Culture);

        public static string UpgradeDowngrade => ResourceManager.GetString(nameof(UpgradeDowngrade), Culture);

        public static string UpgradeMySubscription => ResourceManager.GetString(nameof(UpgradeMySubscription), Culture);

        public static string VisitPrizeStore => ResourceManager.GetString(nameof(VisitPrizeStore), Culture);

        /// <summary>
        /// Adding a string needs a resx entry and a property here with exactly the same name,
        /// because the nameof key is the only link between them.
        /// </summary>
        public static string YourSubscription => ResourceManager.GetString(nameof(YourSubscription), Culture);
    }
}
