/*
 * Hosts the dog section as a tabbed page of eight navigation tabs and keeps the rest of the app in
 * step with which tab is showing. Other code asks for a tab change through the messenger, and the
 * switch is applied on the main thread. On each tab change the page records the tab in the shared
 * tracking service. It also sets the back button visibility of the cached top section page model,
 * using application state or whichever page is on top of that tab's stack. The first appearance
 * sends a one-time lifecycle message, and Dispose removes the messenger subscription.
 */
using System;

namespace AlviVel.Mobile.UI.Pages.Dogs
{
    using AlviVel.Mobile.Interfaces.Threading;
    using AlviVel.Mobile.Messaging;
    using AlviVel.Mobile.Messaging.Navigation;
    using AlviVel.Mobile.Models;
    using AlviVel.Mobile.State;
    using AlviVel.Mobile.UI.PageModels.Dogs;
    using AlviVel.Mobile.UI.Pages.Dogs.Badges;
    using AlviVel.Mobile.UI.Pages.Dogs.Location.Walks;
    using AlviVel.Mobile.UI.Services.Helpers;
    using AlviVel.Xamvvm.Core;
    using AlviVel.Xamvvm.Forms;
    using Xamarin.Forms;
    using AlviVel.Xamvvm.Extensions;
    using AlviVel.Common.Logging;

    public class DogsTopTabbedPage : TopTabbedPage, IBasePage<DogsTopTabbedPageModel>, IDisposable
    {
        private readonly IApplicationState _applicationState;
        /// <summary>
        /// Set on first appearance so the lifecycle message is sent only once per page instance.
        /// </summary>
        private bool _hasShown;

        public DogsTopTabbedPage(IMessenger messenger, INavigationStateHelper navigationStateHelper, IBaseFactory baseFactory, IApplicationState applicationState, IMainThreadInvoker mainThreadInvoker, ILogger logger)
            : base(messenger, navigationStateHelper, baseFactory, logger)
        {
            _applicationState = applicationState;

            // The requested tab's integer value is used directly as an index into Children, so it
            // must fall within the eight tabs. The change is marshalled to the main thread because
            // it sets page properties.
            _messenger.Subscribe<RequestDogTabPageChangeMessage>(this, (sender, changeMessage) =>
            {
                mainThreadInvoker.BeginInvokeOnMainThread(() =>
                {
                    int tabToMoveTo = (int)changeMessage.RequestedTab;
                    TabIndex = tabToMoveTo;
                    CurrentPage = Children[TabIndex];
                });
            });
        }

        protected sealed override void CreateTabs()
        {
            // Creation order fixes each tab's index. OnCurrentPageChanged casts that index
            // straight to DogTabs, so reordering these calls changes which tab each value names.
            this.CreateTab<PageModels.Dogs.Summary.NavigationPageModel>();
            this.CreateTab<PageModels.Dogs.Activity.NavigationPageModel>();
            this.CreateTab<PageModels.Dogs.Location.NavigationPageModel>();
            this.CreateTab<PageModels.Dogs.Food.NavigationPageModel>();
            this.CreateTab<PageModels.Dogs.Weight.NavigationPageModel>();
            this.CreateTab<PageModels.Dogs.Badges.NavigationPageModel>();
            this.CreateTab<PageModels.Dogs.Insurance.NavigationPageModel>();
            this.CreateTab<PageModels.Dogs.Life.NavigationPageModel>();
        }

        public void Dispose()
        {
            // Without this, the messenger would keep calling the subscription lambda after the
            // page is disposed.
            _messenger?.Unsubscribe<RequestDogTabPageChangeMessage>(this);
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            // IndexOf returns -1 when CurrentPage is not among Children. That value matches none
            // of the named cases, so the switch falls to default and hides the back button.
            AlviVelApplication.CurrentTabTrackingService.CurrentDogTab = 
                (DogTabs) Children.IndexOf(CurrentPage);

            // The top section page model is looked up from the factory cache on every change. The
            // back button is only updated when that lookup yields a model.
            var topSectionPage = ((IBaseFactoryCaching)_baseFactory).GetPageFromCache<DogsTopSectionPageModel>(null, null).GetPageModel<DogsTopSectionPageModel>();

            if (topSectionPage != null)
            {
                switch (AlviVelApplication.CurrentTabTrackingService.CurrentDogTab)
                {
                    case DogTabs.Overview:
                        topSectionPage.IsBackButtonVisible = false;
                        break;
                    case DogTabs.Activity:
                        topSectionPage.IsBackButtonVisible = _applicationState.DayViewIsVisible;
                        break;
                    case DogTabs.Map:
                        // On the map tab, the back button shows only while a WalkPage is on top of
                        // the location navigation stack.
                        topSectionPage.IsBackButtonVisible = (CurrentPage as BaseNavigationPage<PageModels.Dogs.Location.NavigationPageModel>)?.CurrentPage is WalkPage;
                        break;
                    case DogTabs.Food:
                        topSectionPage.IsBackButtonVisible = false;
                        break;
                    case DogTabs.Weight:
                        topSectionPage.IsBackButtonVisible = _applicationState.WeightDetailViewIsVisible;
                        break;
                    case DogTabs.Badges:
                        topSectionPage.IsBackButtonVisible = _applicationState.BadgeDetailViewIsVisible;
                        // When the badges tab is selected with its album page on top, the album
                        // page is told to run its appear handling.
                        if (CurrentPage is BaseNavigationPage<PageModels.Dogs.Badges.NavigationPageModel> badgePage && 
                            badgePage.CurrentPage is BadgesAlbumPage albumPage)
                        {
                            albumPage.TriggerBadgeAlbumPageAppear();
                        }
                        break;
                    default:
                        topSectionPage.IsBackButtonVisible = false;
                        break;
                }
            }
        }

        protected override void OnAppearing()
        {
            // The ready message is sent before the base appearing logic runs.
            TriggerReadyMessage();

            base.OnAppearing();
        }

        private void TriggerReadyMessage()
        {
            if (!_hasShown)
            {
                _hasShown = true;
                _messenger.Send(new AppLifecycleMessage { Result = AppLifecycleMessage.Status.DogPageAppeared });
            }
        }
    }
}
