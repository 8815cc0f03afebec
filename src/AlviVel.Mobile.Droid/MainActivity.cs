/*
 * Android entry activity that starts crash reporting, Xamarin.Forms and its plugins, registers
 * native dependencies, loads the shared AlviVel application and passes push-notification data from
 * launch or later intents to the shared handler. OnCreate follows a fixed order: theme resources
 * come before base.OnCreate, and the app is loaded before any intent is read. OnStart requests
 * location access, and each permission result is forwarded to the permission libraries.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Content.PM;
using AndroidX.Core.App;
using AlviVel.Mobile.Droid.Dependencies;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Lottie.Forms.Droid;
using PanCardView.Droid;
using Plugin.Permissions;
using AlviVel.UI.Droid.Renderers;
using FFImageLoading.Forms.Platform;
using AlviVel.Mobile.UI;
using ZXing.Net.Mobile.Forms.Android;
using MR.Gestures.Android;
using AlviVel.Mobile.UI.Dependencies;
using Mindscape.Raygun4Net;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.DependencyInjection;
using AlviVel.Maybe;
using AlviVel.Mobile.Droid.Services;
using AlviVel.Mobile.Droid.Services.Notifications.Push;
using AlviVel.Mobile.UI.Services.Notification.Handlers;

namespace AlviVel.Mobile.Droid
{
    /// <summary>
    /// Lets links with this custom scheme open the activity.
    /// </summary>
    [IntentFilter(new[] { Intent.ActionView },
        Categories = new[] { Intent.ActionView, Intent.CategoryDefault , Intent.CategoryBrowsable },
        DataScheme = "pitpatpet")]
    [Activity(Label = "AlviVel", Icon = "@mipmap/icon", Theme = "@style/Primary", MainLauncher = true, Exported = true, LaunchMode = LaunchMode.SingleTop, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        // Request code sent with the location request, and returned to OnRequestPermissionsResult.
        private const int RequestLocationId = 0;
        private readonly string[] LocationPermissions =
        {
            Android.Manifest.Permission.AccessCoarseLocation,
            Android.Manifest.Permission.AccessFineLocation
        };

        // Forwards each result to Xamarin.Essentials and Plugin.Permissions, so whichever library
        // made the request can complete it.
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            global::Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnCreate(Bundle bundle)
        {
            // Crash reporting is attached first, so failures later in startup are reported.
            RaygunClient.Initialize(new AndroidConfig().RaygunApiKey).AttachCrashReporting();

            // These are set before base.OnCreate, which builds the window from them.
            SetTheme(Resource.Style.Primary);
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            Forms.Init(this, bundle);
            AnimationViewRenderer.Init();
            CardsViewRenderer.Preserve();
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            Xamarin.FormsMaps.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);

            // Native services are registered before LoadApplication, so the shared app can resolve
            // them.
            SetUpDependencies();
            SetUpCustomRenderers();
            SetUpMrGestures();

            LoadApplication(new AlviVel.Mobile.UI.AlviVelApplication());

            // Handles the launch intent; later intents arrive through OnNewIntent.
            HandleNotificationFromIntent(Intent);
        }

        protected override void OnStart()
        {
            base.OnStart();
            // Runtime permissions start at API 23. Only fine location is checked, but both coarse
            // and fine are requested.
            if ((int)Build.VERSION.SdkInt >= 23 &&
                CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) != Permission.Granted)
            {
                RequestPermissions(LocationPermissions, RequestLocationId);
            }
        }

        private async void HandleNotificationFromIntent(Intent intent)
        {
            // Passes the extracted notification data to the push handler with false as its second
            // argument.
            await StaticServiceProvider.GetRequiredService<IIntentReader>()
                .ExtractPushNotificationData(intent)
                .Do(async d => await StaticServiceProvider.GetRequiredService<IPushNotificationHandler>().Handle(d, false));
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            HandleNotificationFromIntent(intent);
        }

        private void SetUpDependencies()
            => NativeDependencies.Initialise(sc => sc.AddNativeDependencies());

        private void SetUpCustomRenderers()
        {
            CircleImageRenderer.Init();
            CachedImageRenderer.Init();
        }

        private void SetUpMrGestures()
            => MR.Gestures.Android.Settings.LicenseKey = new AndroidConfig().MrGesturesKey;

        protected override void OnDestroy()
        {
            // Tells shared code the activity is being destroyed, before the base teardown runs.
            StaticServiceProvider.GetRequiredService<IMessenger>()
                ?.Send(new AppLifecycleMessage { Result = AppLifecycleMessage.Status.Destroyed });

            base.OnDestroy();
        }
    }
}
