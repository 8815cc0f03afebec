/*
 * Adds more name-keyed string properties to CommonResources, each reading through the class's
 * ResourceManager with resourceCulture. Each property is a live lookup: its own name, via nameof,
 * is the key, and resourceCulture is passed on every read, so a change to it shows on the next
 * access. Nothing is cached or formatted here. Every string is returned as stored, or as null when
 * the table has no entry for that key.
 */
namespace AlviVel.Mobile.UI.Resources
{
    /// <summary>
    /// The common strings that CommonResources.Designer.cs lacks; same resource file and lookup.
    /// </summary>
    public partial class CommonResources
    {
        /// <summary>
        /// Each key is the property name, so renaming either the property or the resx entry alone
        /// makes the read return null. When resourceCulture is null, GetString uses the current UI
        /// culture.
        /// </summary>
        public static string AddressBoxPostalCode => ResourceManager.GetString(nameof(AddressBoxPostalCode), resourceCulture);

        /// <summary>
        /// This is a separate key from AddressBoxPostalCode; nothing here switches between the two
        /// labels.
        /// </summary>
        public static string AddressBoxPostalCodeOptional => ResourceManager.GetString(nameof(AddressBoxPostalCodeOptional), resourceCulture);

        /// <summary>
        /// BlankText, DestructiveText and Heading are three independent keys, and whatever builds
        /// the country picker reads each one itself.
        /// </summary>
        public static string AddressCountryPickerBlankText => ResourceManager.GetString(nameof(AddressCountryPickerBlankText), resourceCulture);

        public static string AddressCountryPickerDestructiveText => ResourceManager.GetString(nameof(AddressCountryPickerDestructiveText), resourceCulture);

        public static string AddressCountryPickerHeading => ResourceManager.GetString(nameof(AddressCountryPickerHeading), resourceCulture);

        public static string AddressVerifyButton => ResourceManager.GetString(nameof(AddressVerifyButton), resourceCulture);

        public static string ButtonGotIt => ResourceManager.GetString(nameof(ButtonGotIt), resourceCulture);

        /// <summary>
        /// DateLastMonth and DateThisMonth are fixed labels; no date arithmetic or comparison
        /// happens in this class.
        /// </summary>
        public static string DateLastMonth => ResourceManager.GetString(nameof(DateLastMonth), resourceCulture);

        public static string DatePickerChooseADate => ResourceManager.GetString(nameof(DatePickerChooseADate), resourceCulture);

        public static string DatePickerStackDay => ResourceManager.GetString(nameof(DatePickerStackDay), resourceCulture);

        public static string DatePickerStackMonth => ResourceManager.GetString(nameof(DatePickerStackMonth), resourceCulture);

        public static string DatePickerStackUnknown => ResourceManager.GetString(nameof(DatePickerStackUnknown), resourceCulture);

        public static string DatePickerStackYear => ResourceManager.GetString(nameof(DatePickerStackYear), resourceCulture);

        public static string DateThisMonth => ResourceManager.GetString(nameof(DateThisMonth), resourceCulture);

        /// <summary>
        /// Each DateTimeExtensions unit (day, month and year) has three keys: singular, plural and
        /// GenitiveSingular. This class only returns them, so the form that fits a given count is
        /// chosen where they are read.
        /// </summary>
        public static string DateTimeExtensionsDay => ResourceManager.GetString(nameof(DateTimeExtensionsDay), resourceCulture);

        public static string DateTimeExtensionsDays => ResourceManager.GetString(nameof(DateTimeExtensionsDays), resourceCulture);

        public static string DateTimeExtensionsDaysGenitiveSingular => ResourceManager.GetString(nameof(DateTimeExtensionsDaysGenitiveSingular), resourceCulture);

        public static string DateTimeExtensionsMonth => ResourceManager.GetString(nameof(DateTimeExtensionsMonth), resourceCulture);

        public static string DateTimeExtensionsMonths => ResourceManager.GetString(nameof(DateTimeExtensionsMonths), resourceCulture);

        public static string DateTimeExtensionsMonthsGenitiveSingular => ResourceManager.GetString(nameof(DateTimeExtensionsMonthsGenitiveSingular), resourceCulture);

