/*
 * A badge tile that plays its Lottie animation when the badges album page appears or when its
 * parent cell sets HasParentCellAppeared. Both triggers go through LoadAnimation, which acts only
 * on the badges tab and only for a bound BadgeViewModel whose domain badge has an animation. It
 * fades the tile in on the main thread, then hands off to LottieAnimationHelper. That helper is
 * also called when playback finishes. A tap opens the badge details through the cached album page
 * model.
 */
using System.Threading.Tasks;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Badges;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;

namespace AlviVel.Mobile.Views.Badges {
    public partial class BadgeAlbumAwardedStackLayout : StackLayout {
        /// <summary>
        /// Handled in OnPropertyChanged as a one-shot trigger rather than as stored state.
        /// </summary>
        public static readonly BindableProperty HasParentCellAppearedProperty = BindableProperty.Create(nameof(HasParentCellAppeared), typeof(bool),
            typeof(bool));
        public BadgeAlbumAwardedStackLayout() : this(AlviVelIoC.Resolve<IMessenger>()) { }

        public BadgeAlbumAwardedStackLayout(IMessenger messenger) {
            InitializeComponent();

            // Every tile subscribes, so one Appeared message starts the animation on every tile
            // showing a badge.
            messenger.Subscribe<BadgeAlbumAppearStateChangeMessage>(this, HandleBadgeAlbumAppearStateChange);
        }

        protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) {
            base.OnPropertyChanged(propertyName);

            if (propertyName == HasParentCellAppearedProperty.PropertyName) {
                LoadAnimation();
                // Resetting lets the next true register as a change. The reset is itself a change,
                // so it comes back through this override.
                HasParentCellAppeared = false;
            }
        }

        private void HandleBadgeAlbumAppearStateChange(object sender, BadgeAlbumAppearStateChangeMessage message) {
            var appearState = message.State;

            if (appearState == BadgeAlbumPageAppearState.Appeared) {
                LoadAnimation();
            }
        }

        private void SelectAwardedBadge(object sender, System.EventArgs e) {
            
                if (this.BindingContext is BadgeViewModel badgeViewModel) {
                // If no BadgesAlbumPageModel page is cached, the null-conditional chain makes the
                // tap do nothing.
                var pageModel = Application.Current.GetPageFromCache<BadgesAlbumPageModel>()?.GetPageModel<BadgesAlbumPageModel>();

                    pageModel?.ShowAwardedBadgeDetailsCommand.Execute(badgeViewModel);
                }

            
        }
        
        private void LoadAnimation() {
            if (AlviVelApplication.SelectedTabIndex == (int)AlviVel.Mobile.Models.DogSectionTabbedPageIndex.BadgesTab) {
                if (this.BindingContext is BadgeViewModel badgeViewModel) {
                    if (badgeViewModel.DomainBadge?.Animation != null) {
                        // LoadAnimation returns at once. The fade and the start run off the
                        // caller's thread.
                        Task.Run(async () => {
                            await DelayAndStartBadgeAnimation(badgeViewModel);
                        });
                    }
                }
            }
        }

        private async Task DelayAndStartBadgeAnimation(BadgeViewModel badgeViewModel) {
            Device.BeginInvokeOnMainThread(() => {
                // The file is assigned only when it differs, so an animation already loaded is
                // kept. Playback is stopped only when the file is replaced.
                if (AnimationView.Animation != badgeViewModel.AnimationFileName) {
                    AnimationView.Animation = badgeViewModel.AnimationFileName;
                    AnimationView.IsPlaying = false;
                }

                this.FadeTo(1, 250);
            });

            // Matches the 250 ms fade, so the animation starts about when the tile is fully
            // visible.
            await Task.Delay(250);

            LottieAnimationHelper.AnimationStarted(AnimationView, badgeViewModel);
        }

        private void AnimationView_OnFinish(object sender, System.EventArgs e) {
            if (this.BindingContext is BadgeViewModel badgeViewModel) {
                if (badgeViewModel.DomainBadge?.Animation != null) {
                    Task.Run(async () => {
                        await LottieAnimationHelper.AnimationFinished(AnimationView, badgeViewModel);
                    });
                }
            }
        }
        
        public bool HasParentCellAppeared {
            get { return (bool) GetValue(HasParentCellAppearedProperty); }
            set { SetValue(HasParentCellAppearedProperty, value); }
        }

    }
}
