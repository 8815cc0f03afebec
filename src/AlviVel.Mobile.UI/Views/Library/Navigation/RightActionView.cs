/*
 * Shows a navigation-bar action as a horizontal row with a text label followed by a small image.
 * The bindable ActionText and ActionImageSource properties store the values, and their change
 * callbacks copy each new value into the child label or image. The constructor creates both
 * children from the properties' current values, so later changes reach the screen only through
 * those callbacks.
 */
using Xamarin.Forms;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    public class RightActionView : MR.Gestures.StackLayout
    {
        #region Bindable Properties

        /// <summary>
        /// The image source property
        /// </summary>
        public static readonly BindableProperty ActionImageSourceProperty =
            BindableProperty.Create(
                nameof(ActionImageSource),
                typeof(ImageSource),
                typeof(RightActionView),
                default(ImageSource),
                BindingMode.OneWay,
                propertyChanged: OnActionImageSourceChanged);

        /// <summary>
        /// Setting this goes through SetValue, so OnActionImageSourceChanged runs and forwards the
        /// value to ActionImage.
        /// </summary>
        public ImageSource ActionImageSource
        {
            get => (ImageSource)GetValue(ActionImageSourceProperty);
            set => SetValue(ActionImageSourceProperty, value);
        }

        /// <summary>
        /// Raises the action image source changed event.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void OnActionImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (RightActionView)bindable;
            // While ActionImage is null, the value stays only in the bindable property and nothing
            // on screen changes.
            if (view.ActionImage == null)
                return;
            // A null newValue is passed through as-is, which leaves the image with no source.
            view.ActionImage.Source = (ImageSource)newValue;
        }

        /// <summary>
        /// The title property.
        /// </summary>
        public static readonly BindableProperty ActionTextProperty =
            BindableProperty.Create(
                nameof(ActionText),
                typeof(string),
                typeof(RightActionView),
                "",
                BindingMode.OneWay,
                propertyChanged: OnTitleChanged);

        /// <summary>
        /// Defaults to an empty string, and each change is copied into ActionLabel.Text by
        /// OnTitleChanged.
        /// </summary>
        public string ActionText
        {
            get => (string)GetValue(ActionTextProperty);
            set => SetValue(ActionTextProperty, value);
        }

        /// <summary>
        /// Raises the title changed event.
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        /// <param name="oldValue">Old value.</param>
        /// <param name="newValue">New value.</param>
        static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (RightActionView)bindable;
            // Same guard as for the image: with no label, the new text is only stored.
            if (view.ActionLabel == null)
                return;
            view.ActionLabel.Text = (string)newValue;
        }
        #endregion


        /// <summary>
        /// The action image.
        /// </summary>
        public Image ActionImage;

        /// <summary>
        /// The action label.
        /// </summary>
        public CustomLabel ActionLabel;

        public RightActionView()
        {

            // On a fresh instance ActionText still holds its "" default, and the null-coalescing
            // turns a null value into an empty string.
            ActionLabel = new CustomLabel
            {
                AutomationId = "RightActionLabel",
                Text = (ActionText ?? string.Empty),
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                FontFamily = Brand.NavActionFontFamily,
                FontSize = Brand.NavActionFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center
            };

            // ActionImageSource is null on a fresh instance, so a source set later arrives through
            // the change callback. The 20x20 size with AspectFit scales the picture to fit inside
            // that box without cropping.
            ActionImage = new Image
            {
                AutomationId = "RightActionImage",
                BackgroundColor = Color.Transparent,
                Source = ActionImageSource,
                WidthRequest = 20,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };

            // This stackView content
            Spacing = 5;
            // Thickness order is left, top, right, bottom: 5 on the left, 12 above and below, none
            // on the right.
            Padding = new Thickness(5, 12, 0, 12);
            Margin = 0;

            Orientation = StackOrientation.Horizontal;
            // Add order sets the layout: the label comes first and its StartAndExpand takes spare
            // width, which pushes the image to the right end.
            Children.Add(ActionLabel);
            Children.Add(ActionImage);

        }
    }
}
