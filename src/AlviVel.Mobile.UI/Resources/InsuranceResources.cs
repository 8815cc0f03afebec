/*
 * Supplies the insurance pages' text as static properties, one per entry in an embedded resource
 * set. Each property asks a lazily built ResourceManager for the entry whose key equals the
 * property's own name, passing the shared Culture. When Culture is null the lookup uses the
 * current thread's UI culture. Only the manager is kept, so each read repeats the lookup and
 * follows any change to Culture at once. One assignment to Culture changes the language of every
 * later read from any caller.
 */
using System.Globalization;
using System.Resources;

namespace AlviVel.Mobile.UI.Resources
{
    /// <summary>
    /// The localised strings of the insurance pages, read from InsuranceResources.resx.
    /// </summary>
    public static class InsuranceResources
    {
        /// <summary>
        /// Stays null until ResourceManager is first read, and nothing else in the class assigns
        /// it, so all the accessors below share the single manager created there.
        /// </summary>
        private static ResourceManager _resourceManager;

        /// <summary>
        /// The ??= creates the manager only while the field is still null, so its cost falls on the
        /// first string read rather than on type load. The base name must equal the manifest name
        /// of the embedded resources, built from the namespace path and the resx file name without
        /// its extension. If the resx is moved or renamed and this string is not changed to match,
        /// the first GetString throws MissingManifestResourceException because no neutral resources
        /// can be found. Passing this class's assembly makes the manager look for other cultures'
        /// satellite assemblies beside it.
        /// </summary>
        public static ResourceManager ResourceManager =>
            _resourceManager ??= new ResourceManager("AlviVel.Mobile.UI.Resources.InsuranceResources", typeof(InsuranceResources).Assembly);

        /// <summary>
        /// The culture to look strings up in; null means the current UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each call falls back from the requested culture to its parent and then to the neutral
        /// resources. It returns null rather than throwing when the key exists in none of them, so
        /// a missing resx entry reaches the caller as a null string.
        /// </summary>
        public static string AboutYourDog => ResourceManager.GetString(nameof(AboutYourDog), Culture);

        /// <summary>
        /// A separate key from AboutYourDog, so choosing the female wording is left to the caller;
        /// this class makes no choice between the two.
        /// </summary>
        public static string AboutYourDogFemale => ResourceManager.GetString(nameof(AboutYourDogFemale), Culture);

        /// <summary>
        /// The key comes from nameof, so renaming this property also renames the key it asks for.
        /// The matching resx entry has to be renamed at the same time, or the property starts
        /// returning null.
        /// </summary>
        public static string AlviVelInsuranceTitle => ResourceManager.GetString(nameof(AlviVelInsuranceTitle), Culture);

        /// <summary>
        /// GetString throws InvalidOperationException if the entry under this key holds something
        /// other than a string, such as a file reference. Every accessor here expects plain text
        /// entries.
        /// </summary>
        public static string BenefitPanelHeading => ResourceManager.GetString(nameof(BenefitPanelHeading), Culture);

        public static string BuyNow => ResourceManager.GetString(nameof(BuyNow), Culture);

        /// <summary>
        /// The Title, Subtitle and Description strings are three independent lookups, each reading
        /// Culture at the moment it runs. If Culture is reassigned between these reads, one screen
        /// can end up with text from two languages. Callers that change culture should do so before
        /// reading the set.
        /// </summary>
        public static string BuyPolicyStartDateDescription => ResourceManager.GetString(nameof(BuyPolicyStartDateDescription), Culture);

        public static string BuyPolicyStartDateSubtitle => ResourceManager.GetString(nameof(BuyPolicyStartDateSubtitle), Culture);

        public static string BuyPolicyStartDateTitle => ResourceManager.GetString(nameof(BuyPolicyStartDateTitle), Culture);

        /// <summary>
        /// Keys are matched with case sensitivity, so the resx entry must be spelled exactly
        /// Cancel. A generic word kept here is its own entry with its own translations, separate
        /// from any similar word in the other resource classes.
        /// </summary>
        public static string Cancel => ResourceManager.GetString(nameof(Cancel), Culture);

        public static string ChangeAlertPickDifferentDate => ResourceManager.GetString(nameof(ChangeAlertPickDifferentDate), Culture);

        public static string ConditionLimitPanelHeading => ResourceManager.GetString(nameof(ConditionLimitPanelHeading), Culture);

        public static string ContactDetailsTitle => ResourceManager.GetString(nameof(ContactDetailsTitle), Culture);

