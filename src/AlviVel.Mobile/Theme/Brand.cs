/*
 * Holds the app's shared look as public static fields: font family names, font sizes, colours,
 * opacities, bar heights and list margins, grouped by the screen or control that uses them. Most
 * sizes pass two values to PlatformHelper.ForPlatform, so one field can hold a per-platform
 * number, and many of those pairs are equal. Many fields are aliases set from fields declared
 * above them. This works because C# runs static field initializers in textual order when the class
 * is first used. Only NavBarWithStatusBarHeight computes at read time, by asking a safe-area
 * service from the IoC container. No field is readonly, so any code can reassign a value at
 * runtime.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.SafeArea;
using AlviVel.Mobile.Utilities;
using Xamarin.Forms;

namespace AlviVel.Mobile.Theme
{
    public static class Brand
    {
        /// <summary>
        /// Compile-time constants, so unlike the static fields below, where they sit in the class
        /// does not matter. They are read only by the points-list Thickness fields at the end, and
        /// changing one shifts those margins.
        /// </summary>
        private const int GroupSeparation = 10;
        /// <summary>
        /// Applied to both Left and Right of PointsListHeaderFrameMargin, giving the header frame
        /// the same inset on each side.
        /// </summary>
        private const int FrameHorizontalMargin = 8;

        /// <summary>
        /// Two spellings of the regular face go through ForPlatform. Every later field that copies
        /// OpenSansRegular gets whichever string was returned when the class was initialised, so
        /// renaming the font here reaches all of them.
        /// </summary>
        public static string OpenSansRegular = PlatformHelper.ForPlatform("OpenSans", "OpenSans-Regular");
        /// <summary>
        /// These faces use one name on every platform. Only the regular and semibold-italic names
        /// go through ForPlatform.
        /// </summary>
        public static string OpenSansLight = "OpenSans-Light";
        public static string OpenSansSemiBold = "OpenSans-Semibold";
        public static string OpenSansBold = "OpenSans-Bold";
        public static string OpenSansLightItalic = "OpenSans-LightItalic";
        public static string OpenSansRegularItalic = "OpenSans-Italic";
        /// <summary>
        /// The two spellings differ only in the letter case of "Bold" in the name. Edit both when
        /// the font files change.
        /// </summary>
        public static string OpenSansSemiBoldItalic = PlatformHelper.ForPlatform("OpenSans-SemiBoldItalic", "OpenSans-SemiboldItalic");

        /// <summary>
        /// FromRgb takes each channel as 0–255, whether written in hex as here or in decimal as in
        /// the fields below.
        /// </summary>
        public static Color StatusBarColor = Color.FromRgb(0xE6, 0x4A, 0x19);
        public static Color LightOrange = Color.FromHex("#FFA12D");
        public static Color DarkBlue = Color.FromRgb(0x14, 0x34, 0x4B);
        public static Color LightGrey = Color.FromRgb(214, 214, 214);
        public static Color MediumGrey = Color.FromRgb(172, 172, 172);
        public static Color MediumDarkGrey = Color.FromRgb(130, 130, 130);
        public static Color DarkGrey = Color.FromRgb(53, 53, 53);
        public static Color BackgroundGrey = Color.FromRgb(232, 238, 241);
        public static Color DarkOrange = Color.FromRgb(235, 93, 63);

        public static Color DarkGreyBlue = Color.FromRgb(34, 39, 44);
        public static Color LightGreyBlue = Color.FromRgb(113, 119, 124);
        /// <summary>
        /// Color is a struct, so each alias copies the value at initialisation. Reassigning
        /// DarkGreyBlue later does not change PrimaryText. Moving an alias above its source would
        /// make it read the source before that source is set, giving a default value instead of the
        /// intended colour.
        /// </summary>
        public static Color PrimaryText = DarkGreyBlue;
        public static Color SecondaryText = LightGreyBlue;

        public static Color TabUnselectedLabelColor = Color.FromRgb(0x7F, 0x7F, 0x7F);

        public static Color SplashGradientColourTop = Color.FromRgb(53, 53, 53);
        public static Color SplashGradientColourBottom = Color.FromRgb(153, 152, 152);
        /// <summary>
        /// The array is filled once from the two fields above. Later reassigning either field does
        /// not update it, and callers can overwrite its elements in place.
        /// </summary>
        public static Color[] SplashGradientColoursArray =
            {SplashGradientColourTop, SplashGradientColourBottom};

        /// <summary>
        /// Opacity runs from 0 to 1, so 0.5 draws disabled controls at half strength.
        /// </summary>
        public static double DisabledOpacityState = 0.5;
        /// <summary>
        /// The fourth argument is alpha on the same 0–255 scale. 125/255 ≈ 0.49, so the overlay is
        /// about half see-through grey.
        /// </summary>
        public static Color BusyOverlayGrey = Color.FromRgba(130, 130, 130, 125);

        public static Color DogSyncContentTextColour = Color.FromRgb(11, 11, 11);
        public static Color DogSyncProcessingTextColour = Color.FromRgb(89, 89, 89);

        /// <summary>
        /// Two separate fields are kept here rather than one ForPlatform value, so whatever reads
        /// them must choose the right one itself.
        /// </summary>
        public static int ProfileImageBorderThicknessIos = 1;
        public static int ProfileImageBorderThicknessAndroid = 3;

        public static Color DogHistoryHeaderBg = Color.FromRgb(247, 249, 250);
        public static Color DogHistoryHeaderText = Color.White;
        public static Color DogHistoryHeaderTextSelected = Color.FromRgb(106, 113, 121);
        public static Color DogHistoryHeaderBorderTop = Color.FromRgb(223, 228, 231);
        public static Color DogHistoryHeaderBorderBottom = Color.FromRgb(184, 184, 184);

        public static Color DogHistoryBarGoalMet = Color.FromRgb(31, 212, 173);
        public static Color DogHistoryBarGoalNotMet = Color.FromRgb(255, 158, 27);
        public static Color DogHistoryBarNoData = Color.FromRgb(85, 85, 85);
        public static Color DogHistoryBarSwimlaneBorder = Color.FromHex("#fefefe");
        public static Color DogHistoryBarSwimlaneLine = Color.FromRgb(139, 230, 206);
        public static string DogHistoryHeaderLargeFontFamily = OpenSansSemiBold;
        public static string DogHistoryHeaderSmallFontFamily = OpenSansSemiBold;
        public static string DogHistoryBarFontFamily = OpenSansRegular;
        /// <summary>
        /// Both arguments are 16, so this size is the same whichever value ForPlatform returns. To
        /// make a platform differ, change only its own argument.
        /// </summary>
        public static double DogHistoryHeaderLargeFontSize = PlatformHelper.ForPlatform(16, 16);
        public static double DogHistoryHeaderSmallFontSize = PlatformHelper.ForPlatform(15, 15);
        public static double DogHistoryBarFontSize = PlatformHelper.ForPlatform(15, 15);
        public static double DogHistoryBarMinutesFontSize = PlatformHelper.ForPlatform(14, 14);
        public static Color DogHistoryDayHeaderDate = Color.FromRgb(103, 103, 103);
        public static double DogHistoryDayHeaderDateFontSize = PlatformHelper.ForPlatform(12, 12);
        /// <summary>
        /// The day view reuses the bar colours, so a status shows the same colour in both views.
        /// Each copy is taken at initialisation.
        /// </summary>
        public static Color DogHistoryDayGoalMet = DogHistoryBarGoalMet;
        public static Color DogHistoryDayGoalNotMet = DogHistoryBarGoalNotMet;
        public static Color DogHistoryDayNoData = DogHistoryBarNoData;
        public static double DogHistoryDaySmallActivityTitleFontSize = PlatformHelper.ForPlatform(12, 12);
        public static double DogHistoryDaySmallActivityValueFontSize = PlatformHelper.ForPlatform(21, 21);
        public static double DogHistoryDaySmallActivityUnitFontSize = PlatformHelper.ForPlatform(10, 10);
        public static string DogHistoryDaySmallActivityTitleFontFamily = OpenSansSemiBold;
        public static string DogHistoryDaySmallActivityFontFamily = OpenSansRegular;
        public static double DogHistoryDaySmallActivityDetailFontSize = PlatformHelper.ForPlatform(18, 18);
        /// <summary>
        /// The same RGB as LightGreyBlue, and the next field matches DarkGreyBlue. They are written
        /// as literals, so editing those named colours does not change these.
        /// </summary>
        public static Color DogHistoryDaySmallActivityDetailColor = Color.FromRgb(113, 119, 124);
        public static Color DogHistoryDaySmallActivityDetailTitleColor = Color.FromRgb(34, 39, 44);
        public static double DogHistoryDayTotalActivityValueFontSize = PlatformHelper.ForPlatform(40, 40);
        public static double DogHistoryDayTotalActivityUnitFontSize = PlatformHelper.ForPlatform(12, 12);
        public static double DogHistoryDayTotalActivityGoalFontSize = PlatformHelper.ForPlatform(11, 11);
        public static string DogHistoryDayTotalActivityValueFontFamily = OpenSansRegular;
        public static string DogHistoryDayTotalActivityFontFamily = OpenSansRegular;
        public static string DogHistoryDayMotivationFontFamily = OpenSansLightItalic;
        /// <summary>
        /// One of the few history sizes whose two arguments differ (20 and 19), so this text size
        /// does vary by platform.
        /// </summary>
        public static double DogHistoryDayMotivationFontSize = PlatformHelper.ForPlatform(20, 19);

        public static Color DogWeightHistoryBarNotSet = Color.FromRgb(113, 119, 123);
        public static Color DogWeightHistoryBarOnTarget = Color.FromRgb(0, 175, 127);
        public static Color DogWeightHistoryBarNotOnTarget = Color.FromRgb(5, 156, 230);
        /// <summary>
        /// Alpha 27/255 ≈ 0.11, a faint tint of the same RGB as DogWeightHistoryBarOnTarget.
        /// </summary>
        public static Color DogWeightHistorySwimlane = Color.FromRgba(0, 175, 127, 27);
        /// <summary>
        /// Aliases LightGrey, so the centre line shares the divider grey until an ideal weight is
        /// set.
        /// </summary>
        public static Color DogWeightHistoryCenterLineIdealWeightNotSetColor = LightGrey;
        public static Color DogWeightHistoryCenterLineIdealWeightSetColor = Color.FromRgb(138, 217, 190);
        public static Color DogWeightHistorySwimLaneColor = Color.FromRgb(229, 246, 242);
        public static Color DogWeightHistoryDateTextColor = DogWeightHistoryBarNotSet;
        public static Color DogWeightHistoryBg = BackgroundGrey;
        public static string DogWeightHistorySemiBoldFontFamily = OpenSansSemiBold;
        public static double DogWeightHistoryLargeFontSize = PlatformHelper.ForPlatform(30, 30);
        public static double DogWeightHistorySmallFontSize = PlatformHelper.ForPlatform(15, 15);

        /// <summary>
        /// The d suffix makes ForPlatform infer double. The int pairs elsewhere infer int and widen
        /// on assignment, which gives the same result for whole numbers.
        /// </summary>
        public static double DogWeightCurrentFontSize = PlatformHelper.ForPlatform(15d, 15d);

        public static double DogWeightCurrentIdealAmountFontSize = PlatformHelper.ForPlatform(20d, 20d);
        public static Color DogWeightCurrentIdealAmountColor = Color.Black;

        public static double DogWeightCurrentIdealUnitFontSize = PlatformHelper.ForPlatform(15d, 15d);
        public static Color DogWeightCurrentIdealUnitColor = MediumDarkGrey;

        public static double DogWeightSetIdealFontSize = PlatformHelper.ForPlatform(15d, 15d);
        /// <summary>
        /// Takes the accent through DarkOrange, so it moves with that colour as long as it stays
        /// below it.
        /// </summary>
        public static Color DogWeightSetIdealColor = DarkOrange;
        public static Color DogWeightIdealWeeksToGoTextColor = Color.FromRgb(0, 141, 103);
        public static double DogWeightIdealWeeksToGoFontSize = PlatformHelper.ForPlatform(13d, 13d);

        public static string DogWeightHistoryDateFontFamily = OpenSansRegular;
        public static double DogWeightHistoryDateFontSize = PlatformHelper.ForPlatform(12, 12);
        public static double DogWeightHistoryYearFontSize = PlatformHelper.ForPlatform(16, 16);
        public static string DogWeightHistoryMeasureFontFamily = OpenSansBold;
        public static double DogWeightHistoryMeasureFontSize = PlatformHelper.ForPlatform(17, 17);

        public static string DogWeightDetailDateFontFamily = OpenSansRegular;
        public static double DogWeightDetailDateFontSize = PlatformHelper.ForPlatform(14, 14);

        public static string SideMenuItemLargeFontFamily = OpenSansRegular;
        public static string SideMenuItemSmallFontFamily = OpenSansRegular;
        public static double SideMenuItemLargeFontSize = PlatformHelper.ForPlatform(20, 20);
        public static double SideMenuItemSmallFontSize = PlatformHelper.ForPlatform(18, 16);
        public static Color SideMenuItemLarge = MediumGrey;
        public static Color SideMenuItemSmall = Color.FromRgb(103, 103, 103);
        public static Color SideMenuBackground = Color.FromHex("#FAFCFE");

        public static Color TourBackgroundColor = Color.FromRgb(245, 247, 249);
        /// <summary>
        /// A literal equal to DarkGreyBlue, and the next line equals LightGreyBlue. Like the other
        /// literal copies, they do not follow edits to those fields.
        /// </summary>
        public static Color TourLargeFontColor = Color.FromRgb(34, 39, 44);
        public static Color TourSmallFontColor = Color.FromRgb(113, 119, 124);
        public static Color TourDotColor = TourSmallFontColor;
        /// <summary>
        /// The selected tour dot uses the accent; the unselected dot copies the small tour text
        /// colour from the line above.
        /// </summary>
        public static Color TourDotSelectedColor = DarkOrange;
        public static string TourLargeFontFamily = OpenSansLight;
        public static string TourSmallFontFamily = OpenSansRegular;
        public static double TourLargeFontSize = PlatformHelper.ForPlatform(24, 24);
        public static double TourSmallFontSize = PlatformHelper.ForPlatform(14, 14);

        /// <summary>
        /// These three sizes step down in size. The first two pairs differ by 2 between the two
        /// platform arguments.
        /// </summary>
        public static double ShareDogLargeFontSize = PlatformHelper.ForPlatform(30, 28);
        public static double ShareDogMediumFontSize = PlatformHelper.ForPlatform(18, 16);
        public static double ShareDogSmallFontSize = PlatformHelper.ForPlatform(12, 12);

        public static Color ValidationErrorDefault = Color.FromRgb(189, 0, 0);

        /// <summary>
        /// General label, button, link and divider colours are all aliases of the base palette near
        /// the top, so each must stay below the colour it copies.
        /// </summary>
        public static Color PrimaryLabel = DarkGrey;
        public static Color SecondaryLabel = MediumGrey;
        public static Color TitleLabel = MediumGrey;

        public static Color PrimaryButton = DarkOrange;
        public static Color SecondaryButton = MediumDarkGrey;
        public static Color ButtonDisabled = LightGrey;

        public static Color PrimaryLink = DarkOrange;
        public static Color LinkPrimaryDisabled = MediumGrey;

        public static Color SelectEntryOn = Color.Black;
        public static Color SelectEntryOff = MediumGrey;

        public static Color PrimaryDivider = LightGrey;

        public static Color CellBackground = LightGrey;

        public static string PrimaryLabelFontFamily = OpenSansRegular;
        public static double PrimaryLabelFontSize = PlatformHelper.ForPlatform(16, 16);

        public static string SecondaryLabelFontFamily = OpenSansRegular;
        public static double SecondaryLabelFontSize = PlatformHelper.ForPlatform(15, 16);

        public static string PrimaryButtonFontFamily = OpenSansRegular;
        public static double PrimaryButtonFontSize = PlatformHelper.ForPlatform(16, 16);

        public static string EntryFontFamily = OpenSansRegular;
        public static double EntryFontSize = PlatformHelper.ForPlatform(19, 20);
        public static double EntryTitleFontSize = PlatformHelper.ForPlatform(15, 16);
        public static double EntryTitleSmallFontSize = PlatformHelper.ForPlatform(12, 12);

        public static string PrimaryPickerFontFamily = OpenSansRegular;
        public static double PrimaryPickerFontSize = PlatformHelper.ForPlatform(20, 18);

        /// <summary>
        /// A chained alias: the family comes through PrimaryPickerFontFamily from OpenSansRegular,
        /// and the size copies the number PrimaryPickerFontSize already resolved, so date and plain
        /// pickers match.
        /// </summary>
        public static string DatePickerFontFamily = PrimaryPickerFontFamily;
        public static double DatePickerFontSize = PrimaryPickerFontSize;
        public static double DatePickerTitleFontSize = PlatformHelper.ForPlatform(15, 16);

        public static string EntryErrorFontFamily = OpenSansRegular;
        public static double EntryErrorFontSize = PlatformHelper.ForPlatform(12, 12);

        public static string PrimaryLinkFontFamily = OpenSansRegular;
        public static double PrimaryLinkFontSize = PlatformHelper.ForPlatform(15, 14);

        public static string SelectEntryFontFamily = OpenSansRegular;
        public static double SelectEntryFontSize = PlatformHelper.ForPlatform(19, 20);
        public static double SelectEntryTitleFontSize = PlatformHelper.ForPlatform(15, 16);
        public static double SelectEntryItemFontSize = PlatformHelper.ForPlatform(12, 12);

        public static string TextCellFontFamily = OpenSansRegular;
        public static string TextCellFontFamilySelected = OpenSansSemiBold;
        /// <summary>
        /// The selected state switches only the font family to semibold; the size is shared.
        /// </summary>
        public static double TextCellFontSize = PlatformHelper.ForPlatform(17, 18);

        public static string MediumLabelFontFamily = OpenSansRegular;
        public static double MediumLabelFontSize = PlatformHelper.ForPlatform(18, 18);

        public static string LargeLabelFontFamily = OpenSansSemiBold;
        public static double LargeLabelFontSize = PlatformHelper.ForPlatform(30, 30);

        public static string SuperLargeLabelFontFamily = OpenSansSemiBold;
        public static double SuperLargeLabelFontSize = PlatformHelper.ForPlatform(100, 100);

        public static string IconLinkFontFamily = OpenSansSemiBold;
        public static double IconLinkFontSize = PlatformHelper.ForPlatform(16, 16);

        public static string OnboardingLargeLabelFontFamily = OpenSansLight;
        /// <summary>
        /// A plain number, not passed through ForPlatform, so this size is the same on every
        /// platform. MonthTextFontSize and the ledger sizes below are set the same way.
        /// </summary>
        public static double OnboardingLargeLabelFontSize = 25;

        public static string GoalLabelFontFamily = OpenSansRegular;
        public static double GoalLabelFontSize = PlatformHelper.ForPlatform(60, 60);

        public static Color NavBarColor_Onboarding = DarkOrange;
        public static Color PrimaryBackground = Color.White;
        public static string NavTitleFontFamily = OpenSansRegular;
        public static double NavTitleFontSize = PlatformHelper.ForPlatform(20, 22);
        public static string NavActionFontFamily = OpenSansRegular;
        public static double NavActionFontSize = PlatformHelper.ForPlatform(17, 17);
        public static string NavActionPawFontFamily = OpenSansSemiBold;
        public static double NavActionPawFontSize = PlatformHelper.ForPlatform(17, 17);
        public static string DogHeaderTitleLabelFontFamily = OpenSansLight;
        public static double DogHeaderTitleLabelFontSize = PlatformHelper.ForPlatform(24, 26);

        /// <summary>
        /// The bar height without any safe-area inset. NavBarWithStatusBarHeight starts from this
        /// value.
        /// </summary>
        public static double NavBarHeight = PlatformHelper.ForPlatform(80, 70);
        /// <summary>
        /// Computed on every read rather than stored, so it reflects whatever safe-area service the
        /// container returns at that moment.
        /// </summary>
        public static double NavBarWithStatusBarHeight
        {
            get
            {
                var height = NavBarHeight;

                // The service is resolved each time the property is read; nothing is cached in
                // this class.
                var safeAreaService = AlviVelIoC.Resolve<ISafeAreaService>();

                // When resolution yields null, the plain NavBarHeight is returned unchanged. For
                // example, with NavBarHeight at 70 and no service, the result is 70.
                if (safeAreaService != null)
                {
                    // Passes the base height, the Top side flag and true. The returned value
                    // replaces the base height.
                    height = safeAreaService.GetHeightIncludingSafeArea(height, SafeAreaSideTypeFlags.Top, true);
                }

                return height;
            }
        }
        /// <summary>
        /// A shorter bar height, also chosen per platform. Unlike NavBarWithStatusBarHeight, it
        /// gets no safe-area adjustment here.
        /// </summary>
        public static double SlimNavBarHeight = PlatformHelper.ForPlatform(40, 50);


        public static string DogLoadingTitleFontFamily = OpenSansLight;
        public static double DogLoadingTitleFontSize = PlatformHelper.ForPlatform(38, 38);
        public static string DogLoadingContentFontFamily = OpenSansRegular;
        public static double DogLoadingContentFontSize = PlatformHelper.ForPlatform(17, 17);
        public static double DogLoadingContentSmallFontSize = PlatformHelper.ForPlatform(13, 15);

        public static Color DogLoadingTextColour = Color.FromRgb(60, 60, 60);

        public static string TopTabBarTitleFont = OpenSansBold;
        /// <summary>
        /// Declared float, unlike the double font sizes elsewhere, so readers expecting double must
        /// convert it.
        /// </summary>
        public static float TopTabBarTitleSize = 16;
        public static Color TopTabBarBackground = PrimaryBackground;
        public static Color TopTabBarUnSelectedText = MediumDarkGrey;
        public static Color TopTabBarSelectedText = DarkOrange;

        public static Color BottomBarBackground = Color.FromHex("#F9F9F9");
        public static Color BottomBarHighlight = DarkOrange;
        /// <summary>
        /// A two-step alias: BottomBarText copies BottomBarHighlight, which copies DarkOrange. All
        /// three must keep this top-to-bottom order.
        /// </summary>
        public static Color BottomBarText = BottomBarHighlight;
        public static Color BottomBarLine = Color.FromHex("#E0E4E8");

        /// <summary>
        /// A fixed number that does not go through ForPlatform or the safe-area service.
        /// </summary>
        public static double TopSplitViewHeightInPixels = 127;

        public static string StraplineFontFamily= OpenSansLightItalic;
        public static double StraplineFontSize = PlatformHelper.ForPlatform(21, 21);

        public static string AlviVelAttachedLabelFontFamily = OpenSansRegular;
        public static double AlviVelAttachedLabelFontSize = PlatformHelper.ForPlatform(18, 18);

        public static string DogWeightWizardLabelFontFamily = OpenSansRegular;
        public static double DogWeightWizardLabelFontSize = PlatformHelper.ForPlatform(19, 19);
        public static string DogWeightWizardEntryFontFamily = OpenSansRegular;

        /// <summary>
        /// The status bar colour is a little darker than the background on the next line; the two
        /// are separate literals.
        /// </summary>
        public static Color ConsultVetStatusBarColor = Color.FromRgb(67, 74, 79);
        public static Color ConsultVetBackground = Color.FromRgb(71, 78, 83);

        public static string BodyConditionTitleFontFamily = OpenSansLight;
        public static double BodyConditionTitleFontSize = PlatformHelper.ForPlatform(30, 30);

        public static string BodyConditionSubTitleFontFamily = OpenSansBold;
        public static double BodyConditionSubTitleFontSize = PlatformHelper.ForPlatform(18, 18);

        public static string BodyConditionContentFontFamily = OpenSansRegular;
        public static string BodyConditionContentBoldFontFamily = OpenSansBold;
        public static double BodyConditionContentFontSize = PlatformHelper.ForPlatform(17, 17);

        public static string BodyConditionButtonFontFamily = OpenSansSemiBold;
        public static double BodyConditionButtonFontSize = PlatformHelper.ForPlatform(17, 17);

        public static string SetIdealWeightLabelFontFamily = OpenSansRegular;
        public static double SetIdealWeightEntryLabelFontSize = PlatformHelper.ForPlatform(18, 18);
        public static double SetIdealWeightLabelFontSize = PlatformHelper.ForPlatform(19, 19);
        public static double SetIdealWeightValidationLabelFontSize = PlatformHelper.ForPlatform(15, 15);
        public static string SetIdealWeightEntryFontFamily = OpenSansRegular;

        public static string InitalLoadingMessageFontFamily = OpenSansLight;
        public static double InitalLoadingMessageFontSize = PlatformHelper.ForPlatform(26, 26);
        public static Color InitalLoadingMessageTextColor = Color.FromRgb(60, 60, 60);

        public static string BadgeAlbumHeadingFontFamily = OpenSansRegular;
        public static double BadgeAlbumHeadingFontSize = PlatformHelper.ForPlatform(15, 15);
        public static Color BadgeAlbumHeadingTextColour = Color.FromRgb(113, 119, 124);

        public static double BadgeAlbumNameFontSize = PlatformHelper.ForPlatform(15, 15);

        public static string BadgeAlbumEmptyContentFontFamily = OpenSansLight;
        public static double BadgeAlbumEmptyHeadingFontSize = PlatformHelper.ForPlatform(20, 21);
        public static double BadgeAlbumEmptyContentFontSize = PlatformHelper.ForPlatform(14, 14);
        public static Color BadgeAlbumEmptyContentTextColour = Color.FromRgb(34, 39, 44);

        public static double BadgeAlbumAlviVelLifeAdvertFontSize = PlatformHelper.ForPlatform(14, 14);
        public static Color BadgeAlbumAlviVelLifeAdvertTextColour = Color.FromRgb(34, 39, 44);

        public static string BadgeDetailAwardedHeadingFontFamily = OpenSansLight;
        public static double BadgeDetailAwardedFontSize = PlatformHelper.ForPlatform(13, 13);

        public static string BadgeDetailProgressHeadingFontFamily = OpenSansBold;
        public static double BadgeDetailProgressFontSize = PlatformHelper.ForPlatform(16, 16);

        public static string BadgeDetailHeadingFontFamily = OpenSansLight;
        public static double BadgeDetailHeadingFontSize = PlatformHelper.ForPlatform(22, 22);

        public static string BadgeDetailDescriptionFontFamily = OpenSansRegular;
        public static double BadgeDetailDescriptionFontSize = PlatformHelper.ForPlatform(14, 14);

        public static string BadgeDetailPointsRegularFontFamily = OpenSansRegular;
        public static string BadgeDetailPointsBoldFontFamily = OpenSansBold;
        public static double BadgeDetailInProgressPointsFontSize = PlatformHelper.ForPlatform(14, 14);
        public static double BadgeDetailAwardedPointsFontSize = PlatformHelper.ForPlatform(16, 16);
        public static Color BadgeDetailPointsNotAwardedTextColor = Color.FromRgb(188, 188, 188);
        /// <summary>
        /// The same RGB as DarkOrange written as a literal, as is PointsTextLinkTextColour, so
        /// changing DarkOrange leaves these links unchanged.
        /// </summary>
        public static Color BadgeDetailPointsLinkTextColor = Color.FromRgb(235, 93, 63);
        public static Color BadgeDetailPointsNoLinkTextColor = Color.Black;

        public static Color PointsBg = BackgroundGrey;

        public static string PointsHeadingFontFamily = OpenSansLight;
        public static double PointsHeadingFontSize = PlatformHelper.ForPlatform(25, 26);

        public static Color PointsContentTextColour = Color.FromRgb(34, 39, 44);
        public static string PointsContentFontFamily = OpenSansRegular;
        public static double PointsContentMediumFontSize = PlatformHelper.ForPlatform(13, 13);

        public static double PointsSmallPrintFontSize = PlatformHelper.ForPlatform(10, 10);
        public static Color PointsSmallPrintTextColour = Color.FromRgb(97, 97, 97);

        public static string PointsTextLinkFontFamily = OpenSansSemiBold;
        public static double PointsTextLinkFontSize = PlatformHelper.ForPlatform(13, 13);
        public static Color PointsTextLinkTextColour = Color.FromRgb(235, 93, 63);

        public static string PointsBalanceFontFamily = OpenSansLight;
        public static double PointsBalanceFontSize = PlatformHelper.ForPlatform(28, 28);
        public static Color PointsBalanceTextColor = Color.Black;
        public static string PointsBalanceSubtitleFontFamily = OpenSansRegular;
        public static double PointsBalanceSubtitleFontSize = PlatformHelper.ForPlatform(10, 10);
        /// <summary>
        /// Aliases LightGreyBlue, so the subtitle matches SecondaryText.
        /// </summary>
        public static Color PointsBalanceSubtitleTextColor = LightGreyBlue;
        /// <summary>
        /// The same RGB as AlviVelLifeBackground. The two are separate values, so change both to
        /// keep them matching.
        /// </summary>
        public static Color PointsBalanceBackgroundColor = Color.FromRgb(255, 243, 226);

        public static string TariffSubHeadingFontFamily = OpenSansSemiBold;
        public static double TariffSubHeadingFontSize = PlatformHelper.ForPlatform(14, 14);
        public static string TariffContentFontFamily = OpenSansRegular;

        public static double TierNameFontSize = PlatformHelper.ForPlatform(20, 20);
        public static double TierPointsTargetFontSize = PlatformHelper.ForPlatform(14, 14);
        public static double TierChangeMessageFontSize = PlatformHelper.ForPlatform(14, 14);

        public static Color LedgerBackgroundColour = Color.White;
        public static Color LedgerDaySeparatorColour = Color.FromRgb(237, 239, 241);

        public static Color MonthTextColour = DarkGreyBlue;
        public static string MonthTextFontFamily = OpenSansSemiBold;
        /// <summary>
        /// Month header, month total and day sizes are plain numbers, the same on every platform.
        /// </summary>
        public static double MonthTextFontSize = 14;

        public static Color MonthTotalColour = DarkGreyBlue;
        public static string MonthTotalFontFamily = OpenSansSemiBold;
        public static double MonthTotalFontSize = 14;

        public static Color DayTextColour = DarkGreyBlue;
        public static string DayTextFontFamily = OpenSansSemiBold;
        public static double DayTextFontSize = 12;

        public static Color PointsTransactionTextColour = LightGreyBlue;
        public static string PointsTransactionFontFamily = OpenSansRegular;
        public static double PointsTransactionFontSize = 12;

        /// <summary>
        /// Left and Right take the 8 from FrameHorizontalMargin; Top is left at 0. Bottom is 10 for
        /// one ForPlatform argument and 0 for the other.
        /// </summary>
        public static Thickness PointsListHeaderFrameMargin = new Thickness()
        {
            Left = FrameHorizontalMargin,
            Right = FrameHorizontalMargin,
            Bottom = PlatformHelper.ForPlatform<double>(GroupSeparation, 0)
        };

        /// <summary>
        /// The 10 and 0 are swapped relative to the header frame's Bottom. If ForPlatform picks the
        /// same argument position for both, the 10-unit gap sits either below the header frame or
        /// above the group header, never both.
        /// </summary>
        public static Thickness PointsListGroupHeaderTopMargin = new Thickness()
        {
            Top = PlatformHelper.ForPlatform<double>(0, GroupSeparation)
        };

        /// <summary>
        /// The two-argument Thickness sets horizontal then vertical, so Left and Right are 15, and
        /// Top and Bottom are both the platform value, 12 or 15.
        /// </summary>
        public static Thickness PointsListGroupHeaderPadding = new Thickness(15, PlatformHelper.ForPlatform(12, 15));

        /// <summary>
        /// Kept as its own literal rather than an alias of PointsBalanceBackgroundColor. Editing
        /// one does not change the other.
        /// </summary>
        public static Color AlviVelLifeBackground = Color.FromRgb(255, 243, 226);
        /// <summary>
        /// Both arguments are 13, so this size is the same on every platform.
        /// </summary>
        public static double AlviVelLifeNotAMemberFontSize = PlatformHelper.ForPlatform(13, 13);
    }
}
