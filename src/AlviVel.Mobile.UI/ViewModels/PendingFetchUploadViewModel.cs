/*
 * Shows a banner when fetched data is waiting to upload and lets the user retry the upload. Page
 * models registered through WithRegistration have pull-to-refresh turned off while the banner
 * shows and back on when it hides. CheckCurrentState asks the data service and then shows or hides
 * the banner. The button command retries the upload and hides the banner on success.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using AlviVel.Maybe;
using AlviVel.Mobile.Monitor.Fetching;
using AlviVel.Mobile.UI.PageModels;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.UI.ViewModels {
    public class PendingFetchUploadViewModel : BasePageModel, IPendingFetchUploadViewModel {
        public ICommand ButtonPressedCommand { get; }

        public bool IsUploading {
            get => GetField<bool>();
            set => SetField(value);
        }

        public bool HasPendingFetch {
            get => GetField<bool>();
            set => SetField(value);
        }

        /// <summary>
        /// Registered page models stay here for the life of this view model and are toggled
        /// together by Show and Hide.
        /// </summary>
        private readonly List<IPullToRefreshPageModel> _pullToRefreshEnabledPageModels;
        private readonly IPendingFetchDataService _pendingFetchDataService;

        public PendingFetchUploadViewModel(IPendingFetchDataService pendingFetchDataService) {
            _pendingFetchDataService = pendingFetchDataService;

            _pullToRefreshEnabledPageModels = new List<IPullToRefreshPageModel>();

            ButtonPressedCommand = new BaseCommand(async o => await TryUploadData());

            HasPendingFetch = false;
        }

        public IPendingFetchUploadViewModel WithRegistration(Maybe<IPullToRefreshPageModel> observerMaybe) {
            // An empty Maybe registers nothing but still re-enables pull-to-refresh on every model
            // already in the list.
            observerMaybe.Do(observer => _pullToRefreshEnabledPageModels.Add(observer));
            foreach (var observer in _pullToRefreshEnabledPageModels) {
                observer.PullToRefreshStrategy.EnablePullToRefresh();
            }
            // Returns itself so registration can be chained in the caller's setup.
            return this;
        }

        public async Task CheckCurrentState() {
            if(await _pendingFetchDataService.HasPendingFetchData()) {
                Show();
                return;
            }
            Hide();
        }

        /// <summary>
        /// On success, Hide clears HasPendingFetch but leaves IsUploading true, and Show resets it
        /// the next time the banner appears. On failure, only IsUploading is cleared, so the banner
        /// stays up for another try.
        /// </summary>
        private async Task TryUploadData() {
            IsUploading = true;
            var result = await _pendingFetchDataService.Retry();
            if(result.Succeeded)
                Hide();
            else
                IsUploading = false;
        }

        /// <summary>
        /// Pull-to-refresh is disabled while the banner is up, and IsUploading is reset so the
        /// button starts ready.
        /// </summary>
        private void Show() {
            foreach (var pageModel in _pullToRefreshEnabledPageModels)
                pageModel.PullToRefreshStrategy.DisablePullToRefresh();

            IsUploading = false;
            HasPendingFetch = true;
        }

        private void Hide() {
            foreach (var pageModel in _pullToRefreshEnabledPageModels)
                pageModel.PullToRefreshStrategy.EnablePullToRefresh();

            HasPendingFetch = false;
        }
    }
}