        public static string ContactUsButton => ResourceManager.GetString(nameof(ContactUsButton), Culture);

        public static string CorrectPostcodeButtonText => ResourceManager.GetString(nameof(CorrectPostcodeButtonText), Culture);

        public static string CoveredHeading => ResourceManager.GetString(nameof(CoveredHeading), Culture);

        public static string DeclarationAgree => ResourceManager.GetString(nameof(DeclarationAgree), Culture);

        public static string DeclarationHeading => ResourceManager.GetString(nameof(DeclarationHeading), Culture);

        public static string DeclarationSubheadingConfirm => ResourceManager.GetString(nameof(DeclarationSubheadingConfirm), Culture);

        /// <summary>
        /// Confirm and Reconfirm are two distinct keys. Which one is shown is decided by the
        /// caller, since neither property depends on the other.
        /// </summary>
        public static string DeclarationSubheadingReconfirm => ResourceManager.GetString(nameof(DeclarationSubheadingReconfirm), Culture);

        public static string DeclinedToQuoteText => ResourceManager.GetString(nameof(DeclinedToQuoteText), Culture);

        public static string DemandsAndNeeds => ResourceManager.GetString(nameof(DemandsAndNeeds), Culture);

        /// <summary>
        /// The six DirectDebit strings are read one by one, so a form showing all of them makes six
        /// lookups. After the first lookup for a culture, the rest are served from the resource set
        /// the manager keeps loaded for that culture.
        /// </summary>
        public static string DirectDebitAccountHolderName => ResourceManager.GetString(nameof(DirectDebitAccountHolderName), Culture);

        public static string DirectDebitAccountNumber => ResourceManager.GetString(nameof(DirectDebitAccountNumber), Culture);

        public static string DirectDebitGuarantee => ResourceManager.GetString(nameof(DirectDebitGuarantee), Culture);

        public static string DirectDebitInstruction => ResourceManager.GetString(nameof(DirectDebitInstruction), Culture);

        public static string DirectDebitSortCode => ResourceManager.GetString(nameof(DirectDebitSortCode), Culture);

        public static string DirectDebitTitle => ResourceManager.GetString(nameof(DirectDebitTitle), Culture);

        public static string DocumentsUnavailable => ResourceManager.GetString(nameof(DocumentsUnavailable), Culture);

        public static string EditDetailsWarningDescription => ResourceManager.GetString(nameof(EditDetailsWarningDescription), Culture);

        public static string EditDetailsWarningSubtitle => ResourceManager.GetString(nameof(EditDetailsWarningSubtitle), Culture);

        public static string EditDetailsWarningTitle => ResourceManager.GetString(nameof(EditDetailsWarningTitle), Culture);

        public static string EditDetailsWarningUnderstand => ResourceManager.GetString(nameof(EditDetailsWarningUnderstand), Culture);

        public static string EditDogProfileLink => ResourceManager.GetString(nameof(EditDogProfileLink), Culture);

        public static string ExcludedBreedViewHeading => ResourceManager.GetString(nameof(ExcludedBreedViewHeading), Culture);

        public static string FullPolicyWordingPanelDescription => ResourceManager.GetString(nameof(FullPolicyWordingPanelDescription), Culture);

        public static string FullPolicyWordingPanelTitle => ResourceManager.GetString(nameof(FullPolicyWordingPanelTitle), Culture);

        public static string GenerateInstantQuoteButtonText => ResourceManager.GetString(nameof(GenerateInstantQuoteButtonText), Culture);

        public static string GoToDogProfile => ResourceManager.GetString(nameof(GoToDogProfile), Culture);

        public static string InformationCheckSubtitle => ResourceManager.GetString(nameof(InformationCheckSubtitle), Culture);

        public static string InformationCheckTitle => ResourceManager.GetString(nameof(InformationCheckTitle), Culture);

        /// <summary>
        /// The numeric suffixes are part of the key names only. The order in which Paragraph1 and
        /// Paragraph2 appear on screen is set by whoever reads them, not by anything in this class.
        /// </summary>
        public static string InsurancePageOutsideUKHeading => ResourceManager.GetString(nameof(InsurancePageOutsideUKHeading), Culture);

        public static string InsurancePageOutsideUKParagraph1 => ResourceManager.GetString(nameof(InsurancePageOutsideUKParagraph1), Culture);

        public static string InsurancePageOutsideUKParagraph2 => ResourceManager.GetString(nameof(InsurancePageOutsideUKParagraph2), Culture);

