/*
 * Renders one leaderboard entry as a lozenge: a circular photo plus rank, name and value text,
 * whose fonts, colours and margins are exposed as bindable properties. Two private handlers derive
 * those presentation values: HandleSize from IsSmall, and HandleLozengeStyle from
 * IsUsersDogAndFirst, IsHighlighted and IsAverageDog. Both handlers run once in the constructor
 * and again whenever one of their input properties changes. The photo is built only when
 * RoundedFrame reports a size, and it is rebuilt on every size change. After that, Image changes
 * are pushed into the existing photo, and the frame's opacity is animated to 1 once the image
 * loader signals it has finished.
 */
using System.Drawing;
using System.Windows.Input;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Pack.Leaderboards
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaderboardLozengeView : ContentView
    {
        public LeaderboardLozengeView()
        {
            // Must come first, because RoundedFrame is created here and the lines below use it.
            InitializeComponent();

            HorizontalOptions = LayoutOptions.FillAndExpand;

            // Each bool starts false, and a property-changed callback does not fire when a value
            // is set to what it already is. Without these calls, a view that stays non-small and
            // unstyled would never get its fonts, margins or colours.
            HandleSize();
            HandleLozengeStyle();

            // The photo needs the frame's height, so it is built in this handler and not in the
            // constructor.
            RoundedFrame.SizeChanged += RoundedFrameOnSizeChanged;

            // Assigned before any size change can occur, because the size handler passes this
            // command to the photo as its FinishCommand.
            LoadFinishedCommand = new BaseCommand(FadeImageIn);
        }

        private async System.Threading.Tasks.Task FadeImageIn(object? obj)
        {
            // Animates opacity to 1 over 500 ms. The photo's own fade is turned off, so this is
            // the only fade the row shows.
            await RoundedFrame.FadeTo(1, 500);
        }

        private void RoundedFrameOnSizeChanged(object sender, System.EventArgs e)
        {
            // The frame's height is used for both dimensions, so the photo is square. For example,
            // a frame 60 high gives a 60 by 60 request, with the 2-unit margin added on each side.
            var width = RoundedFrame.Height;

            // A new photo is created on every size change and replaces the previous content. If
            // the source fails to load, it shows the default profile picture, and it downsamples
            // in device-independent units to the requested size.
            var image = new PackCachedImage
            {
                Margin = 2,
                WidthRequest = width,
                HeightRequest = width,
                Aspect = Aspect.AspectFill,
                ErrorPlaceholder = new FileImageSource
                {
                    File = "DogProfile/profileDefault.png"
                },
                DownsampleToViewSize = true,
                DownsampleUseDipUnits = true,
                Source = Image,
                FadeAnimationEnabled = false,
                FinishCommand = LoadFinishedCommand
            };
            // Crops the bitmap to a circle with no border of its own.
            image.Transformations.Add(new CircleTransformation{BorderSize = 0});

            // OnImageChanged relies on finding this PackCachedImage as the frame's content.
            RoundedFrame.Content = image;
        }

        public Xamarin.Forms.Color ImageOutlineColour
        {
            get => (Xamarin.Forms.Color) GetValue(ImageOutlineColourProperty);
            set => SetValue(ImageOutlineColourProperty, value);
        }

        public Xamarin.Forms.Color LozengeBackgroundColour
        {
            get => (Xamarin.Forms.Color) GetValue(LozengeBackgroundColourProperty);
            set => SetValue(LozengeBackgroundColourProperty, value);
        }

        public bool IsUsersDogAndFirst
        {
            get => (bool) GetValue(IsUsersDogAndFirstProperty);
            set => SetValue(IsUsersDogAndFirstProperty, value);
        }

        public bool IsAverageDog
        {
            get => (bool) GetValue(IsAverageDogProperty);
            set => SetValue(IsAverageDogProperty, value);
        }

        public Xamarin.Forms.Color PrimaryTextColour
        {
            get => (Xamarin.Forms.Color) GetValue(PrimaryTextColourProperty);
            set => SetValue(PrimaryTextColourProperty, value);
        }

        public ImageSource Image
        {
            get => (ImageSource) GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public string Rank
        {
            get => (string) GetValue(RankProperty);
            set => SetValue(RankProperty, value);
        }

        public string DogName
        {
            get => (string) GetValue(DogNameProperty);
            set => SetValue(DogNameProperty, value);
        }

        public string ValueDisplay
        {
            get => (string) GetValue(ValueDisplayProperty);
            set => SetValue(ValueDisplayProperty, value);
        }

        public Thickness LabelMarginThickness
        {
            get => (Thickness) GetValue(LabelMarginThicknessProperty);
            set => SetValue(LabelMarginThicknessProperty, value);
        }

        public double RankFontSize
        {
            get => (double) GetValue(RankFontSizeProperty);
            set => SetValue(RankFontSizeProperty, value);
        }

        public double DogNameFontSize
        {
            get => (double) GetValue(DogNameFontSizeProperty);
            set => SetValue(DogNameFontSizeProperty, value);
        }

        public double ValueDisplayFontSize
        {
            get => (double) GetValue(ValueDisplayFontSizeProperty);
            set => SetValue(ValueDisplayFontSizeProperty, value);
        }

        public string FontFamily
        {
            get => (string) GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public Xamarin.Forms.Color SecondaryTextColour
        {
            get => (Xamarin.Forms.Color) GetValue(SecondaryTextColourProperty);
            set => SetValue(SecondaryTextColourProperty, value);
        }

        public bool IsSmall
        {
            get => (bool) GetValue(IsSmallProperty);
            set => SetValue(IsSmallProperty, value);
        }

        /// <summary>
        /// Called by the photo when loading ends, and it triggers FadeImageIn; it is private, so
        /// callers cannot replace it.
        /// </summary>
        private ICommand LoadFinishedCommand { get; }

        public bool IsHighlighted
        {
            get => (bool) GetValue(IsHighlightedProperty);
            set => SetValue(IsHighlightedProperty, value);
        }

        /// <summary>
        /// Changing IsSmall recomputes all three font sizes and the label margin together.
        /// </summary>
        public static BindableProperty IsSmallProperty = BindablePropertyCreator.Create(
            (LeaderboardLozengeView self) => self.IsSmall,
            propertyChanged: OnIsSmallChanged);

        private static void OnIsSmallChanged(BindableObject bindable, bool oldvalue,
            bool newvalue)
        {
            var self = (LeaderboardLozengeView) bindable;

            self.HandleSize();
        }

        /// <summary>
        /// IsHighlighted, IsAverageDog and IsUsersDogAndFirst all call the same HandleLozengeStyle.
        /// The result therefore depends on all three current values, whichever one changed.
        /// </summary>
        public static BindableProperty IsHighlightedProperty = BindablePropertyCreator.Create(
            (LeaderboardLozengeView self) => self.IsHighlighted,
            propertyChanged: OnHighlightedChanged);

        private static void OnHighlightedChanged(BindableObject bindable, bool oldValue, bool newValue)
        {
            var self = (LeaderboardLozengeView) bindable;

            self.HandleLozengeStyle();
        }

        public static BindableProperty IsAverageDogProperty = BindablePropertyCreator.Create(
            (LeaderboardLozengeView self) => self.IsAverageDog,
            propertyChanged: OnIsAverageDogChanged);

        private static void OnIsAverageDogChanged(BindableObject bindable, bool oldvalue,
            bool newvalue)
        {
            var self = (LeaderboardLozengeView) bindable;

            self.HandleLozengeStyle();
        }

        public static BindableProperty IsUsersDogAndFirstProperty = BindablePropertyCreator.Create(
            (LeaderboardLozengeView self) => self.IsUsersDogAndFirst,
            propertyChanged: OnUserDogFirstChanged);

        private static void OnUserDogFirstChanged(BindableObject bindable, bool oldvalue,
            bool newvalue)
        {
            var self = (LeaderboardLozengeView) bindable;

            self.HandleLozengeStyle();
        }

        /// <summary>
        /// This property and the ones below it with no callback are written by the handlers. A
        /// value set from outside stays only until the next handler run overwrites it.
        /// </summary>
        public static BindableProperty LabelMarginThicknessProperty = BindablePropertyCreator.Create(
            (LeaderboardLozengeView self) => self.LabelMarginThickness);

        public static BindableProperty FontFamilyProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.FontFamily);

        public static BindableProperty RankFontSizeProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.RankFontSize);

        public static BindableProperty DogNameFontSizeProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.DogNameFontSize);

        public static BindableProperty ValueDisplayFontSizeProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.ValueDisplayFontSize);

        public static BindableProperty SecondaryTextColourProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.SecondaryTextColour);

        public static BindableProperty ImageProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.Image,
                propertyChanged: OnImageChanged);

        private static void OnImageChanged(BindableObject bindable, ImageSource oldvalue,
            ImageSource newvalue)
        {
            var self = (LeaderboardLozengeView) bindable;

            // Before the first size change there is no photo yet; the size handler reads Image then.
            if (self.RoundedFrame?.Content is PackCachedImage image)
            {
                // Swaps the source in place, so the photo keeps its size, circle crop and finish
                // command without being rebuilt.
                image.Source = newvalue;
            }
        }

        public static BindableProperty PrimaryTextColourProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.PrimaryTextColour);

        public static BindableProperty RankProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.Rank);

        public static BindableProperty DogNameProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.DogName);

        public static BindableProperty ValueDisplayProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.ValueDisplay);

        public static BindableProperty LozengeBackgroundColourProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.LozengeBackgroundColour);

        public static BindableProperty ImageOutlineColourProperty =
            BindablePropertyCreator.Create((LeaderboardLozengeView self) => self.ImageOutlineColour);

        /// <summary>
        /// Only two sizes exist. For example, IsSmall true gives rank 11, name 14, value 12 and an
        /// 8-unit vertical label margin, while false gives 20, 18, 14 and 12.
        /// </summary>
        private void HandleSize()
        {
            if (IsSmall)
            {
                RankFontSize = 11;
                DogNameFontSize = 14;
                ValueDisplayFontSize = 12;
                LabelMarginThickness = new Thickness(0, 8);
            }
            else
            {
                RankFontSize = 20;
                DogNameFontSize = 18;
                ValueDisplayFontSize = 14;
                LabelMarginThickness = new Thickness(0, 12);
            }
        }

        private void HandleLozengeStyle()
        {
            // The branches are checked in order, so IsUsersDogAndFirst outranks IsHighlighted.
            // With both true, the row gets the blue background with white bold text, not the
            // highlighted look.
            if (IsUsersDogAndFirst)
            {
                LozengeBackgroundColour = Colours.MidBlue;
                FontFamily = Brand.UbuntuBold;
                PrimaryTextColour = Colours.White;
                SecondaryTextColour = Colours.White;
            }
            else if (IsHighlighted)
            {
                LozengeBackgroundColour = Colours.VeryLightBlue;
                SecondaryTextColour = Colours.MidBlue;
                FontFamily = Brand.UbuntuBold;
                PrimaryTextColour = Colours.MidBlue;
            }
            else
            {
                // The default background is black at one tenth of its alpha, which gives a faint
                // grey tint over whatever lies behind the row.
                LozengeBackgroundColour = Colours.Black.MultiplyAlpha(0.1);
                SecondaryTextColour = Theme.TextColours.MidText;
                FontFamily = Brand.UbuntuRegular;
                PrimaryTextColour = Theme.TextColours.NormalText;
            }

            // Set after the branches, so the outline depends only on IsAverageDog. It is
            // transparent for the average entry and white for every other entry, in any style.
            ImageOutlineColour = IsAverageDog ? Xamarin.Forms.Color.Transparent : Colours.White;
        }
    }
}
