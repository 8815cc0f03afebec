/*
 * Builds a resource dictionary of button styles in code. It merges Typography for font sizes, adds
 * size values, then base styles, then colour and size variants that inherit from those bases by
 * key. Because each base is read back from the dictionary, a base must be added before any style
 * that uses it. Styles target either CustomButton or IconLinkView.
 */
using SkiaSharp.Views.Forms;

using Xamarin.Forms;
using Xamarin.Forms.Shapes;

using System;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Views.Shared;
using FFImageLoading.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Theme.Library
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Button : ResourceDictionary
    {
        /// <summary>
        /// Set as the icon on LinkButtonPrimaryOrange, LinkButtonSecondaryWhite and
        /// OrangeLinkIconButton only. The other link styles set no icon.
        /// </summary>
        private const string ExternalLinkIcon = "Social/external_link.png";

        public Button()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Typography is merged first because several styles read FontSize12 and FontSize14 from it
        /// immediately while being built.
        /// </summary>
        private void InitializeComponent()
        {
            MergedDictionaries.Add(new Typography());

            Add("NormalButtonHeight", 38d);
            Add("SmallButtonWidth", 235d);
            Add("SmallButtonHeight", 24d);

            Add("ButtonBase", CreateStyle(typeof(CustomButton), null,
                Set(View.VerticalOptionsProperty, LayoutOptions.Center),
                Set(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                Set(Xamarin.Forms.Button.FontSizeProperty, this["FontSize14"]),
                Set(Xamarin.Forms.Button.FontFamilyProperty, Brand.UbuntuRegular),
                Set(Xamarin.Forms.Button.BorderWidthProperty, 1d),
                Set(VisualElement.HeightRequestProperty, this["NormalButtonHeight"]),
                Set(Xamarin.Forms.Button.BorderColorProperty, Color.Transparent),
                Set(VisualElement.BackgroundColorProperty, Color.Transparent)));

            Add("IconButtonBase", CreateStyle(typeof(IconLinkView), null,
                Set(Frame.BorderColorProperty, Color.Transparent),
                Set(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                Set(Frame.HasShadowProperty, false)));

            Add("PrimaryButtonBase", CreateStyle(typeof(CustomButton), "ButtonBase",
                Set(Xamarin.Forms.Button.FontFamilyProperty, Brand.UbuntuBold)));

            Add("SecondaryButtonBase", CreateStyle(typeof(CustomButton), "ButtonBase",
                Set(Xamarin.Forms.Button.FontFamilyProperty, Brand.UbuntuRegular)));

            Add("TertiaryButtonBase", CreateStyle(typeof(CustomButton), "ButtonBase",
                Set(Xamarin.Forms.Button.FontFamilyProperty, Brand.UbuntuRegular),
                Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
                Set(VisualElement.WidthRequestProperty, this["SmallButtonWidth"])));

            // Orange buttons
            Add("ButtonPrimaryOrange", CreateStyle(typeof(CustomButton), "PrimaryButtonBase",
                Set(Xamarin.Forms.Button.TextColorProperty, TextColours.ReversedNormalText),
                Set(Xamarin.Forms.Button.BorderColorProperty, Brand.DarkOrange),
                Set(VisualElement.BackgroundColorProperty, Brand.DarkOrange)));

            Add("SmallButtonPrimaryOrange", CreateSmallStyle("ButtonPrimaryOrange"));

            Add("ButtonSecondaryOrange", CreateStyle(typeof(CustomButton), "SecondaryButtonBase",
                Set(Xamarin.Forms.Button.TextColorProperty, Brand.DarkOrange),
                Set(Xamarin.Forms.Button.BorderColorProperty, Brand.DarkOrange)));

            Add("SmallButtonSecondaryOrange", CreateSmallStyle("ButtonSecondaryOrange"));

            Add("ButtonTertiaryOrange", CreateStyle(typeof(CustomButton), "TertiaryButtonBase",
                Set(Xamarin.Forms.Button.BorderWidthProperty, 0d),
                Set(Xamarin.Forms.Button.TextColorProperty, Brand.DarkOrange)));

            Add("SmallButtonTertiaryOrange", CreateStyle(typeof(CustomButton), "ButtonTertiaryOrange",
                Set(Xamarin.Forms.Button.FontSizeProperty, this["FontSize12"])));

            Add("LinkButtonPrimaryOrange", CreateStyle(typeof(IconLinkView), "IconButtonBase",
                Set(IconLinkView.TextColourProperty, Colours.White),
                Set(Frame.BorderColorProperty, Brand.DarkOrange),
                Set(VisualElement.BackgroundColorProperty, Brand.DarkOrange),
                Set(IconLinkView.IconProperty, ExternalLinkIcon)));

            Add("LinkButtonSecondaryOrange", CreateStyle(typeof(IconLinkView), "IconButtonBase",
                Set(IconLinkView.TextColourProperty, Colours.PPOrange),
                Set(Frame.BorderColorProperty, Colours.PPOrange),
                Set(IconLinkView.FontFamilyProperty, Brand.UbuntuRegular),
                Set(VisualElement.BackgroundColorProperty, Color.Transparent)));

            // White buttons
            Add("ButtonPrimaryWhite", CreateStyle(typeof(CustomButton), "PrimaryButtonBase",
                Set(Xamarin.Forms.Button.TextColorProperty, Brand.DarkOrange),
                Set(Xamarin.Forms.Button.BorderColorProperty, Colours.White),
                Set(VisualElement.BackgroundColorProperty, Colours.White)));

            Add("SmallButtonPrimaryWhite", CreateSmallStyle("ButtonPrimaryWhite"));

            Add("ButtonSecondaryWhite", CreateStyle(typeof(CustomButton), "SecondaryButtonBase",
                Set(Xamarin.Forms.Button.TextColorProperty, TextColours.ReversedNormalText),
                Set(Xamarin.Forms.Button.BorderColorProperty, Colours.White)));

            Add("SmallButtonSecondaryWhite", CreateSmallStyle("ButtonSecondaryWhite"));

            Add("ButtonTertiaryWhite", CreateStyle(typeof(CustomButton), "TertiaryButtonBase",
                Set(Xamarin.Forms.Button.BorderWidthProperty, 0d),
                Set(Xamarin.Forms.Button.TextColorProperty, TextColours.ReversedNormalText)));

            Add("SmallButtonTertiaryWhite", CreateStyle(typeof(CustomButton), "ButtonTertiaryWhite",
                Set(Xamarin.Forms.Button.FontSizeProperty, this["FontSize12"])));

            Add("LinkButtonPrimaryWhite", CreateStyle(typeof(IconLinkView), "IconButtonBase",
                Set(IconLinkView.TextColourProperty, Brand.DarkOrange),
                Set(Frame.BorderColorProperty, Colours.White),
                Set(VisualElement.BackgroundColorProperty, Colours.White)));

            Add("LinkButtonSecondaryWhite", CreateStyle(typeof(IconLinkView), "IconButtonBase",
                Set(IconLinkView.TextColourProperty, Colours.White),
                Set(Frame.BorderColorProperty, Colours.White),
                Set(VisualElement.BackgroundColorProperty, Color.Transparent),
                Set(IconLinkView.IconProperty, ExternalLinkIcon)));

            // Icon buttons
            var iconButtonStyle = CreateStyle(typeof(IconLinkView), null,
                Set(Frame.BorderColorProperty, Color.Transparent),
                Set(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                Set(Frame.HasShadowProperty, false));
            iconButtonStyle.CanCascade = true;
            iconButtonStyle.ApplyToDerivedTypes = true;
            Add("IconButtonStyle", iconButtonStyle);

            Add("OrangeLinkIconButton", CreateStyle(typeof(IconLinkView), "IconButtonStyle",
                Set(Frame.BorderColorProperty, Brand.DarkOrange),
                Set(IconLinkView.TextColourProperty, Colours.White),
                Set(VisualElement.BackgroundColorProperty, Brand.PrimaryButton),
                Set(IconLinkView.IconProperty, ExternalLinkIcon)));

            Add("WhiteIconButton", CreateStyle(typeof(IconLinkView), "IconButtonStyle",
                Set(IconLinkView.TextColourProperty, Brand.PrimaryButton),
                Set(VisualElement.BackgroundColorProperty, Colours.White)));

            // Rounded buttons
            Add("WhitePrimaryButton", CreateStyle(typeof(CustomButton), null,
                Set(Xamarin.Forms.Button.FontSizeProperty, 17d),
                Set(VisualElement.BackgroundColorProperty, Color.White),
                Set(Xamarin.Forms.Button.TextColorProperty, Brand.DarkOrange),
                Set(Xamarin.Forms.Button.CornerRadiusProperty, 22),
                Set(View.MarginProperty, new Thickness(35d, 0d, 35d, 30d))));

            Add("TransparentButtonWhiteBorder", CreateStyle(typeof(CustomButton), null,
                Set(View.VerticalOptionsProperty, LayoutOptions.Center),
                Set(Xamarin.Forms.Button.FontSizeProperty, 17d),
                Set(Xamarin.Forms.Button.FontFamilyProperty, Brand.UbuntuRegular),
                Set(View.MarginProperty, new Thickness(35d, 0d, 35d, 30d)),
                Set(VisualElement.BackgroundColorProperty, Color.Transparent),
                Set(Xamarin.Forms.Button.TextColorProperty, Color.White),
                Set(Xamarin.Forms.Button.BorderColorProperty, Color.White),
                Set(Xamarin.Forms.Button.CornerRadiusProperty, 22),
                Set(Xamarin.Forms.Button.BorderWidthProperty, 2d)));

            Add("ButtonOrangeSecondary", CreateStyle(typeof(CustomButton), "TransparentButtonWhiteBorder",
                Set(Xamarin.Forms.Button.BorderColorProperty, Brand.DarkOrange),
                Set(Xamarin.Forms.Button.TextColorProperty, Brand.DarkOrange)));

            Add("ButtonOrangePrimary", CreateStyle(typeof(CustomButton), "TransparentButtonWhiteBorder",
                Set(Xamarin.Forms.Button.TextColorProperty, Color.White),
                Set(Xamarin.Forms.Button.BorderColorProperty, Brand.DarkOrange),
                Set(VisualElement.BackgroundColorProperty, Brand.DarkOrange)));
        }

        /// <summary>
        /// Small variants override size, padding and width but keep their base style's colours.
        /// </summary>
        private Style CreateSmallStyle(string basedOnKey)
        {
            return CreateStyle(typeof(CustomButton), basedOnKey,
                Set(Xamarin.Forms.Button.FontSizeProperty, this["FontSize12"]),
                Set(Xamarin.Forms.Button.PaddingProperty, new Thickness(25d, 0d, 25d, 0d)),
                Set(VisualElement.HeightRequestProperty, this["SmallButtonHeight"]),
                Set(View.HorizontalOptionsProperty, LayoutOptions.Center),
                Set(VisualElement.WidthRequestProperty, this["SmallButtonWidth"]));
        }

        /// <summary>
        /// Base keys are looked up with this[...] when the style is built, so the base style must
        /// already be added above; a missing key throws at construction rather than at first use.
        /// </summary>
        private Style CreateStyle(Type targetType, string basedOnKey, params Setter[] setters)
        {
            var style = new Style(targetType);
            if (basedOnKey != null)
            {
                // If the key holds a value that is not a Style, this cast throws.
                style.BasedOn = (Style)this[basedOnKey];
            }

            foreach (var setter in setters)
            {
                // Setters on a derived style override the base for the same property. For example,
                // PrimaryButtonBase replaces ButtonBase's regular font with bold.
                style.Setters.Add(setter);
            }

            return style;
        }

        private static Setter Set(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }
    }
}
