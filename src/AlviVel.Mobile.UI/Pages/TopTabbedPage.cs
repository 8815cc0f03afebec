/*
 * Base for tabbed pages with tabs across the top: it hides the navigation bar, turns off swipe
 * paging on Android, applies theme colours, then lets the subclass build its tabs. Subclasses
 * implement CreateTabs and call CreateTab<T> once per tab, which creates the page through the
 * factory and adds it. On construction, on appearing and on each tab change, UpdateNavigationState
 * registers the page model of the current tab's top page with the navigation state helper.
 */
using AlviVel.Common.Logging;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.Services.Helpers;
using AlviVel.Mobile.UI.Theme;
using AlviVel.Xamvvm.Core;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace AlviVel.Mobile.UI.Pages
{
    public abstract class TopTabbedPage : Xamarin.Forms.TabbedPage
    {
        protected readonly IMessenger _messenger;
        protected readonly IBaseFactory _baseFactory;
        private readonly ILogger _logger;
        private readonly INavigationStateHelper _navigationStateHelper;

        public static readonly BindableProperty SelectedIndicatorColorProperty =
            BindableProperty.Create(nameof(SelectedIndicatorColor), typeof(Color), typeof(TopTabbedPage), Color.Default);

        public Color SelectedIndicatorColor
        {
            get => (Color)GetValue(SelectedIndicatorColorProperty);
            set => SetValue(SelectedIndicatorColorProperty, value);
        }

        /// <summary>
        /// Runs from the base constructor, before any subclass constructor body, so subclass fields
        /// set there are not yet assigned.
        /// </summary>
        protected abstract void CreateTabs();

        protected TopTabbedPage(IMessenger messenger, INavigationStateHelper navigationStateHelper, IBaseFactory baseFactory, ILogger logger)
        {
            _messenger = messenger;
            _baseFactory = baseFactory;
            _logger = logger;
            _navigationStateHelper = navigationStateHelper;

            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            On<Android>().SetIsSwipePagingEnabled(false);

            BarBackgroundColor = Colours.VeryLightGrey;
            SelectedTabColor = Colours.MidGrey;
            SelectedIndicatorColor = Colours.MidGrey;
            UnselectedTabColor = TextColours.OrangeText;

            // Tabs must exist before UpdateNavigationState, which reads CurrentPage.
            CreateTabs();
            UpdateNavigationState();
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            UpdateNavigationState();
        }

        protected void CreateTab<T>() where T : class, INavigationPageModel
        {
            try
            {
                var page = _baseFactory.GetPageAsNewInstance<T>() as Page;

                // The title is copied only when the page's binding context is of type T.
                if (page?.BindingContext is T t) 
                    page.Title = t.Title;

                Children.Add(page);
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e, "Problem creating bottom bar tab instance")));
                // Rethrown after logging, so a failed tab aborts CreateTabs and the page's
                // construction.
                throw;
            }
        }

        private void UpdateNavigationState()
        {
            // Only tabs wrapped in a NavigationPage are tracked; other tabs leave the helper
            // unchanged.
            if (CurrentPage is Xamarin.Forms.NavigationPage navigationPage)
            {
                // The last entry in the stack is the page on top, so pushing inside a tab moves
                // the active view to the pushed page.
                var topPage = navigationPage.Navigation.NavigationStack.LastOrDefault();
                if (topPage?.BindingContext is IPerformantTabChild pageModel)
                    _navigationStateHelper.AddAsActiveView(pageModel as AlviVelPageModel);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            UpdateNavigationState();
        }
    }

}
