using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AlviVel.Mobile.Headless;
using Xamarin.Forms;
using Xunit;

namespace AlviVel.Tests.App
{
    /// <summary>
    /// The tests that use Xamarin.Forms' global state. They run on their own, after the others: the app they start
    /// shares process-wide state with those (AlviVelDatabase's static Init guard makes an Init that overlaps another
    /// wait for it, as DatabaseTests and ServerStandInTests would see), and its background work goes on.
    /// </summary>
    [CollectionDefinition("Forms", DisableParallelization = true)]
    public class FormsCollection : ICollectionFixture<FormsCollection.AppServer>
    {
        /// <summary>
        /// The server stand-in on a free port for the apps the tests start: the headless config's ALVIVEL_SERVER
        /// setting points the app at it.
        /// </summary>
        public sealed class AppServer : IDisposable
        {
            public AppServer()
            {
                // A test's own process (HeadlessApp.RanInOwnProcess) uses the server of the run that started it.
                var running = Environment.GetEnvironmentVariable(HeadlessApp.OwnProcessSetting) == null ? null : Environment.GetEnvironmentVariable("ALVIVEL_SERVER");
                Server = running == null ? new AlviVel.Tests.Server.ServerStandInTests.StandInServer() : new AlviVel.Tests.Server.ServerStandInTests.StandInServer(running);
                Environment.SetEnvironmentVariable("ALVIVEL_SERVER", Server.BaseUrl);
            }

            public AlviVel.Tests.Server.ServerStandInTests.StandInServer Server { get; }

            public void Dispose() => Server.Dispose();
        }
    }

    /// <summary>
    /// The headless platform (stubs/AlviVel.Mobile.Headless, Forms.Init's stand-in) and its main thread, made once
    /// for the test process and shared by the tests of the "Forms" collection; the app started on it as
    /// Program.Run starts it.
    /// </summary>
    internal static class HeadlessApp
    {
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(150);
        private static readonly TimeSpan MostSettle = TimeSpan.FromSeconds(3);
        private static readonly TimeSpan MostWork = TimeSpan.FromMinutes(2);

        private static readonly Lazy<MainThreadDispatcher> LazyMain = new Lazy<MainThreadDispatcher>(() =>
        {
            var main = new MainThreadDispatcher();
            HeadlessPlatform.Init(main, () => { });
            return main;
        });

        private static HeadlessScreen _screen;

        internal const string OwnProcessSetting = "ALVIVEL_TEST_OWN_PROCESS";

        private static readonly Dictionary<string, Task<string>> OwnProcessRuns = new Dictionary<string, Task<string>>();

        /// <summary>At most this many app test processes at once (each a device of its own).</summary>
        private static readonly System.Threading.SemaphoreSlim OwnProcessSlots = new System.Threading.SemaphoreSlim(Math.Max(1, Environment.ProcessorCount / 2));

        /// <summary>
        /// Each app test runs in a test process of its own, as the app runs on a device of its own: an app's
        /// background work and the process-wide state of Forms and the stand-ins (data folder, settings, messaging)
        /// would otherwise reach into the next test's app. In the test run's process this runs the calling test
        /// (or the case of a theory) alone through `dotnet test` in a new process that shares this run's server stand-in,
        /// fails with that run's output if it failed, and returns true: the caller returns. In that process it
        /// returns false and the test goes on. A theory names its case as xunit shows it, e.g. "member: False".
        /// The first call starts the processes of every app fact here, a few at a time, so that they run side by side.
        /// </summary>
        public static bool RanInOwnProcess(object test, string theoryCase = null, [System.Runtime.CompilerServices.CallerMemberName] string method = null)
        {
            if (Environment.GetEnvironmentVariable(OwnProcessSetting) != null)
                return false;
            var name = test.GetType().FullName + "." + method;
            var filter = theoryCase == null ? "FullyQualifiedName=" + name : $"DisplayName={name}\\({theoryCase}\\)";
            Task<string> run;
            lock (OwnProcessRuns)
            {
                if (OwnProcessRuns.Count == 0)
                    foreach (var fact in typeof(HeadlessApp).Assembly.GetTypes()
                        .Where(t => t.Namespace == typeof(HeadlessApp).Namespace && t.GetCustomAttributes(typeof(CollectionAttribute), false).Length > 0)
                        .SelectMany(t => t.GetMethods().Where(m => m.GetCustomAttributes(typeof(FactAttribute), false).Any(a => a.GetType() == typeof(FactAttribute)))
                            .Select(m => t.FullName + "." + m.Name)))
                        OwnProcessRuns[$"FullyQualifiedName={fact}"] = Task.Run(() => RunInOwnProcess(fact, $"FullyQualifiedName={fact}"));
                if (!OwnProcessRuns.TryGetValue(filter, out run))
                    OwnProcessRuns[filter] = run = Task.Run(() => RunInOwnProcess(name, filter));
            }
            var failure = run.GetAwaiter().GetResult();
            Assert.True(failure == null, failure);
            return true;
        }

