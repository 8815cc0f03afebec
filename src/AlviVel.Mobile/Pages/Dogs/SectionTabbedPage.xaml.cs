/*
 * Builds a top tab bar with activity, weight, badges and points tabs, each a navigation page
 * created from its page model and given that model's icon and title. When the selected tab
 * changes, the handler stores the index in AlviVelApplication.SelectedTabIndex. It also sets back
 * button visibility on the cached TopSectionPageModel from the application state flag for that
 * section. Other code can switch tabs by sending a RequestTabPageChangeMessage through the
 * messenger. Dispose undoes the event handler and the messenger subscription that the constructor
 * adds.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using AlviVel.Mobile.Controls;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.PageModels;
using AlviVel.Mobile.PageModels.Dogs;
using AlviVel.Mobile.PageModels.Dogs.Activity;
using AlviVel.Mobile.PageModels.Dogs.Badges;
using AlviVel.Mobile.PageModels.Dogs.Points;
using AlviVel.Mobile.PageModels.Dogs.Weight;
using AlviVel.Mobile.Pages.Dogs.Badges;
using AlviVel.Mobile.Services.Messaging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Services.State;
using AlviVel.Mobile.Theme;
using AlviVel.Common.Logging;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;

using ActivityNavigationPageModel = AlviVel.Mobile.PageModels.Dogs.Activity.NavigationPageModel;
using WeightNavigationPageModel = AlviVel.Mobile.PageModels.Dogs.Weight.NavigationPageModel;
using BadgesNavigationPageModel = AlviVel.Mobile.PageModels.Dogs.Badges.NavigationPageModel;
using PointsNavigationPageModel = AlviVel.Mobile.PageModels.Dogs.Points.NavigationPageModel;
using AndroidTabbedPage = Xamarin.Forms.PlatformConfiguration.AndroidSpecific.TabbedPage;

namespace AlviVel.Mobile.Pages.Dogs
{
    public class SectionTabbedPage : TopTabbedPage, IBasePage<SectionTabbedPageModel>, IDisposable
    {
        /// <summary>
        /// The constructor subscribes through this messenger, and Dispose unsubscribes through it.
        /// </summary>
        private readonly IMessenger _messenger;

        /// <summary>
        /// Resolves the messenger from the IoC container and passes it to the main constructor.
        /// </summary>
        public SectionTabbedPage() : this(AlviVelIoC.Resolve<IMessenger>())
        {
        }

        public SectionTabbedPage(IMessenger messenger)
        {
            _messenger = messenger;

            NavigationPage.SetHasNavigationBar(this, false);

			// Turns off swiping between tabs on Android, so tabs change only by tapping or by a
			// message.
			AndroidTabbedPage
				.SetIsSwipePagingEnabled(On<Xamarin.Forms.PlatformConfiguration.Android>(), false);

			// Sets the Android selected-item color; the next three lines set the bar colors on
			// every platform.
			AndroidTabbedPage
				.SetBarSelectedItemColor(On<Xamarin.Forms.PlatformConfiguration.Android>(), Brand.TopTabBarSelectedText);

			BarBackgroundColor = Brand.TopTabBarBackground;
			BarTextColor = Brand.TopTabBarUnSelectedText;
			BarTextSelectedColor = Brand.TopTabBarSelectedText;

			// The order of these calls sets the child indices that HandleTabPageChanged casts to
			// DogSectionTabbedPageIndex. A tab whose creation throws is left out, which shifts the
			// indices of the tabs after it.
			CreateTab<ActivityNavigationPageModel>();
			CreateTab<WeightNavigationPageModel>();
			CreateTab<BadgesNavigationPageModel>();
			CreateTab<PointsNavigationPageModel>();

            CurrentPageChanged += HandleTabPageChanged;
            _messenger.Subscribe<RequestTabPageChangeMessage>(this, HandleRequestTabPageChangeMessage);
        }

        public void Dispose()
        {
            CurrentPageChanged -= HandleTabPageChanged;
            _messenger?.Unsubscribe<RequestTabPageChangeMessage>(this);
        }

        /// <summary>
        /// Gets a new page for T and expects a NavigationPage whose BindingContext is a T. It
        /// copies the model's Icon and Title onto the page and appends the page as a child. Any
        /// exception is logged, and no tab is added.
        /// </summary>
        private void CreateTab<T>() where T : class, INavigationPageModel
        {
            try
            {
                var theInstanceCreator = this
                    .GetPageAsNewInstance<T>(null);

                // If the result is not a NavigationPage, or its binding context is not a T, the
                // icon and title are left unset.
                var theInstance = theInstanceCreator as NavigationPage;
                var theInstancesModel = theInstance?.BindingContext as T;
                
                if (theInstancesModel != null)
                {
                    theInstance.Icon = (FileImageSource)theInstancesModel.Icon;
                	theInstance.Title = theInstancesModel.Title;
                }
                
                this.Children.Add(theInstance);
            }
            catch (Exception exception)
            {
                AlviVelIoC
                    .Resolve<Common.Logging.ILogger>()
                    .Log(
                        LogEntry
                            .Error(this,
                            LogData.Create(exception,
                            "Problem creating bottom bar tab instance")));
            }
        }

        private void HandleTabPageChanged(object sender, EventArgs eventArgs)
        {
            // IndexOf returns -1 when CurrentPage is not a child, which falls to the default case.
            var selectedIndex = Children.IndexOf(CurrentPage);
            AlviVelApplication.SelectedTabIndex = selectedIndex;

            // If the page model found here is null, only the selected index is recorded.
            var currentPageModel = Application.Current
                .GetPageFromCache<TopSectionPageModel>()
                .GetPageModel<TopSectionPageModel>();

            if (currentPageModel != null)
            {
                var theApplicationState = AlviVelIoC.Resolve<IApplicationState>();

                // This cast assumes the enum values match the order in which the constructor added
                // the tabs.
                switch ((DogSectionTabbedPageIndex) selectedIndex)
                {
                    case DogSectionTabbedPageIndex.ActivityTab:
                        // The back button shows only while the state says the activity day view is
                        // open.
                        currentPageModel.IsBackButtonVisible = theApplicationState.DayViewIsVisible;
                        break;

                    case DogSectionTabbedPageIndex.WeightTab:
                        currentPageModel.IsBackButtonVisible = theApplicationState.WeightDetailViewIsVisible;
                        break;

                    case DogSectionTabbedPageIndex.BadgesTab:
                        currentPageModel.IsBackButtonVisible = theApplicationState.BadgeDetailViewIsVisible;
                        // When the badges tab shows the album page at the top of its stack, the
                        // album page's appear logic is started explicitly.
                        if (CurrentPage is BaseNavigationPage<BadgesNavigationPageModel> theCurrentPage
                            && theCurrentPage.CurrentPage is BadgesAlbumPage theAlbumPage)
                        {
                            theAlbumPage.TriggerBadgeAlbumPageAppear();
                        }
                        break;

                    default:
                        // The points tab and any unknown index, such as -1, always hide the back
                        // button.
                        currentPageModel.IsBackButtonVisible = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Passes the message's index to ChangeSelectedTab from the TopTabbedPage base.
        /// </summary>
        private void HandleRequestTabPageChangeMessage(object sender, RequestTabPageChangeMessage message)
        {
            ChangeSelectedTab(message.TabPageIndex);
        }
    }
}
