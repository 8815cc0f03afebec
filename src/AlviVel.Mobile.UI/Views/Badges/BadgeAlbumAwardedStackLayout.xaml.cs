/*
 * Shows one awarded badge in the badge album and plays its Lottie animation when it becomes
 * visible. Loading is triggered either by a change to the bound HasParentCellAppeared property or
 * by a messenger report that the album page is appearing. Either trigger plays only while the
 * Awards dog tab is current and the bound BadgeViewModel has an AnimationDto. Loading sets the
 * animation file on the main thread, fades the layout in, waits 250 ms and hands playback to
 * LottieAnimationHelper, which is also told when playback finishes. Tapping the badge asks the
 * cached album page model to show its details.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Lottie.Forms;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.Controls;
using AlviVel.Mobile.UI.PageModels.Dogs.Badges;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.ViewModels;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.UI.Views.Badges
{
    public partial class BadgeAlbumAwardedStackLayout : StackLayout
    {
        /// <summary>
        /// Used as a one-shot trigger: any change to its value loads the animation.
        /// </summary>
        public static readonly BindableProperty HasParentCellAppearedProperty = BindableProperty.Create(nameof(HasParentCellAppeared), typeof(bool), typeof(bool));
        
        /// <summary>
        /// Resolves the messenger from StaticServiceProvider so the control can also be created
        /// with no arguments.
        /// </summary>
        public BadgeAlbumAwardedStackLayout() : this(StaticServiceProvider.GetRequiredService<IMessenger>())
        {
        }
        
        public BadgeAlbumAwardedStackLayout(IMessenger messenger)
        {
            InitializeComponent();
            // Registers this instance as the subscriber, so every later album appear-state message
            // reaches the handler.
            messenger.Subscribe<BadgeAlbumAppearStateChangeMessage>(this, HandleBadgeAlbumAppearStateChange);
        }

        public bool HasParentCellAppeared
        {
            get => (bool)GetValue(HasParentCellAppearedProperty);
            set => SetValue(HasParentCellAppearedProperty, value);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            
            if (propertyName == HasParentCellAppearedProperty.PropertyName)
            {
                LoadAnimation();
                // Resetting to false lets the next assignment of true count as a change again.
                HasParentCellAppeared = false;
            }
        }
        
        private void HandleBadgeAlbumAppearStateChange(object sender, BadgeAlbumAppearStateChangeMessage message)
        {
            // Ignores every other appear state.
            if (message.State != BadgeAlbumPageAppearState.OnAppearing) return;
            
            LoadAnimation();
        }

        private void SelectAwardedBadge(object sender, EventArgs e)
        {
            if (BindingContext is BadgeViewModel badgeViewModel)
            {
                // If no album page is cached or it has no page model, the tap does nothing.
                Application.Current
                    .GetPageFromCache<BadgesAlbumPageModel>()
                    ?.GetPageModel<BadgesAlbumPageModel>()
                    ?.ShowAwardedBadgeDetailsCommand.Execute(badgeViewModel);
            }
        }

        private void LoadAnimation()
        {
            if (AlviVelApplication.CurrentTabTrackingService.CurrentDogTab == DogTabs.Awards && 
                BindingContext is BadgeViewModel badgeViewModel && badgeViewModel.AnimationDto != null)
            {
                // Runs the delayed start on a background task so the caller is not held for the
                // 250 ms wait.
                Task.Run(async () =>
                {
                    await DelayAndStartBadgeAnimation(badgeViewModel);
                });
            }
        }
        
        private async Task DelayAndStartBadgeAnimation(BadgeViewModel badgeViewModel)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Reassigns only when the file differs, so a repeated trigger for the same badge
                // keeps the loaded animation.
                if (AnimationView.Animation != badgeViewModel.AnimationFileName)
                {
                    AnimationView.Animation = badgeViewModel.AnimationFileName;
                    AnimationView.IsPlaying = false;
                }
                
                this.FadeTo(1);
            });
            
            // This makes the animation start after the move animation has happened (basically a 0.25 second delay)
            await Task.Delay(250);
            LottieAnimationHelper.AnimationStarted(AnimationView, badgeViewModel);
        }

        private void AnimationView_OnFinish(object sender, EventArgs e)
        {
            // Unlike loading, this does not check the current tab.
            if (BindingContext is BadgeViewModel badgeViewModel && badgeViewModel.AnimationDto != null)
            {
                Task.Run(async () =>
                {
                    await LottieAnimationHelper.AnimationFinished(AnimationView, badgeViewModel);
                });
            }
        }
    }
}