        private static string RunInOwnProcess(string test, string filter)
        {
            OwnProcessSlots.Wait();
            try
            {
                return RunAlone(test, filter);
            }
            finally
            {
                OwnProcessSlots.Release();
            }
        }

        private static string RunAlone(string test, string filter)
        {
            var start = new System.Diagnostics.ProcessStartInfo("dotnet", $"test \"{typeof(HeadlessApp).Assembly.Location}\" --filter \"{filter}\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.Environment[OwnProcessSetting] = "1";
            var output = new System.Text.StringBuilder();
            using (var run = System.Diagnostics.Process.Start(start))
            {
                run.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                run.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                run.BeginOutputReadLine();
                run.BeginErrorReadLine();
                if (!run.WaitForExit((int)TimeSpan.FromMinutes(5).TotalMilliseconds))
                    run.Kill(true);
                run.WaitForExit();
                lock (output)
                {
                    var text = output.ToString();
                    var passed = System.Text.RegularExpressions.Regex.Match(text, @"Passed:\s+(\d+)");
                    if (run.HasExited && run.ExitCode == 0 && passed.Success && passed.Groups[1].Value != "0")
                        return null;
                    return $"{test} failed in its own process:\n" + (text.Length > 20000 ? "..." + text.Substring(text.Length - 20000) : text);
                }
            }
        }

        public static MainThreadDispatcher Main => LazyMain.Value;

        /// <summary>The renderer stand-in, made with the first app started (it then syncs the pages of each app).</summary>
        public static HeadlessScreen Screen => _screen ?? throw new InvalidOperationException("No app was started");

        private static readonly List<string> DataFolders = new List<string>();

        /// <summary>
        /// A new empty folder under the temp folder, to play the device's app storage; removed when the test process
        /// ends (the app's background work may use it until then).
        /// </summary>
        public static string NewDataFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "alvivel-app-" + Guid.NewGuid().ToString("N"));
            lock (DataFolders)
            {
                if (DataFolders.Count == 0)
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => DeleteDataFolders();
                DataFolders.Add(folder);
            }
            return folder;
        }

        private static void DeleteDataFolders()
        {
            lock (DataFolders)
                foreach (var folder in DataFolders)
                {
                    try
                    {
                        Directory.Delete(folder, true);
                    }
                    catch (IOException) { }
                    catch (UnauthorizedAccessException) { }
                }
        }

        /// <summary>
        /// What Program.Run does before reading commands: reads --data, makes the app through
        /// Program.CreateApplication (NativeDependencies.Initialise with the headless dependencies, new
        /// AlviVelApplication) on the main thread, makes it current, sends its start, then waits for the main
        /// thread to settle.
        /// </summary>
        public static async Task<Application> Start(string dataFolder)
        {
            if (!HeadlessOptions.Parse(new[] { "--data", dataFolder }))
                throw new ArgumentException("The data folder option was refused: " + dataFolder);
            var app = await OnMain(() =>
            {
                _screen = _screen ?? new HeadlessScreen(Main);
                var created = Program.CreateApplication();
                Application.Current = created;
                created.SendStart();
                return Task.FromResult(created);
            });
            Settle();
            return app;
        }

        /// <summary>Waits until no work has run on the main thread for a moment (at most 3 s), as Program.Run does after each command.</summary>
        public static void Settle() => Main.WaitUntilQuiet(Quiet, MostSettle);

