/*
 * Renders one navigation button whose look is driven by its ButtonType. A static table maps each
 * button type to a background image path, localized caption, text colour, size and left and right
 * grid margins. Whenever ButtonType is assigned, the change callback runs UpdateButtonType, which
 * copies that table entry into the bindable properties. The constructor calls the same method once
 * after loading the XAML so the initial type's values are applied. TapCommand is stored for
 * binding only and is not invoked here.
 */
using AlviVel.Mobile.UI.Converters;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using Xamarin.CommunityToolkit.Markup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.UI.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using AlviVel.Mobile.UI.Resources;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationButtonView : ContentView
    {
        /// <summary>
        /// One entry per button type, holding image path, caption, text colour, width, height, left
        /// margin and right margin in that order. Every type uses a 115 by 25 size. Save and Next
        /// use the orange text colour, and the other four use the reversed normal text colour.
        /// Menu, Save and Next put the wider margin on the right. Back, Previous and Cancel put it
        /// on the left.
        /// </summary>
        private static readonly Dictionary<NavigationButtonType, (string background, string text, Color textColor, double width, double height, GridLength leftMargin, GridLength rightMargin)> _navigationButtonTypeLookup =
            new Dictionary<NavigationButtonType, (string background, string text, Color textColor, double width, double height, GridLength leftMargin, GridLength rightMargin)>
            {
                { NavigationButtonType.Menu, ("Navigation/menuButton_background.png", CommonResources.NavigationMenu, TextColours.ReversedNormalText, 115d, 25d, (GridLength)4d, (GridLength)20d) },
                { NavigationButtonType.Back, ("Navigation/backButton_background.png", CommonResources.NavigationBack, TextColours.ReversedNormalText, 115d, 25d, (GridLength)10d, (GridLength)4d) },
                { NavigationButtonType.Previous, ("Navigation/previousButton_background.png", CommonResources.NavigationPrevious, TextColours.ReversedNormalText, 115d, 25d, (GridLength)12d, (GridLength)4d) },
                { NavigationButtonType.Cancel, ("Navigation/cancelButton_background.png", CommonResources.NavigationCancel, TextColours.ReversedNormalText, 115d, 25d, (GridLength)20d, (GridLength)4d) },
                { NavigationButtonType.Save, ("Navigation/saveButton_background.png", CommonResources.NavigationSave, Colours.PPOrange, 115d, 25d, (GridLength)4d, (GridLength)20d) },
                { NavigationButtonType.Next, ("Navigation/nextButton_background.png", CommonResources.NavigationNext, Colours.PPOrange, 115d, 25d, (GridLength)4d, (GridLength)12d) },
            };

        public static BindableProperty TapCommandProperty =
            BindablePropertyCreator.Create<NavigationButtonView, ICommand>(self => self.TapCommand, null, BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// Defaults to Back. Its change callback ignores the old and new values and rereads
        /// ButtonType through UpdateButtonType.
        /// </summary>
        public static readonly BindableProperty ButtonTypeProperty =
            BindablePropertyCreator.Create<NavigationButtonView, NavigationButtonType>(p => p.ButtonType, NavigationButtonType.Back, BindingMode.OneWay, null,
                (bindable, value, newValue) => ((NavigationButtonView)bindable).UpdateButtonType(), null, null, null);
        public static readonly BindableProperty TextProperty =
            BindablePropertyCreator.Create<NavigationButtonView, string>(p => p.Text, null, BindingMode.OneWay, null, null, null, null, null);
        /// <summary>
        /// Only UpdateButtonType assigns this, through the private setter, so callers choose an
        /// image by choosing a ButtonType.
        /// </summary>
        public static BindableProperty BackgroundImageProperty =
            BindablePropertyCreator.Create<NavigationButtonView, ImageSource>(self => self.BackgroundImage, null, BindingMode.OneWay, null, null, null, null, null);
        public static BindableProperty TextColorProperty =
            BindablePropertyCreator.Create<NavigationButtonView, Color>(self => self.TextColor, default(Color), BindingMode.OneWay, null, null, null, null, null);
        public static BindableProperty LeftMarginProperty =
            BindablePropertyCreator.Create<NavigationButtonView, GridLength>(self => self.LeftMargin, default(GridLength), BindingMode.OneWay, null, null, null, null, null);
        public static BindableProperty RightMarginProperty =
            BindablePropertyCreator.Create<NavigationButtonView, GridLength>(self => self.RightMargin, default(GridLength), BindingMode.OneWay, null, null, null, null, null);

        public NavigationButtonView()
        {
            InitializeComponent();
            // Applies the entry for the initial ButtonType, Back unless it is set later, even if
            // ButtonType is never assigned.
            UpdateButtonType();
        }

        public ICommand TapCommand
        {
            get => (ICommand)GetValue(TapCommandProperty);
            set => SetValue(TapCommandProperty, value);
        }

        public NavigationButtonType ButtonType
        {
            get => (NavigationButtonType)GetValue(ButtonTypeProperty);
            set => SetValue(ButtonTypeProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ImageSource BackgroundImage
        {
            get => (ImageSource)GetValue(BackgroundImageProperty);
            private set => SetValue(BackgroundImageProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public GridLength LeftMargin
        {
            get => (GridLength)GetValue(LeftMarginProperty);
            set => SetValue(LeftMarginProperty, value);
        }

        public GridLength RightMargin
        {
            get => (GridLength)GetValue(RightMarginProperty);
            set => SetValue(RightMarginProperty, value);
        }

        private void UpdateButtonType()
        {
            // The indexer throws KeyNotFoundException for any NavigationButtonType value that has
            // no entry in the table.
            var (background, text, textColor, width, height, leftMargin, rightMargin) = _navigationButtonTypeLookup[ButtonType];
            BackgroundImage = ImageSource.FromFile(background);
            // Overwrites any caption set earlier, so a custom Text must be assigned after
            // ButtonType or it is replaced by the localized default.
            Text = text;
            TextColor = textColor;
            // Sets WidthRequest and HeightRequest on the view itself, so each type change also
            // resizes the control.
            WidthRequest = width;
            HeightRequest = height;
            LeftMargin = leftMargin;
            RightMargin = rightMargin;
        }
    }
}
