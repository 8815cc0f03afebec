/*
 * Redraws its arrow and three labels only when CompletePointerData changes, reading everything
 * from a PointerData.Complete value.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.FindMyDog.DogFinder;
using AlviVel.Mobile.UI.Theme;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Location.FindMyDog.DogFinder
{
    /// <summary>
    /// The dog finder's pointer: an arrow turned towards the dog, the distance to it, and where
    /// it is in words. Shows nothing until it has complete pointer data.
    /// </summary>
    public class PointerView : ContentView
    {
        /// <summary>
        /// Update runs only when the value changes, so the display shows whatever the last Complete
        /// value set.
        /// </summary>
        public static readonly BindableProperty CompletePointerDataProperty = BindableProperty.Create(
            nameof(CompletePointerData), typeof(PointerData), typeof(PointerView), null,
            propertyChanged: (bindable, oldValue, newValue) => ((PointerView)bindable).Update());

        private readonly Image _arrow;
        private readonly CustomLabel _value;
        private readonly CustomLabel _unit;
        private readonly CustomLabel _message;

        public PointerView()
        {
            // The arrow image keeps a fixed size and stays centred, and only its Rotation changes.
            _arrow = new Image { Source = "Location/dog_finder_arrow.png", WidthRequest = 180, HeightRequest = 180, HorizontalOptions = LayoutOptions.Center };
            _value = new CustomLabel { FontFamily = Brand.UbuntuBold, FontSize = 40, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };
            _unit = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center };
            _message = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.ReversedNormalText, HorizontalTextAlignment = TextAlignment.Center, AutomationId = "DogFinderMessage" };

            Content = new StackLayout { Spacing = 10, Children = { _arrow, _value, _unit, _message } };
        }

        public PointerData CompletePointerData
        {
            get => (PointerData)GetValue(CompletePointerDataProperty);
            set => SetValue(CompletePointerDataProperty, value);
        }

        private void Update()
        {
            // Any value that is not a PointerData.Complete, null included, returns without
            // touching the views, so the last complete reading stays on screen.
            if (!(CompletePointerData is PointerData.Complete complete))
            {
                return;
            }

            // Rotation is in degrees clockwise around the image's centre, so a bearing of 90 turns
            // the arrow a quarter turn to the right.
            _arrow.Rotation = complete.BearingInDegreesToDogFromPhone;
            // When DogRelativeToPhone is null, the three labels are set to null and go blank,
            // while the arrow still turns.
            _value.Text = complete.DogRelativeToPhone?.Value;
            _unit.Text = complete.DogRelativeToPhone?.Unit;
            _message.Text = complete.DogRelativeToPhone?.Message;
        }
    }
}
