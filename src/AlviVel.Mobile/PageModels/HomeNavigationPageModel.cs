/*
 * Opens the tour page as a modal when the version tracker reports the first launch of a feature
 * version, at most once per page-model instance. OnAppearing runs the base logic first and then
 * awaits the check. A flag keeps later appearances from pushing the tour again, and any failure is
 * logged instead of thrown.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Logging;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.PageModels.Onboarding;
using AlviVel.Mobile.Services.Version;
using AlviVel.Xamvvm.Core;

namespace AlviVel.Mobile.PageModels
{
    public class HomeNavigationPageModel : AlviVelPageModel
    {
        private readonly IVersionTracking _versionTracking;
        /// <summary>
        /// Set before the push is awaited, so an appearance during that await does not start a
        /// second push; it lasts only as long as this instance.
        /// </summary>
        private bool _hasWhatsNewModalShown;

        /// <summary>
        /// The parameterless constructor resolves the tracker from the container; the other takes
        /// it directly.
        /// </summary>
        public HomeNavigationPageModel() : this(AlviVelIoC.Resolve<IVersionTracking>())
        {

        }

        public HomeNavigationPageModel(IVersionTracking versionTracking)
        {
            _versionTracking = versionTracking;
        }
        #region Overrides
        /// <summary>
        /// Being async void, this method cannot pass an exception back to its caller; the helper's
        /// catch keeps push failures from escaping.
        /// </summary>
        public override async void OnAppearing()
        {
            base.OnAppearing();
            await ShowWhatsNewModalIfRequired();
        }

        #endregion

        #region Private Methods
        private async Task ShowWhatsNewModalIfRequired()
        {
            try
            {
                if (_hasWhatsNewModalShown)
                {
                    return;
                }

                if (_versionTracking.IsFirstLaunchForFeatureVersion)
                {
                    _hasWhatsNewModalShown = true;
                    await this.PushModalPageAsNewInstanceAsync<TourPageModel>();                   
                }
            }
            catch (Exception ex)
            {
                L.Log(LogLevel.Error, this, LogData.Create(ex, "Failed to show whats new for new version of app"));
            }
        }
        #endregion
    }
}
