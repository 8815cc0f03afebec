/*
 * Signs the user out after asking for confirmation, then clears user data across the app and
 * returns to the start page. RequestSignOut chooses between two dialogs depending on whether fetch
 * data is still pending. SignOut skips the dialogs and goes straight to the shared cleanup. The
 * cleanup first broadcasts that the user is no longer authenticated. It then clears current-dog
 * state, app properties, monitor and activity caches, the database, the dog selector and the API
 * clients, with each of these in its own guard. Last, it clears local sync data and page caches,
 * updates push registration and resets the navigation root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Common.Storage.LiteDB;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Mobile.Interfaces.Connections.API;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Monitor.Fetching;
using AlviVel.Mobile.Monitor.PostProcessing;
using AlviVel.Mobile.State;
using AlviVel.Mobile.UI.Facades.Breeds;
using AlviVel.Mobile.UI.PageModels.Dogs.Header;
using AlviVel.Mobile.UI.PageModels.UserAccount.NavigationPageModels;
using AlviVel.Mobile.UI.Resources;
using AlviVel.Mobile.UI.Services.Notification.Registration;
using AlviVel.Mobile.UI.Services.UI.Alerts;
using AlviVel.Sdk;
using AlviVel.Sdk.Parts;
using AlviVel.Xamvvm.Core;
using Xamarin.Forms;

namespace AlviVel.Mobile.UI.Services.Menu
{
    public class SignOutService : ISignOutService
    {
        private readonly IMessenger _messenger;
        private readonly ICurrentChanger<Common.Domain.Dog> _currentDog;
        private readonly IApplicationState _state;
        private readonly IAlviVelDatabase _database;
        private readonly ILogger _logger;
        private readonly IAlviVelApiService _apiService;
        private readonly IValvoLiodk _sdk;
        private readonly IPushRegistrationUpdaterService _pushRegistrationUpdaterService;
        private readonly IBreedFacade _breedFacade;
        private readonly IBaseFactory _baseFactory;
        private readonly ICurrentApplication _currentApplication;
        private readonly IActivityCachesClearer _activityCachesClearer;
        private readonly IDogMonitorService _dogMonitorService;
        private readonly IPendingFetchDataService _pendingFetchDataService;
        /// <summary>
        /// Protected so that subclasses overriding GetUserConfirmation can show their own dialogs.
        /// </summary>
        protected readonly IAlertDialogs _alertDialogs;

        public SignOutService(IMessenger messenger,
                              ICurrentChanger<Common.Domain.Dog> currentDog,
                              IApplicationState state,
                              IAlviVelDatabase database,
                              ILogger logger,
                              IAlviVelApiService apiService,
                              IValvoLiodk sdk,
                              IPushRegistrationUpdaterService pushRegistrationUpdaterService,
                              IBreedFacade breedFacade,
                              IBaseFactory baseFactory,
                              ICurrentApplication currentApplication,
                              IActivityCachesClearer activityCachesClearer,
                              IDogMonitorService dogMonitorService,
                              IPendingFetchDataService pendingFetchDataService,
                              IAlertDialogs alertDialogs)
        {
            _messenger = messenger;
            _currentDog = currentDog;
            _state = state;
            _database = database;
            _logger = logger;
            _apiService = apiService;
            _sdk = sdk;
            _pushRegistrationUpdaterService = pushRegistrationUpdaterService;
            _breedFacade = breedFacade;
            _baseFactory = baseFactory;
            _currentApplication = currentApplication;
            _activityCachesClearer = activityCachesClearer;
            _dogMonitorService = dogMonitorService;
            _pendingFetchDataService = pendingFetchDataService;
            _alertDialogs = alertDialogs;
        }

        /// <summary>
        /// This path has no confirmation step, so callers must have already decided to sign out.
        /// </summary>
        public Task SignOut() => SignoutAndCleanup();

        public async Task RequestSignOut()
        {
            // If fetch data is pending, signing out may lose it, so the warning dialog is used
            // instead of the plain confirmation.
            var hasPendingFetchData = await _pendingFetchDataService.HasPendingFetchData();

            if (hasPendingFetchData)
            {
                var signOut = await _alertDialogs.DisplayAlert(UserProfileResources.UserProfileSignOutAlertDialogTitle,
                    UserProfileResources.UserProfileSignOutAlertDialogMessage,
                    CommonResources.DialogYes,
                    CommonResources.DialogCancel);

                if (signOut)
                {
                    await SignOut();
                }
            }
            else
            {
                if (await GetUserConfirmation())
                {
                    await SignOut();
                }
            }

        }

        /// <summary>
        /// Virtual so a subclass can replace or skip the plain confirmation. This is used only when
        /// no fetch data is pending.
        /// </summary>
        protected virtual async Task<bool> GetUserConfirmation()
        {
            return await _alertDialogs.DisplayAlert(MenuResources.SideMenuPageSignOutTitle,
                MenuResources.SideMenuPageSignOutContent,
                CommonResources.DialogOk,
                CommonResources.DialogCancel);
        }

        private async Task SignoutAndCleanup()
        {
            try
            {
                // Sent before anything is cleared, so listeners learn of the sign-out while the
                // state is still being torn down.
                _messenger.Send(new AppLifecycleMessage { Result = AppLifecycleMessage.Status.NotAuthenticated });

                // Each cleanup step has its own try/catch, so a failure is logged and the steps
                // after it still run.
                try
                {
                    // The current dog is set to Nothing before the state is cleared, so dog-change
                    // listeners are told that no dog is selected.
                    _currentDog.Change(Maybe<Common.Identification.Id<Common.Domain.Dog>>.Nothing);
                    _state.Clear();
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Unable to clear application state on sign out")));
                }

                try
                {
                    await _currentApplication.WipeAllProperties();
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Unable to clear raw fetch data on sign out")));
                }

                try
                {
                    await _dogMonitorService.InvalidateCache();
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Unable to clear all cached monitor data")));
                }

                try
                {
                    await _activityCachesClearer.Invalidate();
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Unable to clear all cached activity data")));
                }

                try
                {
                    await _database.Clear();
                    // Init runs after Clear so the database is usable for the next sign-in. If
                    // Clear throws, Init is skipped and the error is logged.
                    await _database.Init();
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Unable to clear and reinitialse database on sign out")));
                }

                try
                {
                    // The page model is resolved from the static provider and disposed, so the
                    // selector drops the signed-out user's dogs.
                    var dogSelector = StaticServiceProvider.GetRequiredService<DogSelectorPageModel>();
                    dogSelector?.Dispose();
                    dogSelector = null;
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Unable to clear dogs on the dogs selector.")));
                }

                try
                {
                    _apiService.Clear();
                }
                catch (Exception e)
                {
                    _logger.Log(LogEntry.Error(this, LogData.Create(e, "Unable to reset the core AlviVel API service clients on sign out")));
                }

                // From here on the steps have no guard of their own. An exception here skips
                // everything that follows, including the root reset, and only the outer catch logs
                // it.
                var connectionkeys = new List<LiteDbConnectionKey> { AlviVelApplication.OccurrenceStoreKey, AlviVelApplication.PartitionStoreKey };
                IDataSyncPart dataSync = _sdk.DataSync;
                // Only the occurrence and partition stores named in the list are cleared.
                dataSync.ClearLocalData(connectionkeys);
                _breedFacade?.Clear();

                NavigationPage currentStartPage = _baseFactory.GetPageFromCache<StartNavigationPageModel>() as NavigationPage;
                // This styles the cached start page before the page cache is cleared below.
                currentStartPage?.SetValue(NavigationPage.BarTextColorProperty, Color.White);

                // This is needed as the _landingLegalDisclaimerPage is stored and launched from this base root,
                // via the LegalDisclaimer.xaml.cs, so if this page is not ditched then the base root and all subordinated
                // roots are then invalid and the start page won't render. This is caused by there now being multiple 
                // pages referencing each other rather than a single "hierarchy" for processing exiting system reference
                // paths.
                _baseFactory.ClearPageCache();

                await _pushRegistrationUpdaterService.TryUpdateRegistration();
                // The root is reset last, so the start page appears only after the user data has
                // been cleared.
                await _baseFactory.SetNewRootAndResetAsync<StartNavigationPageModel>();
            }
            catch (Exception e)
            {
                _logger.Log(LogEntry.Error(this, LogData.Create(e)));
            }
        }
    }
}