        public static string LearnMoreBreakdownTitle => ResourceManager.GetString(nameof(LearnMoreBreakdownTitle), Culture);

        public static string LearnMoreCoInsuranceDue => ResourceManager.GetString(nameof(LearnMoreCoInsuranceDue), Culture);

        public static string LearnMoreExcessDue => ResourceManager.GetString(nameof(LearnMoreExcessDue), Culture);

        public static string LearnMoreModalTitle => ResourceManager.GetString(nameof(LearnMoreModalTitle), Culture);

        public static string LearnMoreMonthlyPayment => ResourceManager.GetString(nameof(LearnMoreMonthlyPayment), Culture);

        public static string ManagePolicyPanelContactUsText => ResourceManager.GetString(nameof(ManagePolicyPanelContactUsText), Culture);

        public static string MaxVetFeesPerYear => ResourceManager.GetString(nameof(MaxVetFeesPerYear), Culture);

        public static string MissingPostcodeDescription => ResourceManager.GetString(nameof(MissingPostcodeDescription), Culture);

        public static string MissingPostcodeSubHeading => ResourceManager.GetString(nameof(MissingPostcodeSubHeading), Culture);

        public static string MissingPostcodeTitle => ResourceManager.GetString(nameof(MissingPostcodeTitle), Culture);

        /// <summary>
        /// Only the key ending in 1 exists in this class. The suffix is simply part of the name the
        /// resx entry must carry.
        /// </summary>
        public static string NoMissingRatingFactorsText1 => ResourceManager.GetString(nameof(NoMissingRatingFactorsText1), Culture);

        public static string NoPolicyHeading => ResourceManager.GetString(nameof(NoPolicyHeading), Culture);

        /// <summary>
        /// Female and male wordings are kept as two separate keys. Picking between them is left to
        /// the code that shows the text.
        /// </summary>
        public static string NonPolicyHolderContentFemale => ResourceManager.GetString(nameof(NonPolicyHolderContentFemale), Culture);

        public static string NonPolicyHolderContentMale => ResourceManager.GetString(nameof(NonPolicyHolderContentMale), Culture);

        public static string PaymentPanelHeading => ResourceManager.GetString(nameof(PaymentPanelHeading), Culture);

        public static string PerMonth => ResourceManager.GetString(nameof(PerMonth), Culture);

        public static string PolicyActionsPanelTitle => ResourceManager.GetString(nameof(PolicyActionsPanelTitle), Culture);

        public static string PolicyActiveEndDateText => ResourceManager.GetString(nameof(PolicyActiveEndDateText), Culture);

        public static string PolicyActiveEndingTitle => ResourceManager.GetString(nameof(PolicyActiveEndingTitle), Culture);

        public static string PolicyActiveInsuredTitle => ResourceManager.GetString(nameof(PolicyActiveInsuredTitle), Culture);

        public static string PolicyActiveRenewalDateText => ResourceManager.GetString(nameof(PolicyActiveRenewalDateText), Culture);

        public static string PolicyDocumentsTitle => ResourceManager.GetString(nameof(PolicyDocumentsTitle), Culture);

        public static string PolicyEndedContent => ResourceManager.GetString(nameof(PolicyEndedContent), Culture);

        public static string PolicyEndedQuoteButtonText => ResourceManager.GetString(nameof(PolicyEndedQuoteButtonText), Culture);

        public static string PolicyEndedTitle => ResourceManager.GetString(nameof(PolicyEndedTitle), Culture);

        /// <summary>
        /// The value is returned exactly as stored in the resx. This class does no formatting, so
        /// anything to be substituted into it has to be done by the caller after reading.
        /// </summary>
        public static string PolicyNumberFormat => ResourceManager.GetString(nameof(PolicyNumberFormat), Culture);

        public static string PolicyReferenceHeading => ResourceManager.GetString(nameof(PolicyReferenceHeading), Culture);

        public static string PostCodeAlertSubTitle => ResourceManager.GetString(nameof(PostCodeAlertSubTitle), Culture);

        public static string PostCodeAlertTitle => ResourceManager.GetString(nameof(PostCodeAlertTitle), Culture);

        public static string PostEditWarningDescription => ResourceManager.GetString(nameof(PostEditWarningDescription), Culture);

        public static string PostEditWarningSubtitle => ResourceManager.GetString(nameof(PostEditWarningSubtitle), Culture);

        /// <summary>
        /// Three numbered keys form one alert's description. Each is looked up on its own, so a
        /// missing entry for one of them yields null for that piece while the others still resolve.
        /// </summary>
        public static string PostcodeAlertDescription1 => ResourceManager.GetString(nameof(PostcodeAlertDescription1), Culture);

