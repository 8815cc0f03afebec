// Stands in for the Android head's AndroidServiceCollectionExtensions (AlviVel.Mobile.Droid): the same registrations, in the same order and lifetimes, with a plain .NET stand-in for each Android service.
using System;
using AlviVel.Common.DataSync;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Shared.Platform;
using AlviVel.Common.Support;
using AlviVel.Mobile.Client.SqLite;
using AlviVel.Mobile.ContentRestriction.Location;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Headless.Services;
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
using AlviVel.Mobile.UI.Services.Notification.AppIconBadge;
using AlviVel.Mobile.UI.Services.ServiceChecker;
using AlviVel.Mobile.UI.Services.Sound;
using AlviVel.Mobile.UI.Services.UI.SafeArea;
using AlviVel.Mobile.UI.Utilities;
using AlviVel.Mobile.Utilities.TimeZoneProvider;
using Microsoft.Extensions.DependencyInjection;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace AlviVel.Mobile.Headless
{
    public static class HeadlessServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the headless stand-ins of the shared service interfaces. Most are singletons,
        /// and types that read per-call state are transient, as on Android.
        /// </summary>
        public static IServiceCollection AddHeadlessDependencies(this IServiceCollection services)
        {
            var deviceVersion = new DeviceVersion(ApplicationPlatform.Android, "Headless", Environment.OSVersion.Version.ToString());

            var nativeServices = services.AddSingleton<IConfig, HeadlessConfig>()
                .AddSingleton<ISettings, HeadlessSettings>()
                .AddSingleton<IKeyboard, HeadlessKeyboard>()
                .AddSingleton<ICultureAccessor, HeadlessCultureAccessor>()
                .AddSingleton<ISQLiteProvider, HeadlessSqliteProvider>()
                .AddSingleton<IConnectivity, HeadlessConnectivity>()
                .AddSingleton<IAnalytics, HeadlessAnalytics>()
                .AddSingleton<IMedia, MediaImplementation>()
                .AddTransient<IImageResizer, HeadlessImageResizer>()
                .AddSingleton<ITimeZoneProvider, HeadlessTimeZoneProvider>()
                .AddSingleton<ISafeAreaService, HeadlessSafeAreaService>()
                .AddSingleton<DeviceVersion>(deviceVersion)
                .AddSingleton<IBuildInformation, HeadlessBuildInformation>()
                .AddTransient<IRuntimeVersion>(serviceProvider =>
                    new RuntimeVersionInformation(serviceProvider.GetRequiredService<IBuildInformation>(), ApplicationPlatform.Android))
                .AddSingleton<IPlatformSpecificAccessor, HeadlessScaleAccessor>()
                .AddSingleton<ICrossAutofillManager, HeadlessAutofillManager>()
                .AddSingleton<IAppIconBadgeManager, HeadlessAppIconBadgeManager>()
                // IIntentReader (AlviVel.Mobile.Droid's own interface, over Android intents) has no stand-in: only MainActivity
                // reads it, for the intent that launched the app; no app code under src/ does.
                .AddSingleton<IHapticFeedback, HeadlessHapticFeedback>()
                .AddSingleton<INativeSoundPlayer, HeadlessSoundPlayer>()
                .AddTransient<ICurrentRegionService, HeadlessCurrentRegionService>()
                .AddSingleton<IPdfDisplayHelper, HeadlessPdfDisplayHelper>()
                .AddTransient<IImageFileSizeSuffixGenerator, HeadlessImageFileSizeSuffixGenerator>()
                .AddTransient<ISqlitePathProvider, HeadlessSqlitePathProvider>();

            return nativeServices.AddSingleton<ISystemServiceChecker>(new HeadlessSystemServiceChecker())
                .AddSingleton<INativeLogProvider, StderrLogProvider>();
        }
    }
}
