/*
 * Holds the app's shared styling values as public static members of one class: font family names,
 * colours, font sizes, opacities, margins and bar heights. Most sizes and all eight base font
 * names pass two candidates to PlatformHelper.ForPlatform, which picks the one for the running
 * platform, so each field settles to a single value when the class is first initialised. Many
 * fields copy an earlier field. That only works because C# runs static initialisers in the order
 * they are written. The one computed member, NavBarWithStatusBarHeight, asks the safe-area service
 * for a new value on each read instead of storing one.
 */
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.UI.Services.UI.SafeArea;
using AlviVel.Mobile.UI.Utilities;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Theme
{
    /// <summary>
    /// Every member is public static and not readonly, so any caller can reassign it at runtime.
    /// Fields initialised from another field keep the copy taken at startup and do not follow such
    /// a reassignment, since Color is a struct and string is immutable.
    /// </summary>
    public static class Brand
    {
        // Fonts

        public static string UbuntuBold         = PlatformHelper.ForPlatform("Ubuntu-Bold", "Ubuntu-Bold.ttf#Ubuntu Bold");
        /// <summary>
        /// Each font pair gives a bare name first and a "file.ttf#Family" reference second.
        /// ForPlatform returns only one of them, so edit both halves together when a font file or
        /// family is renamed.
        /// </summary>
        public static string UbuntuBoldItalic   = PlatformHelper.ForPlatform("Ubuntu-BoldItalic", "Ubuntu-BoldItalic.ttf#Ubuntu Bold Italic");
        public static string UbuntuItalic       = PlatformHelper.ForPlatform("Ubuntu-Italic", "Ubuntu-Italic.ttf#Ubuntu Italic");
        public static string UbuntuLight        = PlatformHelper.ForPlatform("Ubuntu-Light", "Ubuntu-Light.ttf#Ubuntu Light");
        public static string UbuntuLightItalic  = PlatformHelper.ForPlatform("Ubuntu-LightItalic", "Ubuntu-LightItalic.ttf#Ubuntu Light Italic");
        public static string UbuntuMedium       = PlatformHelper.ForPlatform("Ubuntu-Medium", "Ubuntu-Medium.ttf#Ubuntu Medium");
        public static string UbuntuMediumItalic = PlatformHelper.ForPlatform("Ubuntu-MediumItalic", "Ubuntu-MediumItalic.ttf#Ubuntu Medium Italic");
        /// <summary>
        /// UbuntuRegular is the family reused most below. Later fields copy these font fields at
        /// initialisation, so these must stay above them; otherwise those fields would read null.
        /// </summary>
        public static string UbuntuRegular      = PlatformHelper.ForPlatform("Ubuntu-Regular", "Ubuntu-Regular.ttf#Ubuntu Regular");

        // Colours

        public static Color StatusBarColor = Color.FromRgb(230, 74, 25);

        /// <summary>
        /// FromRgb takes integer channels from 0 to 255, and equal channels give neutral greys.
        /// This block runs from light (214) down to 130.
        /// </summary>
        public static Color LightGrey = Color.FromRgb(214, 214, 214);
        public static Color MediumGrey = Color.FromRgb(172, 172, 172);
        public static Color OfflineGrey = Color.FromRgb(136, 136, 136);
        public static Color MediumDarkGrey = Color.FromRgb(130, 130, 130);
        /// <summary>
        /// DarkGrey, BackgroundGrey and DarkOrange take their values from the Colours class, so
        /// that class's own initialisers decide them, not this file.
        /// </summary>
        public static Color DarkGrey = Colours.DarkGrey;
        public static Color BackgroundGrey = Colours.VeryLightGrey;
        public static Color DarkOrange = Colours.PPOrange;
        /// <summary>
        /// DarkGreyBlue (34, 39, 44) and LightGreyBlue (113, 119, 124) are the two text tones that
        /// PrimaryText and SecondaryText copy next.
        /// </summary>
        public static Color DarkGreyBlue = Color.FromRgb(34, 39, 44);
        public static Color LightGreyBlue = Color.FromRgb(113, 119, 124);

        /// <summary>
        /// These copies depend on DarkGreyBlue and LightGreyBlue being declared above. If they were
        /// moved above those fields, they would copy an uninitialised default instead.
        /// </summary>
        public static Color PrimaryText = DarkGreyBlue;
        public static Color SecondaryText = LightGreyBlue;

        public static Color TabUnselectedLabelColor = Color.FromRgb(127, 127, 127);


        /// <summary>
        /// The splash gradient runs from a dark grey (53) at the top to a lighter grey (153, 152,
        /// 152) at the bottom.
        /// </summary>
        public static Color SplashGradientColourTop = Color.FromRgb(53, 53, 53);
        public static Color SplashGradientColourBottom = Color.FromRgb(153, 152, 152);
        /// <summary>
        /// The array is filled from the two gradient fields at initialisation, top first.
        /// Reassigning either field later leaves the array unchanged, while the array's own
        /// elements can still be replaced in place.
        /// </summary>
        public static Color[] SplashGradientColoursArray = new Color[] { SplashGradientColourTop, SplashGradientColourBottom };

        /// <summary>
        /// Opacity is on a 0 to 1 scale, so 0.5 draws disabled elements at half strength.
        /// </summary>
        public static double DisabledOpacityState = 0.5;

        /// <summary>
        /// The fourth FromRgba channel is alpha out of 255. At 125 the grey overlay is roughly 49%
        /// opaque, so the page still shows through.
        /// </summary>
        public static Color BusyOverlayGrey = Color.FromRgba(130, 130, 130, 125);
        public static Color FetchBackgroundColour = Color.FromRgb(240, 240, 240);
        public static Color PostFetchPointsSubTextColour = Color.FromRgb(216, 216, 216);


        //------------Dog Profile-----------------


        public static int ProfileImageBorderThickness = PlatformHelper.ForPlatform(2, 6);
        /// <summary>
        /// The border widths are integers and differ threefold between the platform arms: 2 against
        /// 6 for the profile image, and 5 against 15 for the photo component.
        /// </summary>
        public static int DogPhotoComponentBorderThickness = PlatformHelper.ForPlatform(5, 15);



        //------------Dog History -----------------
        public static Color DogHistoryHeaderBg = Color.White;
        public static Color DogHistoryHeaderText = Color.White;
        public static Color DogHistoryHeaderTextSelected = Color.FromRgb(106, 113, 121);
        /// <summary>
        /// The bottom border grey (184) is darker than the top border (223, 228, 231).
        /// </summary>
        public static Color DogHistoryHeaderBorderTop = Color.FromRgb(223, 228, 231);
        public static Color DogHistoryHeaderBorderBottom = Color.FromRgb(184, 184, 184);


        /// <summary>
        /// Bars use three colour states: goal met, goal not met and no data. The day view below
        /// copies these same three values.
        /// </summary>
        public static Color DogHistoryBarGoalMet = Colours.DarkBlue;
        public static Color DogHistoryBarGoalNotMet = Colours.MidBlue;
        public static Color DogHistoryBarNoData = Colours.LightGrey;
        /// <summary>
        /// FromHex parses a "#rrggbb" string. Here each channel is fe, one step below full white.
        /// </summary>
        public static Color DogHistoryBarSwimlaneBorder = Color.FromHex("#fefefe");

        public static string DogHistoryHeaderLargeFontFamily = UbuntuMedium;
        public static string DogHistoryHeaderSmallFontFamily = UbuntuMedium;
        public static string DogHistoryBarFontFamily = UbuntuRegular;

        /// <summary>
        /// In this block both platform arms hold the same number, so the size matches everywhere.
        /// Editing only one arm makes the platforms differ.
        /// </summary>
        public static double DogHistoryHeaderLargeFontSize = PlatformHelper.ForPlatform(16.0d, 16d);
        public static double DogHistoryHeaderSmallFontSize = PlatformHelper.ForPlatform(15.0d, 15d);
        public static double DogHistoryBarFontSize = PlatformHelper.ForPlatform(12.0d, 12d);
        public static double DogHistoryBarMinutesFontSize = PlatformHelper.ForPlatform(15.0d, 15d);

        //------------Dog History Day-----------------

        public static Color DogHistoryDayHeaderDate = new Color(0.403921569, 0.403921569, 0.403921569);
        /// <summary>
        /// The Color(double, double, double) constructor just above takes channels as fractions
        /// from 0 to 1. So 0.403921569 × 255 is about 103 per channel, a mid-dark grey.
        /// </summary>
        public static double DogHistoryDayHeaderDateFontSize = PlatformHelper.ForPlatform(12.0d, 12d);
        public static double DogHistoryDaySummaryHeaderDateFontSize = PlatformHelper.ForPlatform(12.0d, 12d);

        /// <summary>
        /// The day view copies the bar colours. It stays consistent with the chart when the bar
        /// initialisers are edited here, but not when the bar fields are reassigned at runtime.
        /// </summary>
        public static Color DogHistoryDayGoalMet = DogHistoryBarGoalMet;
        public static Color DogHistoryDayGoalNotMet = DogHistoryBarGoalNotMet;
        public static Color DogHistoryDayNoData = DogHistoryBarNoData;

        public static double DogHistoryDaySmallActivityTitleFontSize = PlatformHelper.ForPlatform(12.0d, 12d);
        /// <summary>
        /// The value text at 24 is double the title size of 12, and the unit text is smaller still
        /// at 10.
        /// </summary>
        public static double DogHistoryDaySmallActivityValueFontSize = PlatformHelper.ForPlatform(24.0d, 24d);
        public static double DogHistoryDaySmallActivityUnitFontSize = PlatformHelper.ForPlatform(10.0d, 10d);
        public static string DogHistoryDaySmallActivityTitleFontFamily = UbuntuMedium;
        public static string DogHistoryDaySmallActivityFontFamily = UbuntuBold;
        public static double DogHistoryDaySmallActivityDetailFontSize = PlatformHelper.ForPlatform(18.0d, 18d);

        /// <summary>
        /// The secondary title and the secondary value both reuse MediumDarkGrey (130, 130, 130)
        /// and differ only in font family and size.
        /// </summary>
        public static Color DogHistoryDaySmallActivitySecondaryTitleColor = MediumDarkGrey;
        public static string DogHistoryDaySmallActivitySecondaryTitleFontFamily = UbuntuLight;
        public static double DogHistoryDaySmallActivitySecondaryTitleFontSize = PlatformHelper.ForPlatform(12.0d, 12d);


        public static Color DogHistoryDaySmallActivitySecondaryValueColor = MediumDarkGrey;
        public static string DogHistoryDaySmallActivitySecondaryValueFontFamily = UbuntuMedium;
        public static double DogHistoryDaySmallActivitySecondaryValueFontSize = PlatformHelper.ForPlatform(20.0d, 20d);


        /// <summary>
        /// These also use fractional channels. For example, 0.466666667 × 255 is 119 and
        /// 0.133333333 × 255 is 34.
        /// </summary>
        public static Color DogHistoryDaySmallActivityDetailColor = new Color(0.441176471, 0.466666667, 0.492156863);
        public static Color DogHistoryDaySmallActivityDetailTitleColor = new Color(0.133333333, 0.152941176, 0.168627451);

        /// <summary>
        /// At 40, the total activity value is the largest size in the day view; its unit and goal
        /// text are 12 and 13.
        /// </summary>
        public static double DogHistoryDayTotalActivityValueFontSize = PlatformHelper.ForPlatform(40.0d, 40d);
        public static double DogHistoryDayTotalActivityUnitFontSize = PlatformHelper.ForPlatform(12.0d, 12d);
        public static double DogHistoryDayTotalActivityGoalFontSize = PlatformHelper.ForPlatform(13.0d, 13d);
        public static string DogHistoryDayTotalActivityValueFontFamily = UbuntuRegular;
        public static string DogHistoryDayTotalActivityFontFamily = UbuntuBold;

        public static string DogHistoryDayMotivationFontFamily = UbuntuLightItalic;
        /// <summary>
        /// This is one of the few day-view sizes whose arms differ: 20 for the first platform, 19
        /// for the second.
        /// </summary>
        public static double DogHistoryDayMotivationFontSize = PlatformHelper.ForPlatform(20.0d, 19d);

        //------------Dog Weight History-----------------

        public static Color DogWeightHistoryBarNotSet = new Color(0.441176471, 0.466666667, 0.482352941);
        /// <summary>
        /// Weight bars have three colour states: not set (the fractional grey just above), on
        /// target and not on target.
        /// </summary>
        public static Color DogWeightHistoryBarOnTarget = Colours.DarkGreen;
        public static Color DogWeightHistoryBarNotOnTarget = Colours.MidGrey;
        /// <summary>
        /// With an alpha of 27 out of 255, this green is about 11% opaque.
        /// DogWeightHistorySwimLaneColor, declared below, is a solid colour.
        /// </summary>
        public static Color DogWeightHistorySwimlane = Color.FromRgba(0, 175, 127, 27);


        /// <summary>
        /// The centre line colour depends on whether an ideal weight is set: the shared light grey
        /// when it is not, a pale green (138, 217, 190) when it is.
        /// </summary>
        public static Color DogWeightHistoryCenterLineIdealWeightNotSetColor = Colours.LightGrey;

        public static Color DogWeightHistoryCenterLineIdealWeightSetColor = Color.FromRgb(138, 217, 190);

        public static Color DogWeightHistorySwimLaneColor = Color.FromRgb(229, 246, 242);
        /// <summary>
        /// The date text copies the not-set bar colour, so that field must stay declared above this
        /// one.
        /// </summary>
        public static Color DogWeightHistoryDateTextColor = DogWeightHistoryBarNotSet;


        public static string DogWeightHistorySemiBoldFontFamily = UbuntuMedium;
        /// <summary>
        /// Large weight figures use 30 and smaller weight labels 15 on both platforms.
        /// </summary>
        public static double DogWeightHistoryLargeFontSize = PlatformHelper.ForPlatform(30.0d, 30d);
        public static double DogWeightHistorySmallFontSize = PlatformHelper.ForPlatform(15.0d, 15d);

        public static double DogWeightCurrentFontSize = PlatformHelper.ForPlatform(15.0d, 15d);
        /// <summary>
        /// The ideal amount (20, black) is set larger than its unit (15, MediumDarkGrey).
        /// </summary>
        public static double DogWeightCurrentIdealAmountFontSize = PlatformHelper.ForPlatform(20.0d, 20d);
        public static Color DogWeightCurrentIdealAmountColor = Color.Black;
        public static double DogWeightCurrentIdealUnitFontSize = PlatformHelper.ForPlatform(15.0d, 15d);
        public static Color DogWeightCurrentIdealUnitColor = MediumDarkGrey;

        public static double DogWeightSetIdealFontSize = PlatformHelper.ForPlatform(15.0d, 15d);
        /// <summary>
        /// The set-ideal text reuses DarkOrange, the same colour later given to PrimaryButton and
        /// PrimaryLink.
        /// </summary>
        public static Color DogWeightSetIdealColor = DarkOrange;

        public static Color DogWeightIdealWeeksToGoTextColor = Color.FromRgb(0, 141, 103);
        public static double DogWeightIdealWeeksToGoFontSize = PlatformHelper.ForPlatform(13.0d, 13d);


        public static string DogWeightHistoryDateFontFamily = UbuntuRegular;
        public static double DogWeightHistoryDateFontSize = PlatformHelper.ForPlatform(12.0d, 12d);
        public static double DogWeightHistoryYearFontSize = PlatformHelper.ForPlatform(16.0d, 16d);

        /// <summary>
        /// Measurements use the bold family at 17, against 12 for dates and 16 for years.
        /// </summary>
        public static string DogWeightHistoryMeasureFontFamily = UbuntuBold;
        public static double DogWeightHistoryMeasureFontSize = PlatformHelper.ForPlatform(17.0d, 17d);


        public static string DogWeightDetailDateFontFamily = UbuntuRegular;
        public static double DogWeightDetailDateFontSize = PlatformHelper.ForPlatform(14.0d, 14d);



        //------------Side Menu-----------------

        public static string SideMenuItemLargeFontFamily = UbuntuRegular;
        public static string SideMenuItemSmallFontFamily = UbuntuRegular;
        public static double SideMenuItemLargeFontSize = PlatformHelper.ForPlatform(20.0d, 20d);
        /// <summary>
        /// The small item size differs per platform, 18 against 16, while the large item size is 20
        /// on both.
        /// </summary>
        public static double SideMenuItemSmallFontSize = PlatformHelper.ForPlatform(18.0d, 16d);
        public static Color SideMenuItemLarge = MediumGrey;
        /// <summary>
        /// This is the same fractional grey as the day header date, about 103 of 255 per channel.
        /// </summary>
        public static Color SideMenuItemSmall = new Color(0.403921569, 0.403921569, 0.403921569);
        /// <summary>
        /// Hex parsing ignores letter case. FAFCFE is near-white with a slightly stronger blue
        /// channel.
        /// </summary>
        public static Color SideMenuBackground = Color.FromHex("#FAFCFE");


        public static Color TourSmallFontColor = new Color(0.441176471, 0.466666667, 0.492156863);
        public static string TourSmallFontFamily = UbuntuRegular;
        public static double TourSmallFontSize = PlatformHelper.ForPlatform(16.0d, 16d);

        /// <summary>
        /// Validation errors use a red with only the red channel set (189).
        /// </summary>
        public static Color ValidationErrorDefault = Color.FromRgb(189, 0, 0);



        /// <summary>
        /// Role colours follow, mapping labels, buttons, links, entries and dividers onto the
        /// palette above. A role can be restyled here without changing a palette colour that other
        /// roles share.
        /// </summary>
        public static Color PrimaryLabel = DarkGrey;
        public static Color SecondaryLabel = MediumGrey;
        public static Color TitleLabel = MediumGrey;

        public static Color PrimaryButton = DarkOrange; // Primary button highlighted with primary action
        public static Color SecondaryButton = MediumDarkGrey; // Secondary buttons
        /// <summary>
        /// Disabled buttons use LightGrey, the same value later given to PrimaryDivider and
        /// CellBackground.
        /// </summary>
        public static Color ButtonDisabled = LightGrey;
        public static Color PrimaryLink = DarkOrange;
        public static Color LinkPrimaryDisabled = MediumGrey;

        /// <summary>
        /// A select entry shows black when on and MediumGrey when off.
        /// </summary>
        public static Color SelectEntryOn = Color.Black;
        public static Color SelectEntryOff = MediumGrey;

        public static Color PrimaryDivider = LightGrey;

        public static Color CellBackground = LightGrey;

        //--------------------------------------


        public static string PrimaryLabelFontFamily = UbuntuRegular;
        /// <summary>
        /// From here most controls get a family and size pair. Where the arms differ by a point, as
        /// with 15 against 16, the two platforms render slightly different text sizes.
        /// </summary>
        public static double PrimaryLabelFontSize = PlatformHelper.ForPlatform(16.0d, 16d);

        public static string SecondaryLabelFontFamily = UbuntuRegular;
        public static double SecondaryLabelFontSize = PlatformHelper.ForPlatform(15.0d, 16d);

        /// <summary>
        /// Button text uses the regular family at 16 on both platforms.
        /// </summary>
        public static string PrimaryButtonFontFamily = UbuntuRegular;
        public static double PrimaryButtonFontSize = PlatformHelper.ForPlatform(16.0d, 16d);

        public static string EntryFontFamily = UbuntuRegular;
        /// <summary>
        /// Entry text is 19 or 20, its title is 15 or 16, and the small header is 12 on both
        /// platforms.
        /// </summary>
        public static double EntryFontSize = PlatformHelper.ForPlatform(19.0d, 20d);
        public static double EntryTitleFontSize = PlatformHelper.ForPlatform(15.0d, 16d);
        public static double EntryTitleSmallFontSize = PlatformHelper.ForPlatform(12.0d, 12d); /*Material Design Entry Header Manager*/

        public static string PrimaryPickerFontFamily = UbuntuRegular;
        public static double PrimaryPickerFontSize = PlatformHelper.ForPlatform(20.0d, 18d);

        /// <summary>
        /// The date picker copies the primary picker's family and size, so it follows edits to
        /// those initialisers, but it keeps its own title size.
        /// </summary>
        public static string DatePickerFontFamily = PrimaryPickerFontFamily;
        public static double DatePickerFontSize = PrimaryPickerFontSize;
        public static double DatePickerTitleFontSize = PlatformHelper.ForPlatform(15.0d, 16d);

        public static string EntryErrorFontFamily = UbuntuRegular;
        public static double EntryErrorFontSize = PlatformHelper.ForPlatform(12.0d, 12d);

        public static string PrimaryLinkFontFamily = UbuntuRegular;
        /// <summary>
        /// Link text is 15 on the first platform and 14 on the second.
        /// </summary>
        public static double PrimaryLinkFontSize = PlatformHelper.ForPlatform(15.0d, 14d);

        public static string SelectEntryFontFamily = UbuntuRegular;
        public static double SelectEntryFontSize = PlatformHelper.ForPlatform(19.0d, 20d);
        /// <summary>
        /// These select entry sizes match the entry sizes above (19/20 and 15/16) but are separate
        /// values.
        /// </summary>
        public static double SelectEntryTitleFontSize = PlatformHelper.ForPlatform(15.0d, 16d);
        public static double SelectEntryItemFontSize = PlatformHelper.ForPlatform(12.0d, 12d);

        public static string TextCellFontFamily = UbuntuRegular;
        /// <summary>
        /// A selected text cell switches from the regular family to the medium family at the same
        /// size.
        /// </summary>
        public static string TextCellFontFamilySelected = UbuntuMedium;
        public static double TextCellFontSize = PlatformHelper.ForPlatform(17.0d, 18d);

        public static string MediumLabelFontFamily = UbuntuRegular;
        public static double MediumLabelFontSize = PlatformHelper.ForPlatform(18.0d, 18d);

        public static string LargeLabelFontFamily = UbuntuMedium;
        public static double LargeLabelFontSize = PlatformHelper.ForPlatform(30.0d, 30d);

        public static string SuperLargeLabelFontFamily = UbuntuMedium;
        /// <summary>
        /// At 100 on both platforms, this is the largest font size in the class.
        /// </summary>
        public static double SuperLargeLabelFontSize = PlatformHelper.ForPlatform(100.0d, 100d);

        public static string IconLinkFontFamily = UbuntuMedium;
        public static double IconLinkFontSize = PlatformHelper.ForPlatform(16.0d, 16d);

        public static string OnboardingLargeLabelFontFamily = UbuntuLight;
        /// <summary>
        /// This is a plain double with no platform split, so 25 applies on both platforms.
        /// </summary>
        public static double OnboardingLargeLabelFontSize = 25.0d;

        public static string GoalLabelFontFamily = UbuntuRegular;
        public static double GoalLabelFontSize = PlatformHelper.ForPlatform(60.0d, 60d);

        /// <summary>
        /// Brand.DarkOrange is the same field other lines name without the class prefix, so the
        /// value is identical.
        /// </summary>
        public static Color NavBarColor_Onboarding = Brand.DarkOrange;
        public static Color PrimaryBackground = Color.White; // App background
        public static string NavTitleFontFamily = UbuntuRegular;
        /// <summary>
        /// Navigation titles are 20 or 22, and navigation actions are 17 on both platforms.
        /// </summary>
        public static double NavTitleFontSize = PlatformHelper.ForPlatform(20.0d, 22d);
        public static string NavActionFontFamily = UbuntuRegular;
        public static double NavActionFontSize = PlatformHelper.ForPlatform(17.0d, 17d);

        public static string DogHeaderTitleLabelFontFamily = UbuntuLight;
        /// <summary>
        /// The dog header title uses the light family at 24 or 26.
        /// </summary>
        public static double DogHeaderTitleLabelFontSize = PlatformHelper.ForPlatform(24.0d, 26d);


        /// <summary>
        /// The base bar heights are int pairs widened to double: 150 or 140 for the full bar, 40 or
        /// 50 for the slim bar. The full pair is larger on the first platform, the slim pair on the
        /// second.
        /// </summary>
        public static double NavBarHeight = PlatformHelper.ForPlatform(150, 140);
        public static double SlimNavBarHeight = PlatformHelper.ForPlatform(40, 50);

        /// <summary>
        /// This value is computed on every read, not stored. It reflects the current NavBarHeight
        /// and whatever the safe-area service reports at that moment, and each read repeats the
        /// service lookup.
        /// </summary>
        public static double NavBarWithStatusBarHeight
        {
            get
            {
                // The calculation starts from the stored bar height. If no adjustment is made,
                // this value is returned unchanged.
                var barHeight = Brand.NavBarHeight;

                // The service is looked up through the static provider on each read of the
                // property.
                var safeAreaService = StaticServiceProvider.GetRequiredService<ISafeAreaService>();
                // Only when an instance comes back is it asked for the height including the top
                // safe area. A null result keeps the plain NavBarHeight.
                if (safeAreaService != null)
                    barHeight = safeAreaService.GetHeightIncludingSafeArea(
                        barHeight,
                        SafeAreaSideTypeFlags.Top,
                        true
                        );

                // For example, with no service this returns 150 or 140, exactly NavBarHeight.
                return barHeight;
            }
        }

        //Loading Goal
        public static string DogLoadingTitleFontFamily = UbuntuLight;
        /// <summary>
        /// The loading title is 38 on both platforms, content text 17, and small content text 13 or
        /// 15.
        /// </summary>
        public static double DogLoadingTitleFontSize = PlatformHelper.ForPlatform(38.0d, 38d);

        public static string DogLoadingContentFontFamily = UbuntuRegular;
        public static double DogLoadingContentFontSize = PlatformHelper.ForPlatform(17.0d, 17d);
        public static double DogLoadingContentSmallFontSize = PlatformHelper.ForPlatform(13.0d, 15d);
        /// <summary>
        /// This uses the same 60, 60, 60 grey as InitalLoadingMessageTextColor, but each is written
        /// as its own numbers.
        /// </summary>
        public static Color DogLoadingTextColour = Color.FromRgb(60, 60, 60);

        //TopBarTabbedPage
        public static string TopTabBarTitleFont = UbuntuMedium;
        /// <summary>
        /// This is a float, not a double, and has no platform split, so 15 applies on both
        /// platforms.
        /// </summary>
        public static float TopTabBarTitleSize = 15.0f;

        //DogWeightWizard
        public static string DogWeightWizardLabelFontFamily = UbuntuRegular;
        public static double DogWeightWizardLabelFontSize = PlatformHelper.ForPlatform(19.0d, 19d);

        public static string DogWeightWizardEntryFontFamily = UbuntuRegular;

        //---------------------------------------------------------

        //ConsultVetHomePage
        public static Color ConsultVetStatusBarColor = Color.FromRgb(67, 74, 79);
        /// <summary>
        /// The status bar colour is four steps darker than this background in every channel: 67,
        /// 74, 79 against 71, 78, 83.
        /// </summary>
        public static Color ConsultVetBackground = Color.FromRgb(71, 78, 83);

        //---------------------------------------------------------

        //SelectBodyConditionWizard
        public static string BodyConditionTitleFontFamily = UbuntuLight;
        public static double BodyConditionTitleFontSize = PlatformHelper.ForPlatform(30.0d, 30d);

        public static string BodyConditionSubTitleFontFamily = UbuntuBold;
        /// <summary>
        /// Body condition subtitles use bold at 18, below the light title at 30.
        /// </summary>
        public static double BodyConditionSubTitleFontSize = PlatformHelper.ForPlatform(18.0d, 18d);

        public static string BodyConditionContentFontFamily = UbuntuRegular;
        public static string BodyConditionContentBoldFontFamily = UbuntuBold;
        public static double BodyConditionContentFontSize = PlatformHelper.ForPlatform(17.0d, 17d);

        public static string BodyConditionButtonFontFamily = UbuntuMedium;
        public static double BodyConditionButtonFontSize = PlatformHelper.ForPlatform(17.0d, 17d);

        //---------------------------------------------------------

        //SetIdealWeightWizard
        public static string SetIdealWeightLabelFontFamily = UbuntuRegular;
        public static double SetIdealWeightEntryLabelFontSize = PlatformHelper.ForPlatform(18.0d, 18d);
        public static double SetIdealWeightLabelFontSize = PlatformHelper.ForPlatform(19.0d, 19d);
        /// <summary>
        /// Validation text at 15 sits below the entry label at 18 and the main label at 19.
        /// </summary>
        public static double SetIdealWeightValidationLabelFontSize = PlatformHelper.ForPlatform(15.0d, 15d);

        public static string SetIdealWeightEntryFontFamily = UbuntuRegular;

        //---------------------------------------------------------

        //InitialFetchManagerPage
        public static string InitalLoadingMessageFontFamily = UbuntuLight;
        /// <summary>
        /// The loading message uses the light family at 26 on both platforms.
        /// </summary>
        public static double InitalLoadingMessageFontSize = PlatformHelper.ForPlatform(26.0d, 26d);
        public static Color InitalLoadingMessageTextColor = Color.FromRgb(60, 60, 60);

        //---------------------------------------------------------

        //BadgesHomeCollectionView

        public static string BadgeAlbumHeadingFontFamily = UbuntuRegular;
        public static double BadgeAlbumHeadingFontSize = PlatformHelper.ForPlatform(15.0d, 15d);
        /// <summary>
        /// These numbers equal LightGreyBlue's, but they are written out rather than copied, so
        /// they will not follow edits to LightGreyBlue.
        /// </summary>
        public static Color BadgeAlbumHeadingTextColour = Color.FromRgb(113, 119, 124);

        public static double BadgeAlbumNameFontSize = PlatformHelper.ForPlatform(15.0d, 15d);

        public static string BadgeAlbumEmptyContentFontFamily = UbuntuLight;
        public static double BadgeAlbumEmptyHeadingFontSize = PlatformHelper.ForPlatform(20.0d, 21d);
        public static double BadgeAlbumEmptyContentFontSize = PlatformHelper.ForPlatform(14.0d, 14d);
        /// <summary>
        /// Empty-content text and advert text repeat DarkGreyBlue's numbers (34, 39, 44) instead of
        /// copying the field.
        /// </summary>
        public static Color BadgeAlbumEmptyContentTextColour = Color.FromRgb(34, 39, 44);

        public static double BadgeAlbumAlviVelLifeAdvertFontSize = PlatformHelper.ForPlatform(14.0d, 14d);
        public static Color BadgeAlbumAlviVelLifeAdvertTextColour = Color.FromRgb(34, 39, 44);
        //---------------------------------------------------------

        //BadgeAwardDetailsPage

        public static string BadgeDetailAwardedHeadingFontFamily = UbuntuLight;
        public static double BadgeDetailAwardedFontSize = PlatformHelper.ForPlatform(13.0d, 13d);

        public static string BadgeDetailProgressHeadingFontFamily = UbuntuBold;
        public static double BadgeDetailProgressFontSize = PlatformHelper.ForPlatform(16.0d, 16d);

        public static string BadgeDetailHeadingFontFamily = UbuntuLight;
        public static double BadgeDetailHeadingFontSize = PlatformHelper.ForPlatform(22.0d, 22d);

        public static string BadgeDetailDescriptionFontFamily = UbuntuRegular;
        public static double BadgeDetailDescriptionFontSize = PlatformHelper.ForPlatform(14.0d, 14d);

        public static string BadgeDetailPointsRegularFontFamily = UbuntuRegular;
        public static string BadgeDetailPointsBoldFontFamily = UbuntuBold;
        public static double BadgeDetailInProgressPointsFontSize = PlatformHelper.ForPlatform(14.0d, 14d);
        /// <summary>
        /// Awarded points are shown at 16, larger than in-progress points at 14.
        /// </summary>
        public static double BadgeDetailAwardedPointsFontSize = PlatformHelper.ForPlatform(16.0d, 16d);

        public static Color BadgeDetailPointsNotAwardedTextColor = Color.FromRgb(188, 188, 188);
        /// <summary>
        /// Link text in the points area uses its own orange (235, 93, 63), not DarkOrange.
        /// </summary>
        public static Color BadgeDetailPointsLinkTextColor = Color.FromRgb(235, 93, 63);
        public static Color BadgeDetailPointsNoLinkTextColor = Color.Black;
        //---------------------------------------------------------

        //Points__Page

        public static string PointsContentFontFamily = UbuntuRegular;
        public static double PointsSmallPrintFontSize = PlatformHelper.ForPlatform(10.0d, 10d);
        public static Color PointsSmallPrintTextColour = Color.FromRgb(97, 97, 97);
        /// <summary>
        /// Transaction text copies LightGreyBlue, declared near the top.
        /// </summary>
        public static Color PointsTransactionTextColour = LightGreyBlue;
        public static string PointsTransactionFontFamily = UbuntuRegular;

        /// <summary>
        /// These are constants, not fields, so they are compile-time values. The initialisers below
        /// can use them whatever the declaration order.
        /// </summary>
        private const int GroupSeparation = 10;
        private const int FrameHorizontalMargin = 8;
        /// <summary>
        /// Any Thickness side not set in an object initialiser stays 0. Here Bottom is 10 on the
        /// first platform and 0 on the second.
        /// </summary>
        public static Thickness ReferralFrameMargin = new Thickness
        {
            Left = FrameHorizontalMargin,
            Top = FrameHorizontalMargin,
            Right = FrameHorizontalMargin,
            Bottom = PlatformHelper.ForPlatform(GroupSeparation, 0)
        };
        /// <summary>
        /// No Top is set here, so the top margin is 0 on both platforms.
        /// </summary>
        public static Thickness PointsListHeaderFrameMargin = new Thickness
        {
            Left = FrameHorizontalMargin,
            Right = FrameHorizontalMargin,
            Bottom = PlatformHelper.ForPlatform(GroupSeparation, 0)
        };
        /// <summary>
        /// This mirrors the frame margins. On the first platform the frames get Bottom 10 and this
        /// gets Top 0; on the second it is the reverse. The 10-unit gap therefore sits below the
        /// frame on one platform and above the group header on the other.
        /// </summary>
        public static Thickness PointsListGroupHeaderTopMargin = new Thickness
        {
            Top = PlatformHelper.ForPlatform(0, GroupSeparation)
        };
        /// <summary>
        /// The two-argument Thickness is horizontal, then vertical: 15 on the left and right, and
        /// 12 or 15 on the top and bottom.
        /// </summary>
        public static Thickness PointsListGroupHeaderPadding = new Thickness(
            15, PlatformHelper.ForPlatform(12, 15)
        );
        //---------------------------------------------------------

        //ReferralCodeViews

        public static double ReferralCodeIntroductionTextSize = 16;
        /// <summary>
        /// The referral code sizes have no platform split. The code itself is largest at 24, and
        /// the bottom note smallest at 12.
        /// </summary>
        public static double ReferralCodePreambleTextSize = 16;
        public static double ReferralCodeTextSize = 24;
        public static double ReferralCodeDescriptionTextSize = 14;
        public static double ReferralCodeBottomNoteTextSize = 12;

        //---------------------------------------------------------
        //AlviVelLifeProfilePage

        public static string AlviVelLifeProfilePageFontFamily = UbuntuRegular;
        /// <summary>
        /// Both arms are 13, so this size matches on both platforms.
        /// </summary>
        public static double AlviVelLifeNotAMemberFontSize = PlatformHelper.ForPlatform(13d, 13d);

        /// <summary>
        /// This is 77.5% of EntryTitleFontSize: 15 − 15 × 0.225 = 11.625 on the first platform, and
        /// 16 − 3.6 = 12.4 on the second. EntryTitleFontSize must stay declared above this line;
        /// otherwise the calculation would read 0.
        /// </summary>
        public static double SponsorTextSize = EntryTitleFontSize - (EntryTitleFontSize * 0.225);
    }
}