        public static string PostcodeAlertDescription2 => ResourceManager.GetString(nameof(PostcodeAlertDescription2), Culture);

        public static string PostcodeAlertDescription3 => ResourceManager.GetString(nameof(PostcodeAlertDescription3), Culture);

        public static string PostcodeWarningDogsPostcode => ResourceManager.GetString(nameof(PostcodeWarningDogsPostcode), Culture);

        public static string PostcodeWarningUserPostcode => ResourceManager.GetString(nameof(PostcodeWarningUserPostcode), Culture);

        public static string PreAvailabilityDescription => ResourceManager.GetString(nameof(PreAvailabilityDescription), Culture);

        public static string PreAvailabilityHeading => ResourceManager.GetString(nameof(PreAvailabilityHeading), Culture);

        public static string PremiumProductName => ResourceManager.GetString(nameof(PremiumProductName), Culture);

        /// <summary>
        /// Button1 and Button2 are the keys for two labels. Which action each label belongs to is
        /// set where the alert is built.
        /// </summary>
        public static string PriceChangeAlertButton1 => ResourceManager.GetString(nameof(PriceChangeAlertButton1), Culture);

        public static string PriceChangeAlertButton2 => ResourceManager.GetString(nameof(PriceChangeAlertButton2), Culture);

        public static string PriceChangeAlertDescription => ResourceManager.GetString(nameof(PriceChangeAlertDescription), Culture);

        public static string PriceChangeAlertSubtitle => ResourceManager.GetString(nameof(PriceChangeAlertSubtitle), Culture);

        public static string PriceChangeAlertTitle => ResourceManager.GetString(nameof(PriceChangeAlertTitle), Culture);

        public static string ProviderDisclaimerSubtitle => ResourceManager.GetString(nameof(ProviderDisclaimerSubtitle), Culture);

        public static string ProviderDisclaimerTertiaryButtonText => ResourceManager.GetString(nameof(ProviderDisclaimerTertiaryButtonText), Culture);

        public static string ProviderDisclaimerTitle => ResourceManager.GetString(nameof(ProviderDisclaimerTitle), Culture);

        public static string PurchaseButtonText => ResourceManager.GetString(nameof(PurchaseButtonText), Culture);

        public static string PurchaseSuccessDescription => ResourceManager.GetString(nameof(PurchaseSuccessDescription), Culture);

        public static string PurchaseSuccessHeading => ResourceManager.GetString(nameof(PurchaseSuccessHeading), Culture);

        public static string PurchaseSuccessSubHeading => ResourceManager.GetString(nameof(PurchaseSuccessSubHeading), Culture);

        public static string PurchaseSuccessTextUnderSubheading => ResourceManager.GetString(nameof(PurchaseSuccessTextUnderSubheading), Culture);

        public static string QuoteFailureHeading => ResourceManager.GetString(nameof(QuoteFailureHeading), Culture);

        public static string QuoteLearnMoreText => ResourceManager.GetString(nameof(QuoteLearnMoreText), Culture);

        public static string QuotePackageConditionalDisclaimer => ResourceManager.GetString(nameof(QuotePackageConditionalDisclaimer), Culture);

        public static string QuotePackagePriceDisclaimer => ResourceManager.GetString(nameof(QuotePackagePriceDisclaimer), Culture);

        public static string QuoteReminderAnnualPremium => ResourceManager.GetString(nameof(QuoteReminderAnnualPremium), Culture);

        public static string QuoteReminderCoinsurancePayable => ResourceManager.GetString(nameof(QuoteReminderCoinsurancePayable), Culture);

        public static string QuoteReminderExcessPayable => ResourceManager.GetString(nameof(QuoteReminderExcessPayable), Culture);

        public static string QuoteReminderMonthlyPayment => ResourceManager.GetString(nameof(QuoteReminderMonthlyPayment), Culture);

        /// <summary>
        /// Two disclaimer keys sit side by side, one naming the extra fee and one without it.
        /// Choosing between them is up to the caller, as neither property checks anything.
        /// </summary>
        public static string QuoteReminderPremiumTaxAndPplFeeDisclaimer => ResourceManager.GetString(nameof(QuoteReminderPremiumTaxAndPplFeeDisclaimer), Culture);

        public static string QuoteReminderPremiumTaxDisclaimer => ResourceManager.GetString(nameof(QuoteReminderPremiumTaxDisclaimer), Culture);

