/*
 * Code-behind for a badge album page that reports its visibility over the messenger and resets the
 * album's scroll position. On appearing it clears the shared badge-detail flag, may send an
 * Appearing message, and refreshes the in-progress view. On disappearing it always sends a
 * Disappearing message and, when few badges are awarded, scrolls the list back to its first item
 * after a short delay.
 */
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Dogs.Badges;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.Services.State;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlviVel.Mobile.Pages.Dogs.Badges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgesAlbumPage : AlviVelBasePage<BadgesAlbumPageModel>
    {
        private readonly IApplicationState _state;
        private readonly IMessenger _messenger;

        /// <summary>
        /// Used when no dependencies are supplied; resolves both from the container and delegates
        /// to the injecting constructor.
        /// </summary>
        public BadgesAlbumPage() : this(AlviVelIoC.Resolve<IApplicationState>(), AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public BadgesAlbumPage(IApplicationState state, IMessenger messenger)
        {
            _state = state;
            _messenger = messenger;
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reset on every appearance, so the shared state never reports the detail view as
            // visible while the album is showing.
            _state.BadgeDetailViewIsVisible = false;

            TriggerBadgeAlbumPageAppear();

            // Update the in progress badge.
            BadgeAlbumInProgressView.OnAppearing();
        }

        public void TriggerBadgeAlbumPageAppear()
        {
            // Appearing is sent only when dialogs are not suppressed and tab index 2 is selected;
            // otherwise nothing is sent.
            if (!AlviVelApplication.SuppressDialogs && AlviVelApplication.SelectedTabIndex == 2)
            {
                _messenger.Send(new BadgeAlbumAppearStateChangeMessage(BadgeAlbumPageAppearState.Appearing), null);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _messenger.Send(new BadgeAlbumAppearStateChangeMessage(BadgeAlbumPageAppearState.Disappearing), null);

            var prevBadgeAlbumPage = BindingContext as BadgesAlbumPageModel;

            // A missing or differently typed binding context skips the scroll entirely.
            if (prevBadgeAlbumPage != null && prevBadgeAlbumPage.AwardedBadges.Count <= 6)
            {
                Task.Run(async () =>
                {
                    // We have to delay the scrolling until the page transitions to make this scroll happen
                    await Task.Delay(250);

                    // Checked after the delay, so the scroll runs only if this page is the root of
                    // the stack and no modal is open.
                    if (Navigation.NavigationStack.Count == 1 && Navigation.ModalStack.Count == 0)
                    {
                        // The delay runs on a pool thread, so the list is touched only on the main
                        // thread.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var itemsInInProgress = BadgeAlbumListView.ItemsSource.OfType<object>().FirstOrDefault();

                            if (itemsInInProgress != null)
                            {
                                BadgeAlbumListView.ScrollTo(itemsInInProgress, ScrollToPosition.End, false);
                            }
                        });
                    }
                });
            }
        }

        private void BadgeAlbumListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection keeps the tapped row from staying selected.
            BadgeAlbumListView.SelectedItem = null;
        }
    }
}