        /// <summary>The page shown: the top modal or main page, down through navigation, flyout and tabbed pages.</summary>
        public static Page CurrentPage()
        {
            var app = Application.Current;
            var modals = app?.NavigationProxy.ModalStack;
            var page = modals != null && modals.Count > 0 ? modals[modals.Count - 1] : app?.MainPage;
            while (true)
            {
                switch (page)
                {
                    case NavigationPage navigation:
                        page = navigation.CurrentPage;
                        continue;
                    case FlyoutPage flyout:
                        page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                        continue;
                    case IPageContainer<Page> container:
                        page = container.CurrentPage;
                        continue;
                    default:
                        return page;
                }
            }
        }

        /// <summary>The page's visible elements, depth first, as the screen walks them.</summary>
        public static IEnumerable<Element> VisibleElements(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is Page || (child is VisualElement visual && !visual.IsVisible))
                    continue;
                yield return child;
                foreach (var inner in VisibleElements(child))
                    yield return inner;
            }
        }

        /// <summary>
        /// Runs the work on the main thread; its result or failure reaches the caller, and a TimeoutException if it
        /// has not finished within 2 minutes (a main thread stuck in a loop fails the test instead of the run).
        /// </summary>
        public static Task<T> OnMain<T>(Func<Task<T>> work)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Main.Post(async () =>
            {
                try
                {
                    done.SetResult(await work());
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task.WaitAsync(MostWork);
        }

        /// <summary>
        /// A command of the headless host (tap, type, back, swipe, pull, battery) run on the main thread as Program.Run runs it; fails the
        /// test with the screen when the host refuses it, then waits for the main thread to settle.
        /// </summary>
        public static async Task Do(string command)
        {
            var space = command.IndexOf(' ');
            var rest = space < 0 ? "" : command.Substring(space + 1);
            // What is to be tapped or typed into may not be shown yet while the page loads: as a user would, it is
            // looked for again each time the main thread settles, for at most 30 s.
            for (var waited = System.Diagnostics.Stopwatch.StartNew(); ; Settle())
            {
                var (note, screen) = await OnMain(() =>
                {
                    var result = command.StartsWith("tap ") ? Screen.Tap(rest)
                        : command.StartsWith("type ") ? Screen.Type(rest)
                        : command == "back" ? Screen.Back()
                        : command.StartsWith("swipe ") ? Screen.Swipe(rest)
                        : command == "pull" ? Screen.Pull()
                        : command.StartsWith("battery ") ? Program.Battery(rest)
                        : throw new ArgumentException("Not a command: " + command);
                    return Task.FromResult((result, Screen.Show()));
                });
                if (note == null)
                    break;
                var notShownYet = note.StartsWith("[tap] nothing shown matches") || note.StartsWith("[type] no input");
                Assert.True(notShownYet && waited.Elapsed < TimeSpan.FromSeconds(30), $"{command}: {note}\n{screen}");
            }
            Settle();
        }

        /// <summary>
        /// Waits (at most 30 s, looking again each time the main thread settles) until the page shown is a
        /// <typeparamref name="TPage"/> showing each text (as a line of the screen's text, e.g. a button's or label's);
        /// returns that page.
        /// </summary>
        public static async Task<TPage> AssertShown<TPage>(params string[] texts) where TPage : Page
        {
            for (var waited = System.Diagnostics.Stopwatch.StartNew(); ; Settle())
            {
                var (page, screen) = await OnMain(() => Task.FromResult((CurrentPage(), Screen.Show())));
                var missing = texts.Where(t => !screen.Contains(t)).ToList();
                if (page is TPage shown && missing.Count == 0)
                    return shown;
                if (waited.Elapsed > TimeSpan.FromSeconds(30))
                {
                    Assert.True(page is TPage, $"Expected {typeof(TPage).Name}, shown {page?.GetType().Name ?? "no page"}:\n{screen}");
                    Assert.Fail($"No {string.Join(", ", missing.Select(t => $"'{t}'"))} on {typeof(TPage).Name}:\n{screen}");
                }
            }
        }

        public static Task OnMain(Func<Task> work) => OnMain(async () =>
        {
            await work();
            return true;
        });
    }
}