        public static string DateTimeExtensionsYear => ResourceManager.GetString(nameof(DateTimeExtensionsYear), resourceCulture);

        public static string DateTimeExtensionsYears => ResourceManager.GetString(nameof(DateTimeExtensionsYears), resourceCulture);

        public static string DateTimeExtensionsYearsGenitiveSingular => ResourceManager.GetString(nameof(DateTimeExtensionsYearsGenitiveSingular), resourceCulture);

        /// <summary>
        /// The Dialog strings are plain button captions looked up one by one.
        /// </summary>
        public static string DialogCancel => ResourceManager.GetString(nameof(DialogCancel), resourceCulture);

        public static string DialogDelete => ResourceManager.GetString(nameof(DialogDelete), resourceCulture);

        public static string DialogNo => ResourceManager.GetString(nameof(DialogNo), resourceCulture);

        public static string DialogOk => ResourceManager.GetString(nameof(DialogOk), resourceCulture);

        public static string DialogRetry => ResourceManager.GetString(nameof(DialogRetry), resourceCulture);

        public static string DialogYes => ResourceManager.GetString(nameof(DialogYes), resourceCulture);

        /// <summary>
        /// DialogYes and DialogYesCapital are distinct keys; no casing is applied in code, so each
        /// text is exactly as stored.
        /// </summary>
        public static string DialogYesCapital => ResourceManager.GetString(nameof(DialogYesCapital), resourceCulture);

        public static string ErrorPageMessage => ResourceManager.GetString(nameof(ErrorPageMessage), resourceCulture);

        public static string GetAAlviVel => ResourceManager.GetString(nameof(GetAAlviVel), resourceCulture);

        public static string GetANewAlviVel => ResourceManager.GetString(nameof(GetANewAlviVel), resourceCulture);

        /// <summary>
        /// Kilometre, KilometreFullWord and KilometrePlural are three separate keys, and the same
        /// holds for Mile and MilePlural. No plural or full word is chosen here.
        /// </summary>
        public static string Kilometre => ResourceManager.GetString(nameof(Kilometre), resourceCulture);

        public static string KilometreFullWord => ResourceManager.GetString(nameof(KilometreFullWord), resourceCulture);

        public static string KilometrePlural => ResourceManager.GetString(nameof(KilometrePlural), resourceCulture);

        public static string MetrePlural => ResourceManager.GetString(nameof(MetrePlural), resourceCulture);

        public static string Mile => ResourceManager.GetString(nameof(Mile), resourceCulture);

        public static string MilePlural => ResourceManager.GetString(nameof(MilePlural), resourceCulture);

        /// <summary>
        /// The Navigation captions are independent lookups; which one a page shows is set by that
        /// page.
        /// </summary>
        public static string NavigationBack => ResourceManager.GetString(nameof(NavigationBack), resourceCulture);

        public static string NavigationCancel => ResourceManager.GetString(nameof(NavigationCancel), resourceCulture);

        public static string NavigationClose => ResourceManager.GetString(nameof(NavigationClose), resourceCulture);

        public static string NavigationContinue => ResourceManager.GetString(nameof(NavigationContinue), resourceCulture);

        public static string NavigationDone => ResourceManager.GetString(nameof(NavigationDone), resourceCulture);

        public static string NavigationFinish => ResourceManager.GetString(nameof(NavigationFinish), resourceCulture);

        public static string NavigationMenu => ResourceManager.GetString(nameof(NavigationMenu), resourceCulture);

        public static string NavigationNext => ResourceManager.GetString(nameof(NavigationNext), resourceCulture);

        public static string NavigationPrevious => ResourceManager.GetString(nameof(NavigationPrevious), resourceCulture);

        public static string NavigationSave => ResourceManager.GetString(nameof(NavigationSave), resourceCulture);

        /// <summary>
        /// The offline title and content are separate keys, read independently wherever the offline
        /// check is shown.
        /// </summary>
        public static string OfflineCheckContent => ResourceManager.GetString(nameof(OfflineCheckContent), resourceCulture);

        public static string OfflineCheckTitle => ResourceManager.GetString(nameof(OfflineCheckTitle), resourceCulture);

        public static string PanelLoadServerError => ResourceManager.GetString(nameof(PanelLoadServerError), resourceCulture);

