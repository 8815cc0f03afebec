/*
 * Registers the Android implementations of the app's cross-platform service interfaces in a
 * Microsoft dependency injection collection. AddNativeDependencies builds one DeviceVersion from
 * the device model and OS version and chains the registrations onto the given collection. It then
 * hands that same collection and DeviceVersion to the system service checker registration, and
 * finally adds the native log provider. Of the registrations made here, most are singletons. The
 * image resizer, runtime version, intent reader, current region service, file size suffix
 * generator and SQLite path provider are transient, so each resolve builds a new instance.
 */
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.DataSync;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support;
using AlviVel.Mobile.Client.SqLite;
using AlviVel.Mobile.ContentRestriction.Location;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Droid.Services;
using AlviVel.Mobile.Droid.Services.CurrentRegion;
using AlviVel.Mobile.Droid.Services.Database;
using AlviVel.Mobile.Droid.Services.Notifications;
using AlviVel.Mobile.Droid.Services.Notifications.Push;
using AlviVel.Mobile.Droid.Utils;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Logging;
using AlviVel.Mobile.Settings;
using AlviVel.Mobile.UI.Effects.Autofill;
using AlviVel.Mobile.UI.Services.Analytics;
using AlviVel.Mobile.UI.Services.Build;
using AlviVel.Mobile.UI.Services.Device;
using AlviVel.Mobile.UI.Services.Haptic;
using AlviVel.Mobile.UI.Services.Images.Locator;
using AlviVel.Mobile.UI.Services.Images.ScaleAccessor;
using AlviVel.Mobile.UI.Services.Media;
using AlviVel.UI.Droid.Services;
using AlviVel.Mobile.UI.Services.Notification.AppIconBadge;
using AlviVel.Mobile.UI.Services.Sound;
using AlviVel.Mobile.UI.Services.UI.SafeArea;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using AlviVel.UI.Droid.Services.ServiceChecker;
using Plugin.DeviceInfo;
using Plugin.Media;
using Plugin.Media.Abstractions;
using ImageResizer = AlviVel.Mobile.Droid.Services.ImageResizer;
using IImageResizer = AlviVel.Mobile.UI.Services.Media.IImageResizer;
using IPdfDisplayHelper = AlviVel.Mobile.UI.Utilities.IPdfDisplayHelper;
using Keyboard = AlviVel.Mobile.Droid.Services.Keyboard;

namespace AlviVel.Mobile.Droid.Dependencies
{
    public static class AndroidServiceCollectionExtensions
    {
        /// <summary>
        /// Returns the collection produced by the checker and log steps so callers can keep
        /// chaining; calling it twice would add every registration a second time.
        /// </summary>
        public static IServiceCollection AddNativeDependencies(this IServiceCollection services)
        {
            // Built once and reused: the same instance is registered as the DeviceVersion
            // singleton and passed to the service checker registration, so both see identical
            // model and version values.
            var deviceVersion = new DeviceVersion(ApplicationPlatform.Android, CrossDeviceInfo.Current.Model, CrossDeviceInfo.Current.Version);

            // The IRuntimeVersion factory in this chain resolves IBuildInformation each time it
            // runs, so that registration must stay in the collection; its platform is fixed to
            // ApplicationPlatform.Android rather than read from the device.
            var nativeServices = services.AddSingleton<IConfig, AndroidConfig>()
                .AddSingleton<ISettings, Services.Settings>()
                .AddSingleton<IKeyboard, Keyboard>()
                .AddSingleton<ICultureAccessor, NativeAndroidCultureAccessor>()
                .AddSingleton<ISQLiteProvider, SQLite_Android>()
                .AddSingleton<IConnectivity, NetworkConnectivity>()
                .AddSingleton<IAnalytics, GoogleAnalytics>()
                .AddSingleton<IMedia, MediaImplementation>()
                .AddTransient<IImageResizer, ImageResizer>()
                .AddSingleton<ITimeZoneProvider, TimeZoneProvider>()
                .AddSingleton<ISafeAreaService, SafeAreaService>()
                .AddSingleton<DeviceVersion>(deviceVersion)
                .AddSingleton<IBuildInformation, AndroidBuildInformation>()
                .AddTransient<IRuntimeVersion>(serviceProvider =>
                    new RuntimeVersionInformation(serviceProvider.GetRequiredService<IBuildInformation>(), ApplicationPlatform.Android))
                .AddSingleton<UI.Services.Images.ScaleAccessor.IPlatformSpecificAccessor, AndroidAccessor>()
                .AddSingleton<ICrossAutofillManager, AndroidAutofillManager>()
                .AddSingleton<IAppIconBadgeManager, DroidAppIconBadgeManager>()
                .AddTransient<IIntentReader, IntentReader>()
                .AddSingleton<IHapticFeedback, AndroidHapticFeedback>()
                .AddSingleton<INativeSoundPlayer, SoundPlayer>()
                .AddTransient<ICurrentRegionService, CurrentRegionService>()
                .AddSingleton<IPdfDisplayHelper, PdfDisplayHelper>()
                .AddTransient<IImageFileSizeSuffixGenerator, AndroidImageFileSizeSuffixGenerator>()
                .AddTransient<ISqlitePathProvider, DroidSqlitePathProvider>();

            // The checker registration receives the collection after the chain above has been
            // applied, and its result is extended with the log provider, so the log registration
            // is added last.
            return SystemServiceCheckerRegistration.RegisterSystemServiceChecker(nativeServices, deviceVersion)
                .ConditionallyAddDebugLog();
        }

        /// <summary>
        /// Adds RaygunAndroidLogProvider as the INativeLogProvider singleton and returns the same
        /// collection for further chaining.
        /// </summary>
        private static IServiceCollection ConditionallyAddDebugLog(this IServiceCollection services)
        {
            services.AddSingleton<INativeLogProvider, RaygunAndroidLogProvider>();

            return services;
        }
    }
}
