/*
 * A horizontal gesture-aware stack that shows a text label followed by a 20 by 20 image, both
 * created in the constructor. Two bindable properties feed these children: setting ActionText or
 * ActionImageSource runs a static change callback, which copies the new value onto the matching
 * child control.
 */
using Xamarin.Forms;

using AlviVel.Mobile.Controls;

namespace AlviVel.Mobile.Views
{
    public class RightActionView : MR.Gestures.StackLayout
    {
        /// <summary>
        /// Registered under the name ActionImageSource, so bindings to that name resolve here. The
        /// null default leaves the image without a source.
        /// </summary>
        public static readonly BindableProperty RightViewProperty = BindableProperty.Create(
            propertyName: nameof(ActionImageSource),
            returnType: typeof(ImageSource),
            declaringType: typeof(RightActionView),
            defaultValue: null,
            propertyChanged: OnActionImageSourceChanged);

        /// <summary>
        /// The string.Empty default means ActionText reads as empty rather than null unless null is
        /// set explicitly.
        /// </summary>
        public static readonly BindableProperty ActionTextProperty = BindableProperty.Create(
            propertyName: nameof(ActionText),
            returnType: typeof(string),
            declaringType: typeof(RightActionView),
            defaultValue: string.Empty,
            propertyChanged: OnTitleChanged);

        public Image ActionImage;

        public CustomLabel ActionLabel;

        public RightActionView()
        {
            this.ActionLabel = new CustomLabel
            {
                AutomationId = "RightActionLabel",
                Text = this.ActionText ?? string.Empty,
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                FontFamily = Theme.Brand.NavActionFontFamily,
                FontSize = Theme.Brand.NavActionFontSize,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center
            };

            this.ActionImage = new Image
            {
                AutomationId = "RightActionImage",
                BackgroundColor = Color.Transparent,
                Source = this.ActionImageSource,
                WidthRequest = 20,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };

            this.Spacing = 5;
            // Padding is 5 on the left, 12 on the top and bottom, and 0 on the right, so the image
            // sits flush against the right edge.
            this.Padding = new Thickness(5, 12, 0, 12);
            this.Margin = 0;
            this.Orientation = StackOrientation.Horizontal;

            // Adding the label first places the image to its right. The label's StartAndExpand
            // takes the leftover width and pushes the image to the end.
            this.Children.Add(this.ActionLabel);
            this.Children.Add(this.ActionImage);
        }

        public ImageSource ActionImageSource
        {
            get => (ImageSource)GetValue(RightViewProperty);
            set => SetValue(RightViewProperty, value);
        }

        static void OnActionImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var actionBar = (RightActionView)bindable;
            // Skips the update when the image child does not exist yet, instead of dereferencing
            // null.
            if (actionBar.ActionImage == null)
            {
                return;
            }

            actionBar.ActionImage.Source = (ImageSource)newValue;
        }

        public string ActionText
        {
            get => (string)GetValue(ActionTextProperty);
            set => SetValue(ActionTextProperty, value);
        }

        static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var actionBar = (RightActionView)bindable;
            if (actionBar.ActionLabel == null)
            {
                return;
            }

            // A null newValue is passed through unchanged, so the label text becomes null.
            actionBar.ActionLabel.Text = (string)newValue;
        }
    }
}
