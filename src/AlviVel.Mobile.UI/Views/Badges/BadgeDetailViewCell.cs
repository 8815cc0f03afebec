/*
 * A carousel cell, built in code, that lays out a badge's animation, title, description and status
 * in a scrolling stack. Each of these is bound by property name to the cell's binding context.
 * Whenever that context becomes a badge view model, the cell hands its animation view and the
 * badge to LottieAnimationHelper to start playback.
 */
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.UI.ViewModels;
using Lottie.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Badges
{
    /// <summary>
    /// One badge in the badge detail carousel: its animation, title and description, and either
    /// when it was achieved or what is left to do. ParentContext is the badge detail page model.
    /// </summary>
    public class BadgeDetailViewCell : ViewCell
    {
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
            nameof(ParentContext), typeof(object), typeof(BadgeDetailViewCell), null);

        private readonly AnimationView _animationView;

        public BadgeDetailViewCell()
        {
            _animationView = new AnimationView { HardwareAcceleration = true, HeightRequest = 200, InputTransparent = true };
            // Bound rather than set by hand, so each new badge brings its own animation file.
            _animationView.SetBinding(AnimationView.AnimationProperty, "AnimationFileName");

            var title = new CustomLabel { FontFamily = Brand.UbuntuBold, FontSize = 22, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center, AutomationId = "BadgeTitle" };
            title.SetBinding(Label.TextProperty, "Title");

            var description = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center, AutomationId = "BadgeDescription" };
            description.SetBinding(Label.TextProperty, "Description");

            var achieved = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center };
            achieved.SetBinding(Label.TextProperty, "DateAchievedText");
            // The achieved date and the remaining progress share one slot: IsAwarded shows this
            // label, and the inverted binding below shows the other one only when IsAwarded is
            // false.
            achieved.SetBinding(VisualElement.IsVisibleProperty, "IsAwarded");

            var remaining = new CustomLabel { FontFamily = Brand.UbuntuRegular, TextColor = TextColours.NormalText, HorizontalTextAlignment = TextAlignment.Center };
            remaining.SetBinding(Label.TextProperty, "ProgressRemainingText");
            remaining.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAwarded", converter: new Converters.InvertBooleanConverter()));

            // Wrapped in a ScrollView so that a long description can scroll inside the cell
            // instead of being cut off.
            View = new ScrollView
            {
                Content = new StackLayout
                {
                    Spacing = 15,
                    Padding = new Thickness(30, 0),
                    Children = { _animationView, title, description, achieved, remaining }
                }
            };
        }

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Any context other than a badge view model, null included, starts no playback.
            if (BindingContext is BadgeViewModel badge)
            {
                LottieAnimationHelper.AnimationStarted(_animationView, badge);
            }
        }
    }
}
