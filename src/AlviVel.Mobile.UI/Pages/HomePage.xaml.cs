/*
 * The home screen: a tabbed page with one tab for dogs and one for the pack, each created from its
 * page model. On Android the tab bar sits at the bottom and swiping between tabs is off. A
 * RequestDogTabPageChangeMessage switches to the dogs tab on the main thread. Each tab change
 * swaps every icon to its selected or unselected file and reports the new area to the tab-tracking
 * service.
 */
using System;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Messaging.Navigation;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.PageModels.Pack;
using AlviVel.Mobile.UI.Services.UI.TabTracking;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Mobile.Utilities.Utilities;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration;
using AlviVel.Common.Logging;

namespace AlviVel.Mobile.UI.Pages
{
    public class HomePage : Xamarin.Forms.TabbedPage, IBasePage<HomePageModel>
    {
        private readonly ICurrentTabTrackingService _currentTabTrackingService;
        private readonly ILogger _logger;

        public HomePage(IMessenger messenger, IMainThreadInvoker mainThreadInvoker, ICurrentTabTrackingService currentTabTrackingService, ILogger logger)
    		{
            _currentTabTrackingService = currentTabTrackingService;
            _logger = logger;
            
            NavigationPage.SetHasNavigationBar(this, false);
            UnselectedTabColor = Colours.PPOrange;
            SelectedTabColor = Colours.DarkGrey;
            BarBackground = new SolidColorBrush(Colours.White);

            CreateAllTabs();

            // Android only: the tab bar sits at the bottom, with no smooth scroll between tabs and
            // no swipe paging.
            On<Android>().SetToolbarPlacement(ToolbarPlacement.Bottom).DisableSmoothScroll().DisableSwipePaging();

            messenger.Subscribe<RequestDogTabPageChangeMessage>(this, (sender, changeMessage) =>
            {
                mainThreadInvoker.BeginInvokeOnMainThread(() =>
                {
                    // Indexes Children with a HomeTabArea value, so the order of the CreateTab
                    // calls must match the enum values.
                    CurrentPage = Children[(int)HomeTabArea.DogStacked];
                });
            });
        }

        void CreateAllTabs()
        {
            CreateTab<DogsStackedFlyoutPageModel>();
            CreateTab<PackStackedFlyoutPageModel>();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();

            ChangeIconsForCurrentTabSelection();
            // Turns the current tab's index back into a HomeTabArea; a page not found in Children
            // gives -1.
            _currentTabTrackingService.UpdateCurrentArea((HomeTabArea)Children.IndexOf(CurrentPage));
        }

        void ChangeIconsForCurrentTabSelection()
        {
            foreach (var tab in Children)
            {
                // Every tab icon must be a FileImageSource, or this cast throws.
                var iconName = ((FileImageSource)tab.IconImageSource).File;
                var isSelected = CurrentPage == tab;
                // The selection state and the marker "Selected" go to ToggleFilenameMarker, and
                // its result becomes the new icon file.
                var newIconName = iconName.ToggleFilenameMarker(isSelected, "Selected");

                tab.IconImageSource = new FileImageSource()
                {
                    File = newIconName
                };
            }
        }

        void CreateTab<T>() where T : class, INavigationPageModel
        {
            try
            {
                // If page creation fails, the error is logged and the tab is skipped. A page
                // without a matching page model is still added, but with no icon or title.
                var tab = this.GetPageAsNewInstance<T>() as Page;
                var pageModel = tab?.BindingContext as T;
                if (pageModel != null)
                {
                    tab.IconImageSource = pageModel.Icon;
                    tab.SetBinding(TitleProperty, nameof(pageModel.Title));
                }

                Children.Add(tab);
            }
            catch (Exception ex)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(ex, "Problem creating bottom bar tab instance")));
            }
        }
    }
}
