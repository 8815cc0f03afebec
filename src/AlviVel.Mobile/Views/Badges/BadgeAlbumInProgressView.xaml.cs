/*
 * Shows the Lottie animation for an in-progress badge and turns a tap into a details request on
 * the album page model. The appearing logic runs from three places: binding context changes, the
 * messenger's page OnAppearing state, and the hosting cell. It caches the dog id, animation file
 * and progress, and pauses playback only when one of these changes before reloading. A flag stops
 * taps from overlapping while the handler awaits.
 */
using System;
using System.Threading.Tasks;
using Lottie.Forms;
using AlviVel.Mobile.Helpers;
using AlviVel.Mobile.PageModels.Dogs.Badges;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.IoC;

namespace AlviVel.Mobile.Views.Badges
{
    public partial class BadgeAlbumInProgressView : ContentView
    {
        /// <summary>
        /// These are the last values seen by OnAppearing, and a change in any one of them pauses
        /// the animation before it reloads.
        /// </summary>
        private Guid _dogId;
        private string _badgeAnimationFileName;
        private double _badgeProportionalProgress;

        /// <summary>
        /// The flag stays set for the whole run of SelectInProgressBadge, including its polling
        /// wait, and the finally block clears it on every exit path.
        /// </summary>
        private bool _isAlreadySelecting;

        /// <summary>
        /// The parameterless constructor resolves the messenger from the IoC container so that XAML
        /// can create the view.
        /// </summary>
        public BadgeAlbumInProgressView() : this(AlviVelIoC.Resolve<IMessenger>())
        {

        }

        public BadgeAlbumInProgressView(IMessenger messenger)
        {
            InitializeComponent();
            
            // The view subscribes as itself, so page-level appear messages rerun OnAppearing.
            messenger.Subscribe<BadgeAlbumAppearStateChangeMessage>(this, HandleBadgeAlbumAppearStateChange);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Each new binding context reruns the appearing logic so that the animation follows
            // the newly bound badge.
            OnAppearing();
        }

        public void OnAppearing()
        {
            // Without the album page model or a badge view model, or when dialogs are suppressed,
            // the cache is left alone but LoadAnimation still runs.
            if (ParentContext is BadgesAlbumPageModel pageModel && BindingContext is BadgeViewModel badge && !AlviVelApplication.SuppressDialogs)
            {
                // For example, with the same dog and file but progress going from 0.5 to 0.75,
                // this counts as a change, so playback pauses and the new values are stored.
                if (_dogId != pageModel.DogId || _badgeAnimationFileName != badge.AnimationFileName || _badgeProportionalProgress != badge.Progress.ProportionalProgress)
                {
                    AnimationView.Pause();
                    _dogId = pageModel.DogId;
                    _badgeAnimationFileName = badge.AnimationFileName;
                    _badgeProportionalProgress = badge.Progress.ProportionalProgress;
                }
            }

            LoadAnimation();
        }

        private void HandleBadgeAlbumAppearStateChange(object sender, BadgeAlbumAppearStateChangeMessage message)
        {
            switch (message.State)
            {
                case BadgeAlbumPageAppearState.OnAppearing:
                    OnAppearing();
                    break;
                default:
                    break;
            }
        }

        async void SelectInProgressBadge(object sender, EventArgs e)
        {
            try
            {
                if (_isAlreadySelecting)
                    return;

                _isAlreadySelecting = true;

                if (!(ParentContext is BadgesAlbumPageModel pageModel))
                    return;

                if (BindingContext is BadgeViewModel badge)
                {
                    pageModel.ShowInProgressBadgeDetailsCommand.Execute(badge);
                    return;
                }

                // When no badge is bound yet, it asks the page model to refresh and then polls
                // every 100 ms for up to 5 seconds until a binding context appears.
                var waitForContextcancellationtoken = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(5));
                pageModel.RefreshDogBadgesCommand.Execute(null);
                while (BindingContext == null)
                {
                    if (waitForContextcancellationtoken.IsCancellationRequested)
                        return;

                    // If the token fires during the delay, a TaskCanceledException is thrown and
                    // the catch below swallows it.
                    await System.Threading.Tasks.Task.Delay(100, waitForContextcancellationtoken.Token);
                }
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {

            }
            finally
            {
                _isAlreadySelecting = false;
            }
        }

        private void LoadAnimation()
        {
            BadgeViewModel badge;
            // The animation loads only while the selected tab index is 2 and a badge view model is
            // bound.
            if (AlviVelApplication.SelectedTabIndex == 2 && (badge = BindingContext as BadgeViewModel) != null)
            {
                // The animation assignment, the 250 ms fade-in and the helper's start call are
                // queued on the main thread in that order.
                Device.BeginInvokeOnMainThread(() =>
                {
                    AnimationView.Animation = badge.AnimationFileName;
                    this.FadeTo(1, 250);
                    LottieAnimationHelper.AnimationStarted(AnimationView, badge);
                });
            }
        }

        public object ParentContext
        {
            get => GetValue(ParentContextProperty);
            set => SetValue(ParentContextProperty, value);
        }

        public static readonly BindableProperty ParentContextProperty = BindableProperty.Create(
            nameof(ParentContext), 
            typeof(object), 
            typeof(BadgeAlbumInProgressView), 
            null, 
            BindingMode.OneWay, propertyChanged:OnParentContextPropertyChanged);

        static void OnParentContextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (newValue != oldValue && newValue != null)
                ((BadgeAlbumInProgressView)bindable).ParentContext = newValue;
        }
    }
}
