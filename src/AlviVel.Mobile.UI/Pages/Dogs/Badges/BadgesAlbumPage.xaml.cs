/*
 * Publishes whether the badge album is visible through the messenger and resets the list's scroll
 * position after the page is left. Appearing clears the badge detail flag, sends a Visible message
 * when allowed and forwards the event to the in-progress view. Disappearing always sends
 * NotVisible. When six or fewer badges are awarded, it then waits 250 ms on a background task and
 * checks the navigation stacks. If they match, it scrolls back to the first item on the main
 * thread.
 */
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Maybe;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.PageModels.Dogs.Badges;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Mobile.Interfaces.Threading;

namespace AlviVel.Mobile.UI.Pages.Dogs.Badges
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BadgesAlbumPage : AlviVelBasePage<BadgesAlbumPageModel>
    {
        private readonly IApplicationState _state;
        private readonly IMessenger _messenger;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        
        public BadgesAlbumPage(IApplicationState state, IMessenger messenger, IMainThreadInvoker mainThreadInvoker)
        {
            _state = state;
            _messenger = messenger;
            _mainThreadInvoker = mainThreadInvoker;
            
            InitializeComponent();
        }

        #region Parent overrides

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reset on every appearance, whether or not the Visible message below is sent.
            _state.BadgeDetailViewIsVisible = false;
            TriggerBadgeAlbumPageAppear();
            BadgeAlbumInProgressView.OnAppearing();
        }

        /// <summary>
        /// Sends Visible only when dialogs are not suppressed and the tab tracker reports the
        /// Badges dog tab; otherwise it sends nothing.
        /// </summary>
        public void TriggerBadgeAlbumPageAppear()
        {
            if (AlviVelApplication.SuppressDialogs)
            {
                return;
            }

            if (AlviVelApplication.CurrentTabTrackingService.CurrentDogTab == DogTabs.Badges)
            {
                _messenger.Send(new BadgeAlbumAppearStateChangeMessage(
                    BadgeAlbumPageAppearState.Visible));
            }
        }
        
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Sent on every disappearance, before the checks below, so NotVisible is published
            // even when the scroll reset is skipped.
            _messenger.Send(new BadgeAlbumAppearStateChangeMessage(
                BadgeAlbumPageAppearState.NotVisible));

            if (!(BindingContext is BadgesAlbumPageModel pageModel))
            {
                return;
            }
            
            // Seven awarded badges return here; six or fewer go on to the scroll reset.
            if (pageModel.AwardedBadges.Count > 6)
            {
                return;
            }

            Task.Run(async () =>
            {
                // The stack check reads the navigation state 250 ms after disappearing, not at the
                // moment it happens.
                await Task.Delay(250);

                if (Navigation.NavigationStack.Count != 1 || Navigation.ModalStack.Count != 0)
                {
                    return;
                }
                
                // ScrollTo and the items source read both touch the view, so they run on the main
                // thread.
                _mainThreadInvoker.BeginInvokeOnMainThread(() =>
                {
                    var itemsSource = BadgeAlbumListView.ItemsSource;

                    if (itemsSource == null)
                    {
                        return;
                    }

                    // An empty items source yields no item, and the scroll is skipped.
                    var firstItem = itemsSource
                        .OfType<object>()
                        .FirstOrDefault()
                        .ToMaybe();

                    firstItem.Do(item =>
                    {
                        // Scrolls to the first item, aligned to the end of the view, without
                        // animation.
                        BadgeAlbumListView.ScrollTo(item, ScrollToPosition.End, false);
                    });
                });
            });
        }
        
        #endregion

        #region View events

        private void BadgeAlbumListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection on each tap leaves no row highlighted.
            BadgeAlbumListView.SelectedItem = null;
        }
        
        #endregion
    }
}