        public static string QuoteReminderTitle => ResourceManager.GetString(nameof(QuoteReminderTitle), Culture);

        /// <summary>
        /// Each RatingFactor key labels one field. This class does not link them to any data, so
        /// which label goes with which value is decided where they are shown.
        /// </summary>
        public static string RatingFactorBreed => ResourceManager.GetString(nameof(RatingFactorBreed), Culture);

        public static string RatingFactorDateOfBirth => ResourceManager.GetString(nameof(RatingFactorDateOfBirth), Culture);

        public static string RatingFactorName => ResourceManager.GetString(nameof(RatingFactorName), Culture);

        public static string RatingFactorPostcode => ResourceManager.GetString(nameof(RatingFactorPostcode), Culture);

        public static string RatingFactorSex => ResourceManager.GetString(nameof(RatingFactorSex), Culture);

        public static string RatingFactorWarning => ResourceManager.GetString(nameof(RatingFactorWarning), Culture);

        public static string RevealInstantQuoteButtonText => ResourceManager.GetString(nameof(RevealInstantQuoteButtonText), Culture);

        /// <summary>
        /// A short, generic key name. The same case-sensitive matching and null-on-missing
        /// behaviour apply to it as to every other key here.
        /// </summary>
        public static string Schedule => ResourceManager.GetString(nameof(Schedule), Culture);

        public static string ScheduleDescription => ResourceManager.GetString(nameof(ScheduleDescription), Culture);

        public static string StandardProductName => ResourceManager.GetString(nameof(StandardProductName), Culture);

        public static string StartBuyJourneyDescription => ResourceManager.GetString(nameof(StartBuyJourneyDescription), Culture);

        public static string StartBuyJourneySubTitle => ResourceManager.GetString(nameof(StartBuyJourneySubTitle), Culture);

        public static string StartBuyJourneyTitle => ResourceManager.GetString(nameof(StartBuyJourneyTitle), Culture);

        public static string StartClaimButtonText => ResourceManager.GetString(nameof(StartClaimButtonText), Culture);

        public static string SummaryComponentHeading => ResourceManager.GetString(nameof(SummaryComponentHeading), Culture);

        public static string SummaryComponentSubHeading => ResourceManager.GetString(nameof(SummaryComponentSubHeading), Culture);

        public static string TechnicalProblemDescription => ResourceManager.GetString(nameof(TechnicalProblemDescription), Culture);

        public static string TermsChangeAlertAcceptTerms => ResourceManager.GetString(nameof(TermsChangeAlertAcceptTerms), Culture);

        public static string TermsChangeAlertInstruction => ResourceManager.GetString(nameof(TermsChangeAlertInstruction), Culture);

        public static string TermsChangeAlertSubtitle => ResourceManager.GetString(nameof(TermsChangeAlertSubtitle), Culture);

        public static string TermsChangeAlertTitle => ResourceManager.GetString(nameof(TermsChangeAlertTitle), Culture);

        public static string TooOldAlertSubtitle => ResourceManager.GetString(nameof(TooOldAlertSubtitle), Culture);

        public static string TooOldAlertTitle => ResourceManager.GetString(nameof(TooOldAlertTitle), Culture);

        public static string TooOldViewHeading => ResourceManager.GetString(nameof(TooOldViewHeading), Culture);

        public static string TooYoungViewHeading => ResourceManager.GetString(nameof(TooYoungViewHeading), Culture);

        /// <summary>
        /// A separate key from DeclinedToQuoteText, looked up independently. Which of the two a
        /// page displays is not decided here.
        /// </summary>
        public static string UnableToQuoteText => ResourceManager.GetString(nameof(UnableToQuoteText), Culture);

        public static string UnknownStatusViewHeading => ResourceManager.GetString(nameof(UnknownStatusViewHeading), Culture);

        public static string UnknownStatusViewText => ResourceManager.GetString(nameof(UnknownStatusViewText), Culture);

        public static string UpdateDogDetailButtonText => ResourceManager.GetString(nameof(UpdateDogDetailButtonText), Culture);

        public static string UpdateYourDetailsButtonText => ResourceManager.GetString(nameof(UpdateYourDetailsButtonText), Culture);

        /// <summary>
        /// Adding a string means adding both a resx entry and a property here. The property name
        /// must be spelled exactly like the key, because nameof makes the name the key.
        /// </summary>
        public static string VetCallBookingButtonText => ResourceManager.GetString(nameof(VetCallBookingButtonText), Culture);
    }
}
