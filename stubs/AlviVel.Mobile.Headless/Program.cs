// Stand-in for the Android head's MainActivity (AlviVel.Mobile.Droid): starts Xamarin.Forms and the app without a device, then reads commands from standard input.
using System;
using System.Globalization;
using System.Threading;
using Xamarin.Forms;

namespace AlviVel.Mobile.Headless
{
    public static class Program
    {
        // What AlviVel.Mobile.Droid's MainActivity.OnCreate does before LoadApplication, then the app itself; runs on the main thread,
        // after the platform stand-in is set up and HeadlessOptions are read.
#if HEADLESS_APP
        public static Func<Application> CreateApplication { get; set; } = () =>
        {
            global::Xamarin.Essentials.FileSystem.SetDataDirectory(HeadlessOptions.DataFolder);
            AlviVel.Mobile.UI.Dependencies.NativeDependencies.Initialise(sc => sc.AddHeadlessDependencies());
            HeadlessScreen.ShowsFlyoutWithDetail = f => f.ShouldShowSplitMode || f is AlviVel.Mobile.UI.Pages.StackedFlyoutPage;
            MR.Gestures.Android.Settings.LicenseKey = new HeadlessConfig().MrGesturesKey;
            var app = new AlviVel.Mobile.UI.AlviVelApplication();
            // Firebase's token for this install (FirebaseNotificationService.OnNewToken), there before the start's push registration.
            Services.HeadlessNotifications.NewToken().GetAwaiter().GetResult();
            return app;
        };
#else
        public static Func<Application> CreateApplication { get; set; }
            = () => throw new InvalidOperationException("No app is wired in yet (Program.CreateApplication).");
#endif

        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(150);
        private static readonly TimeSpan MostSettle = TimeSpan.FromSeconds(3);

        public static int Main(string[] args) => Run(args, CreateApplication);

        public static int Run(string[] args, Func<Application> createApplication)
        {
            if (!HeadlessOptions.Parse(args))
                return 2;

            var main = new MainThreadDispatcher();
            HeadlessPlatform.Init(main, () => Quit(main));
            HeadlessScreen screen = null;
            var started = main.Invoke(() =>
            {
                screen = new HeadlessScreen(main);
                var app = createApplication();
                Application.Current = app;
                app.SendStart();
                return true;
            });
            if (!started)
                return 1;

            var echo = Console.IsInputRedirected;
            main.WaitUntilQuiet(Quiet, MostSettle);
            Console.Out.WriteLine(main.Invoke(screen.Show));

            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (echo)
                    Console.Out.WriteLine("> " + line);

                var space = line.IndexOf(' ');
                var verb = space < 0 ? line : line.Substring(0, space);
                var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
                string note = null;
                switch (verb)
                {
                    case "show":
                        break;
                    case "tap":
                        note = main.Invoke(() => screen.Tap(rest));
                        break;
                    case "type":
                        note = main.Invoke(() => screen.Type(rest));
                        break;
                    case "back":
                        note = main.Invoke(screen.Back);
                        break;
                    case "scroll":
                        note = main.Invoke(screen.Scroll);
                        break;
                    case "swipe":
                        note = main.Invoke(() => screen.Swipe(rest));
                        break;
                    case "pull":
                        note = main.Invoke(screen.Pull);
                        break;
                    case "wait":
                        if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds))
                            Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        else
                            note = "[wait] give the seconds, e.g. wait 2";
                        break;
#if HEADLESS_APP
                    case "clock":
                        if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var hours))
                        {
                            var clock = Plugin.BLE.CrossBluetoothLE.SimulatedUtcNow;
                            Plugin.BLE.CrossBluetoothLE.SimulatedUtcNow = () => clock().AddHours(hours);
                        }
                        else
                            note = "[clock] give the hours the simulated monitor's clock moves ahead, e.g. clock 24";
                        break;
                    case "battery":
                        note = Battery(rest);
                        break;
                    case "resume":
                        // The app sent to the background and brought back, as the device does.
                        main.Invoke(() =>
                        {
                            Application.Current.SendSleep();
                            Application.Current.SendResume();
                            return true;
                        });
                        break;
                    case "push":
                        // A tapped notification's payload, as MainActivity hands its intent to the app: push <type> <value>.
                        var pushSpace = rest.IndexOf(' ');
                        if (rest.Length == 0)
                            note = "[push] give the type and value, e.g. push FetchNudge {\"Ids\":[\"<dog id>\"]}";
                        else
                            main.Invoke(() => Services.HeadlessNotifications.Open(pushSpace < 0 ? rest : rest.Substring(0, pushSpace),
                                pushSpace < 0 ? null : rest.Substring(pushSpace + 1).Trim()));
                        break;
                    case "device":
                        // The device's settings: device <bluetooth|bluetooth-permission|location|location-permission|network> <on|off>.
                        var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        var on = parts.Length == 2 && parts[1] == "on";
                        if (parts.Length != 2 || (!on && parts[1] != "off"))
                            note = "[device] give a setting and on or off, e.g. device location-permission off";
                        else if (parts[0] == "bluetooth")
                            Services.HeadlessSystemServiceChecker.BluetoothEnabled = on;
                        else if (parts[0] == "bluetooth-permission")
                            Services.HeadlessSystemServiceChecker.BluetoothPermissionGranted = on;
                        else if (parts[0] == "location")
                            Services.HeadlessSystemServiceChecker.LocationEnabled = on;
                        else if (parts[0] == "location-permission")
                            Services.HeadlessSystemServiceChecker.SetLocationPermission(on);
                        else if (parts[0] == "network")
                            Services.HeadlessConnectivity.NetworkEnabled = on;
                        else
                            note = "[device] settings: bluetooth, bluetooth-permission, location, location-permission, network";
                        break;
#endif
                    case "quit":
                        Quit(main);
                        return 0;
                    default:
                        Console.Out.WriteLine("commands: show | tap <text> | type <placeholder or AutomationId> <text> | back | scroll | swipe <left|right> | pull | wait <seconds> | clock <hours> | battery <millivolts> | resume | push <type> <value> | device <setting> <on|off> | quit");
                        continue;
                }

                main.WaitUntilQuiet(Quiet, MostSettle);
                if (note != null)
                    Console.Out.WriteLine(note);
                Console.Out.WriteLine(main.Invoke(screen.Show));
            }

            Quit(main);
            return 0;
        }

#if HEADLESS_APP
        /// <summary>The battery voltage the simulated monitor reports from its next read on: battery &lt;millivolts&gt;.</summary>
        public static string Battery(string millivolts)
        {
            if (!ushort.TryParse(millivolts, NumberStyles.None, CultureInfo.InvariantCulture, out var value))
                return "[battery] give the millivolts the simulated monitor reports, e.g. battery 2400 (3000 is full)";
            Plugin.BLE.CrossBluetoothLE.SimulatedBatteryMillivolts = value;
            return null;
        }
#endif

        /// <summary>Leaving the app: it is sent to sleep, as when a device closes it, and the process ends.</summary>
        private static void Quit(MainThreadDispatcher main)
        {
            main.Invoke(() => Application.Current?.SendSleep());
            Console.Out.Flush();
            Environment.Exit(0);
        }
    }
}
