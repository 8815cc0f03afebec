// Stand-in for Xamarin.Forms.Platform.Android (Forms.Init): the platform services Xamarin.Forms needs, without a device.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlviVel.Mobile.Headless
{
    public static class HeadlessPlatform
    {
        /// <summary>
        /// What Forms.Init does on a device: platform services, device info, idiom, ticker and the
        /// system resources every Application reads when it is made.
        /// </summary>
        public static void Init(MainThreadDispatcher main, Action quit)
        {
            Device.PlatformServices = new HeadlessPlatformServices(main, quit);
            Device.Info = new HeadlessDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            Ticker.SetDefault(new HeadlessTicker(main));
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();
            DependencyService.Register<IDeserializer, HeadlessPropertyStore>();
        }
    }

    internal sealed class HeadlessPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly MainThreadDispatcher _main;
        private readonly Action _quit;

        public HeadlessPlatformServices(MainThreadDispatcher main, Action quit)
        {
            _main = main;
            _quit = quit;
        }

        public bool IsInvokeRequired => !_main.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// The theme is always Light here, whereas on Android the requested theme follows the
        /// device's dark mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _main.Post(action);

        public Ticker CreateTicker() => new HeadlessTicker(_main);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, cancellationToken).ConfigureAwait(false);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync().ConfigureAwait(false) : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
            => new HeadlessIsolatedStorage(Path.Combine(HeadlessOptions.DataFolder, "isolated"));

        /// <summary>
        /// A link is only written to standard output here; on Android this starts an activity that
        /// opens the URI.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.Out.WriteLine($"[open] {uri}");

        public void StartTimer(TimeSpan interval, Func<bool> callback) => _main.StartTimer(interval, callback);

        public void QuitApplication() => _quit();

        /// <summary>
        /// A plain estimate of what a native control would measure: text at about half its font size
        /// per character, wrapped to the width given.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text;
            double fontSize = 14, padW = 0, minW = 0, minH = 0;
            switch (view)
            {
                case Label l: text = l.FormattedText?.ToString() ?? l.Text; fontSize = l.FontSize; break;
                case Button b: text = b.Text; fontSize = b.FontSize; padW = 32; minW = 88; minH = 48; break;
                case Entry e: text = string.IsNullOrEmpty(e.Text) ? e.Placeholder : e.Text; fontSize = e.FontSize; minW = 100; minH = 44; break;
                case Editor e: text = e.Text; fontSize = e.FontSize; minW = 100; minH = 44; break;
                case SearchBar s: text = s.Text; minW = 100; minH = 44; break;
                default: text = null; minW = 40; minH = 40; break;
            }

            // Sizes come from counting characters, not from measuring a native control as Android
            // renderers do. For example, a 20-character label at font size 16 asks for 20 × 8.8 =
            // 176 wide and 20.8 high; with a width constraint of 100 it wraps to 2 lines and asks
            // for 100 wide and 41.6 high.
            var charWidth = (fontSize > 0 ? fontSize : 14) * 0.55;
            var lineHeight = (fontSize > 0 ? fontSize : 14) * 1.3;
            var width = (text?.Length ?? 0) * charWidth + padW;
            var lines = 1.0;
            if (!double.IsInfinity(widthConstraint) && widthConstraint > 0 && width > widthConstraint)
            {
                lines = Math.Ceiling(width / widthConstraint);
                width = widthConstraint;
            }

            var size = new Size(Math.Max(width, minW), Math.Max(text == null ? 0 : lines * lineHeight, minH));
            return new SizeRequest(size, new Size(Math.Min(size.Width, minW), Math.Min(size.Height, minH)));
        }
    }

    internal sealed class HeadlessDeviceInfo : DeviceInfo
    {
        public HeadlessDeviceInfo()
        {
            // The screen is a fixed 1080×1920 portrait phone at scale 3 (360×640 units), and the
            // orientation never changes, whereas Android reports the device's own values.
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>
    /// A real timer-driven ticker (about 60 frames a second, on the main thread), so animations run and complete.
    /// </summary>
    internal sealed class HeadlessTicker : Ticker
    {
        private readonly MainThreadDispatcher _main;
        private Timer _timer;
        private int _framePending;

        public HeadlessTicker(MainThreadDispatcher main)
        {
            _main = main;
        }

        protected override void EnableTimer()
        {
            // Frames come from a 16 ms thread-pool timer rather than the display. The flag lets at
            // most one frame wait on the main thread, so a busy main thread drops ticks instead of
            // queueing them.
            _timer = _timer ?? new Timer(_ =>
            {
                if (Interlocked.Exchange(ref _framePending, 1) == 0)
                    _main.Post(() =>
                    {
                        _framePending = 0;
                        SendSignals();
                    });
            }, null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>
    /// The Android head's system styles, which Device.Styles keys name.
    /// </summary>
    internal sealed class HeadlessSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(16);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return resources;
        }

        private static Style LabelStyle(double fontSize)
            => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
    }

    /// <summary>
    /// The application's own store, kept in a folder under the data folder.
    /// </summary>
    internal sealed class HeadlessIsolatedStorage : IIsolatedStorageFile
    {
        private readonly string _root;

        public HeadlessIsolatedStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        private string Full(string path) => Path.Combine(_root, path);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
            => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>
    /// Application.Properties kept in a file under the data folder, as the Android platform keeps them in its own store.
    /// </summary>
    internal sealed class HeadlessPropertyStore : IDeserializer
    {
        private static string File => Path.Combine(HeadlessOptions.DataFolder, "PropertyStore.forms");

        public Task<System.Collections.Generic.IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!System.IO.File.Exists(File))
                return Task.FromResult<System.Collections.Generic.IDictionary<string, object>>(null);
            using (var stream = System.IO.File.OpenRead(File))
                return Task.FromResult((System.Collections.Generic.IDictionary<string, object>)new System.Runtime.Serialization.DataContractSerializer(typeof(System.Collections.Generic.Dictionary<string, object>)).ReadObject(stream));
        }

        public Task SerializePropertiesAsync(System.Collections.Generic.IDictionary<string, object> properties)
        {
            using (var stream = System.IO.File.Create(File))
                new System.Runtime.Serialization.DataContractSerializer(typeof(System.Collections.Generic.Dictionary<string, object>)).WriteObject(stream, new System.Collections.Generic.Dictionary<string, object>(properties));
            return Task.CompletedTask;
        }
    }
}