        public static string PostcodeValidationFailed => ResourceManager.GetString(nameof(PostcodeValidationFailed), resourceCulture);

        public static string PostcodeValidationPostcodeInvalid => ResourceManager.GetString(nameof(PostcodeValidationPostcodeInvalid), resourceCulture);

        public static string Quit => ResourceManager.GetString(nameof(Quit), resourceCulture);

        public static string ServerUnreachableViewTitle => ResourceManager.GetString(nameof(ServerUnreachableViewTitle), resourceCulture);

        /// <summary>
        /// SixAm, SixPm and TwelveMidDay are fixed time labels returned as stored. No
        /// culture-specific time formatting is applied here.
        /// </summary>
        public static string SixAm => ResourceManager.GetString(nameof(SixAm), resourceCulture);

        public static string SixPm => ResourceManager.GetString(nameof(SixPm), resourceCulture);

        public static string Steps => ResourceManager.GetString(nameof(Steps), resourceCulture);

        public static string TimeToday => ResourceManager.GetString(nameof(TimeToday), resourceCulture);

        public static string TimeTomorrow => ResourceManager.GetString(nameof(TimeTomorrow), resourceCulture);

        public static string TimeYesterday => ResourceManager.GetString(nameof(TimeYesterday), resourceCulture);

        public static string TwelveMidDay => ResourceManager.GetString(nameof(TwelveMidDay), resourceCulture);

        /// <summary>
        /// Days, hours, minutes and seconds each have singular and plural keys, and minutes and
        /// seconds also have a contracted pair. The reader must pick the form by count.
        /// </summary>
        public static string UnitDayPlural => ResourceManager.GetString(nameof(UnitDayPlural), resourceCulture);

        public static string UnitDaySingular => ResourceManager.GetString(nameof(UnitDaySingular), resourceCulture);

        public static string UnitHourPlural => ResourceManager.GetString(nameof(UnitHourPlural), resourceCulture);

        public static string UnitHourSingular => ResourceManager.GetString(nameof(UnitHourSingular), resourceCulture);

        public static string UnitMinuteContractedPlural => ResourceManager.GetString(nameof(UnitMinuteContractedPlural), resourceCulture);

        public static string UnitMinuteContractedSingular => ResourceManager.GetString(nameof(UnitMinuteContractedSingular), resourceCulture);

        public static string UnitMinutePlural => ResourceManager.GetString(nameof(UnitMinutePlural), resourceCulture);

        public static string UnitMinuteSingular => ResourceManager.GetString(nameof(UnitMinuteSingular), resourceCulture);

        public static string UnitSecondContractedPlural => ResourceManager.GetString(nameof(UnitSecondContractedPlural), resourceCulture);

        public static string UnitSecondContractedSingular => ResourceManager.GetString(nameof(UnitSecondContractedSingular), resourceCulture);

        public static string UnitSecondPlural => ResourceManager.GetString(nameof(UnitSecondPlural), resourceCulture);

        public static string UnitSecondSingular => ResourceManager.GetString(nameof(UnitSecondSingular), resourceCulture);

        /// <summary>
        /// UnitsMins and UnitsMinutes are separate keys, apart from UnitMinutePlural above, and
        /// likewise UnitsHours stands apart from UnitHourPlural. Each returns its own stored text,
        /// and none falls back to another.
        /// </summary>
        public static string UnitsHours => ResourceManager.GetString(nameof(UnitsHours), resourceCulture);

        public static string UnitsKilocalories => ResourceManager.GetString(nameof(UnitsKilocalories), resourceCulture);

        public static string UnitsKilogram => ResourceManager.GetString(nameof(UnitsKilogram), resourceCulture);

        public static string UnitsMins => ResourceManager.GetString(nameof(UnitsMins), resourceCulture);

        public static string UnitsMinutes => ResourceManager.GetString(nameof(UnitsMinutes), resourceCulture);

        public static string UnitsPound => ResourceManager.GetString(nameof(UnitsPound), resourceCulture);

        /// <summary>
        /// A new common string needs both a resx entry and a property with exactly the same name,
        /// since the nameof key is the only link.
        /// </summary>
        public static string Unknown => ResourceManager.GetString(nameof(Unknown), resourceCulture);
    }
}
