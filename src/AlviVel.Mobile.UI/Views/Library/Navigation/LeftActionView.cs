/*
 * Builds a navigation-bar action as a horizontal row holding a 20x20 image followed by a white
 * label. Two bindable properties, ActionImageSource and ActionText, each have a change callback
 * that copies the new value straight into the matching child control. The constructor creates both
 * children from the properties' current values, so later changes reach the screen only through
 * those callbacks.
 */
using Xamarin.Forms;

using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Theme;

namespace AlviVel.Mobile.UI.Views.Library.Navigation
{
    public class LeftActionView : MR.Gestures.StackLayout
    {
        /// <summary>
        /// The field name differs from the registered property name, ActionImageSource; markup
        /// looks up the field named ActionImageSourceProperty, which refers to the same property.
        /// </summary>
        public static readonly BindableProperty RightViewProperty = BindableProperty.Create(
            nameof(ActionImageSource),
            typeof(ImageSource),
            typeof(LeftActionView),
            null,
            BindingMode.OneWay,
            null,
            OnActionImageSourceChanged);

        /// <summary>
        /// Both fields hold the same BindableProperty object, so setting a value through either one
        /// fires OnActionImageSourceChanged.
        /// </summary>
        public static readonly BindableProperty ActionImageSourceProperty = RightViewProperty;
        
        /// <summary>
        /// The default is an empty string, so ActionText reads "" rather than null until something
        /// sets it.
        /// </summary>
        public static readonly BindableProperty ActionTextProperty = BindableProperty.Create(
            nameof(ActionText),
            typeof(string),
            typeof(LeftActionView),
            "",
            BindingMode.OneWay,
            null,
            OnTitleChanged);

        public ImageSource ActionImageSource
        {
            get => (ImageSource) GetValue(RightViewProperty);
            set => SetValue(RightViewProperty, value);
        }
        
        /// <summary>
        /// Returns without doing anything while ActionImage is unassigned; once it exists, each new
        /// source replaces the image's Source directly.
        /// </summary>
        private static void OnActionImageSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            LeftActionView leftActionView = (LeftActionView)bindable;
            if (leftActionView.ActionImage == null) return;
            leftActionView.ActionImage.Source = (ImageSource)newValue;
        }
        
        public string ActionText
        {
            get => (string) GetValue(ActionTextProperty);
            set => SetValue(ActionTextProperty, value);
        }

        /// <summary>
        /// Same pattern as the image callback, but for the label's Text.
        /// </summary>
        private static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            LeftActionView leftActionView = (LeftActionView) bindable;
            if (leftActionView.ActionLabel == null) return;
            leftActionView.ActionLabel.Text = (string) newValue;
        }

        /// <summary>
        /// These are public fields, so the callbacks update whichever instance the field holds at
        /// the time of the change.
        /// </summary>
        public Image ActionImage;
        public CustomLabel ActionLabel;
        /// <summary>
        /// At this point the properties still hold their defaults (a null image and empty text).
        /// </summary>
        public LeftActionView()
        {
            ActionLabel = new CustomLabel
            {
                Text = ActionText,
                AutomationId = "LeftActionLabel",
                TextColor = Color.White,
                BackgroundColor = Color.Transparent,
                FontFamily = Brand.NavActionFontFamily,
                FontSize = Brand.NavActionFontSize,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.Center
            };

            ActionImage = new Image
            {
                AutomationId = "LeftActionImage",
                BackgroundColor = Color.Transparent,
                Source = ActionImageSource,
                WidthRequest = 20,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            
            Spacing = 5;
            // Thickness order is left, top, right, bottom: 0 left, 12 above and below, and 5 on
            // the right.
            Padding = new Thickness(0,12,5,12);
            Margin = 0;
            Orientation = StackOrientation.Horizontal;
            // The image is added first, so it sits to the left of the text, with the 5-unit
            // Spacing between them.
            Children.Add(ActionImage);
            Children.Add(ActionLabel);
        }
    }
}
