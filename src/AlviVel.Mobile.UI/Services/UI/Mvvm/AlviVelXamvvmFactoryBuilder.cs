/*
 * Builds the app's XamvvmFormsFactory by registering page models with it. The constructor creates
 * the factory from the application instance and cache options. Build then runs the private
 * registration methods in a fixed order and returns the same factory. Each registration for a
 * flyout or navigation page model passes lambdas that call GetPageFromCache on the application
 * instance. Because those lambdas are only stored, this class never asks for a child page itself.
 * Every registration method works on the factory and application fields, so both must be set by
 * the constructor first.
 */
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Mobile.UI.PageModels.Dogs;
using AlviVel.Mobile.UI.PageModels.Dogs.Activity;
using AlviVel.Mobile.UI.PageModels.Dogs.Badges;
using AlviVel.Mobile.UI.PageModels.Dogs.Food;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.PageModels.Dogs.Insurance;
using AlviVel.Mobile.UI.PageModels.Dogs.Life;
using AlviVel.Mobile.UI.PageModels.Dogs.Location;
using AlviVel.Mobile.UI.PageModels.Dogs.Location.Walks;
using AlviVel.Mobile.UI.PageModels.Dogs.Notifications;
using AlviVel.Mobile.UI.PageModels.Dogs.Summary;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight;
using AlviVel.Mobile.UI.PageModels.Dogs.Weight.IdealWeight;
using AlviVel.Mobile.UI.PageModels.Menu;
using AlviVel.Mobile.UI.PageModels.Pack;
using AlviVel.Mobile.UI.PageModels.Pack.Leaderboards;
using AlviVel.Mobile.UI.PageModels.Pack.Statistics;
using AlviVel.Mobile.UI.PageModels.Permissions;
using AlviVel.Mobile.UI.PageModels.UserAccount;
using AlviVel.Mobile.UI.PageModels.UserAccount.Auth;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding;
using AlviVel.Xamvvm.Core;
using AlviVel.Xamvvm.Forms;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.UI.Mvvm
{
    /// <summary>
    /// Holds one factory and adds registrations to it. Every call to Build returns that same
    /// instance.
    /// </summary>
    public class AlviVelXamvvmFactoryBuilder
    {
        /// <summary>
        /// Created once in the constructor and never replaced. Build returns it after every
        /// registration group has been added.
        /// </summary>
        private XamvvmFormsFactory factory;
        /// <summary>
        /// Captured by every registration lambda and read only when a lambda runs. Each child page
        /// is therefore requested from this application instance at that time.
        /// </summary>
        private Xamarin.Forms.Application _appInstance;

        /// <summary>
        /// Every argument goes straight to the XamvvmFormsFactory constructor. By default the page
        /// cache size is 50 and automatic assembly discovery is on. When no extra assemblies are
        /// given, the params array arrives empty, not null.
        /// </summary>
        public AlviVelXamvvmFactoryBuilder(
            Xamarin.Forms.Application appInstance,
            int maxPageCacheItems = 50,
            bool automaticAssembliesDiscovery = true, 
            params System.Reflection.Assembly[] additionalPagesAssemblies)
        {
            _appInstance = appInstance;
            factory = new XamvvmFormsFactory(appInstance, maxPageCacheItems, automaticAssembliesDiscovery, additionalPagesAssemblies);
        }

        /// <summary>
        /// Registers in this order: the root navigation pages, the dog and pack areas, the two
        /// side-menu flyouts, and the standalone navigation pages. It then registers the four
        /// permission page models as plain pages and returns the factory.
        /// </summary>
        public XamvvmFormsFactory Build()
        {
            RegisterRoot();
            RegisterAreas();
            RegisterFlyoutPages();
            RegisterNavigationPageModels();
            
            // These four page models are also the root pages passed to
            // PermissionNavigationViewModel in RegisterNavigationPageModels. Here they are
            // registered directly as pages.
            factory.RegisterPage<BluetoothPermissionViewModel>();
            factory.RegisterPage<BluetoothEnabledViewModel>();
            factory.RegisterPage<LocationPermissionViewModel>();
            factory.RegisterPage<LocationEnabledViewModel>();
            return factory;
        }

        /// <summary>
        /// Both flyouts use SideMenuPageModel as their first page and differ only in the second.
        /// One uses the dog-loading navigation page and the other the home navigation page, both
        /// registered in RegisterRoot.
        /// </summary>
        private void RegisterFlyoutPages()
        {
            factory.RegisterFlyout<SideMenuDogLoadingFlyoutPageModel>(
                ()=> _appInstance.GetPageFromCache<SideMenuPageModel>(), 
                ()=> _appInstance.GetPageFromCache<DogLoadingNavigationPageModel>()
                );
            
            factory.RegisterFlyout<SideMenuFlyoutPageModel>(
                () => _appInstance.GetPageFromCache<SideMenuPageModel>(), 
                () => _appInstance.GetPageFromCache<HomeNavigationPageModel>()
                );
        }
        
        /// <summary>
        /// Dog area first, then pack area. Each adds one stacked flyout and the navigation page
        /// models for its sections.
        /// </summary>
        private void RegisterAreas()
        {
            RegisterDogArea();
            RegisterPackArea();
        }
        
        /// <summary>
        /// Follows the same shape as RegisterDogArea: a stacked flyout pairing a top section page
        /// with a top tabbed page, then navigation page models each wrapping one root page.
        /// </summary>
        private void RegisterPackArea()
        {
            factory.RegisterFlyout<PackStackedFlyoutPageModel>(() => 
                    _appInstance.GetPageFromCache<PackTopSectionPageModel>(),
                () => 
                    _appInstance.GetPageFromCache<PackTopTabbedPageModel>()
            );
            
            // Several imported namespaces declare a NavigationPageModel, so an unqualified name
            // would be ambiguous. Each one is written with its namespace to pick the leaderboards
            // or statistics version.
            factory.RegisterNavigationPage<PageModels.Pack.Leaderboards.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<LeaderboardsPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.Pack.Statistics.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<StatisticsPageModel>()
            );
        }

        /// <summary>
        /// Registers the dogs stacked flyout (top section plus top tabbed page). It then registers
        /// eight namespace-qualified navigation page models, each with one root page: summary,
        /// activity history, location, food, weight history, badges album, insurance status and
        /// life.
        /// </summary>
        private void RegisterDogArea()
        {
            factory.RegisterFlyout<DogsStackedFlyoutPageModel>(() => 
                _appInstance.GetPageFromCache<DogsTopSectionPageModel>(),
            () => 
                _appInstance.GetPageFromCache<DogsTopTabbedPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.Dogs.Summary.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<SummaryPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.Dogs.Activity.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<ActivityHistoryPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.Dogs.Location.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<LocationPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.Dogs.Food.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<FoodPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.Dogs.Weight.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<WeightHistoryPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.Dogs.Badges.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<BadgesAlbumPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.Dogs.Insurance.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<InsuranceStatusPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.Dogs.Life.NavigationPageModel>(() =>
                _appInstance.GetPageFromCache<LifePageModel>()
            );
        }

        /// <summary>
        /// Registers navigation page models that are not part of the dog or pack areas. These cover
        /// walks, account start, email confirmation, password check, onboarding, weight prompts,
        /// upgrade, profiles, nudges and permissions. Each lambda names a single root page model.
        /// </summary>
        private void RegisterNavigationPageModels()
        {
            factory.RegisterNavigationPage<PageModels.Dogs.Location.Walks.StartWalkNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<StartWalkPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.UserAccount.NavigationPageModels.StartNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<StartScreenPageModel>()
            );
            
            factory.RegisterNavigationPage<PageModels.UserAccount.NavigationPageModels.ConfirmEmailNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding.ConfirmEmailPageModel>()
            );
            
            factory.RegisterNavigationPage<PasswordCheckNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<PageModels.UserAccount.Auth.PasswordCheckPageModel>()
            );
            
            factory.RegisterNavigationPage<AboutMeNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<AlviVel.Mobile.UI.PageModels.UserAccount.Onboarding.AboutMePageModel>()
            );
            factory.RegisterNavigationPage<MarketingConsentNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<MarketingConsentPageModel>()
            );
            
            factory.RegisterNavigationPage<DogProfileNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<DogProfilePageModel>()
            );
            
            // The root page here is ConsultVetPageModel, so the navigation model's name does not
            // tell which page it opens first.
            factory.RegisterNavigationPage<IdealWeightNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<ConsultVetPageModel>()
            );
            
            factory.RegisterNavigationPage<WeightChangeWarningNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<WeightChangeWarningPageModel>()
            );
            
            factory.RegisterNavigationPage<ForceUpgradeNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<ForceUpgradePageModel>()
            );
            
            factory.RegisterNavigationPage<UserProfileNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<UserProfilePageModel>()
            );
            
            factory.RegisterNavigationPage<FetchNudgeNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<FetchNudgePageModel>()
            );
            
            // PermissionNavigationViewModel is passed to four calls in a row, each with a
            // different root: Bluetooth permission, Bluetooth enabled, location permission and
            // location enabled.
            factory.RegisterNavigationPage<PermissionNavigationViewModel>(
                () => _appInstance.GetPageFromCache<BluetoothPermissionViewModel>()
            );
            factory.RegisterNavigationPage<PermissionNavigationViewModel>(
                () => _appInstance.GetPageFromCache<BluetoothEnabledViewModel>()
            );
            factory.RegisterNavigationPage<PermissionNavigationViewModel>(
                () => _appInstance.GetPageFromCache<LocationPermissionViewModel>()
            );
            factory.RegisterNavigationPage<PermissionNavigationViewModel>(
                () => _appInstance.GetPageFromCache<LocationEnabledViewModel>()
            );
        }

        /// <summary>
        /// Runs first in Build. It registers the home and dog-loading navigation page models that
        /// RegisterFlyoutPages later names as the second page of its two flyouts.
        /// </summary>
        private void RegisterRoot()
        {
            // The home navigation page opens on HomePageModel, fetched through the application
            // instance when the factory calls this lambda.
            factory.RegisterNavigationPage<HomeNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<HomePageModel>()
            );

            factory.RegisterNavigationPage<DogLoadingNavigationPageModel>(() =>
                _appInstance.GetPageFromCache<DogLoadingPageModel>()
            );
        }
    }
}
