using AlviVel.Mobile.UI.PageModels.Dogs.Badges;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.ViewModels;
using Lottie.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Views.Badges
{
    /// <summary>
    /// The animation of the badge being worked towards (its binding context), filled to its
    /// progress. Tapping it opens the badge's details through the album page model given as
    /// ParentContext.
    /// </summary>
    public class BadgeAlbumInProgressView : ContentView
    {
        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
            nameof(ParentContext), typeof(object), typeof(BadgeAlbumInProgressView), null);

        private readonly AnimationView _animationView;

        public BadgeAlbumInProgressView()
        {
            HeightRequest = 100;
            WidthRequest = 100;
            _animationView = new AnimationView { HardwareAcceleration = true, InputTransparent = true, HeightRequest = 110, AutomationId = "InProgressBadgeAnimation" };
            Content = _animationView;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(ShowDetails) });
        }

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            OnAppearing();
        }

        /// <summary>
        /// Loads the bound badge's animation and plays it up to the badge's progress; the album
        /// page calls this each time it appears.
        /// </summary>
        public void OnAppearing()
        {
            if (BindingContext is BadgeViewModel badge)
            {
                _animationView.Animation = badge.AnimationFileName;
                LottieAnimationHelper.AnimationStarted(_animationView, badge);
            }
        }

        private void ShowDetails()
        {
            if (ParentContext is BadgesAlbumPageModel pageModel && BindingContext is BadgeViewModel badge)
            {
                pageModel.ShowInProgressBadgeDetailsCommand.Execute(badge);
            }
        }
    }
}
