/*
 * Runs the app's AlviVelApiService against a separately started server process over loopback HTTP
 * and checks registration, verification, sign-in and saving and reading a dog end to end. xUnit
 * creates one StandInServer for the class and shares it across its tests. The fixture picks a free
 * port, starts the server DLL with dotnet and polls until it answers. Each test then goes through
 * WithAppApiService, which builds a fresh SQLite database and the service from fixed-answer device
 * types, runs the test's calls under a time limit and removes the database afterward. Verification
 * codes come from mails the server exposes over HTTP, and the client log and server output are
 * attached to any failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.Auth;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Logging;
using AlviVel.Common.Mapping;
using AlviVel.Common.Support.PushNotification;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.API;
using AlviVel.Mobile.Connections.Version;
using AlviVel.Mobile.DataAccess.Config;
using AlviVel.Mobile.DataAccess.Database;
using AlviVel.Mobile.Interfaces.Connections.Connectivity;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Settings;
using AlviVel.Mobile.State;
using AlviVel.Mobile.Utilities.Utilities;
using Newtonsoft.Json.Linq;
using SQLite;
using Xunit;
using LegacyWeightUnit = AlviVel.Common.Legacy.Enums.WeightUnit;

namespace AlviVel.Tests.Server
{
    /// <summary>
    /// The server stand-in (stubs/AlviVel.Server, run as a child process on a free loopback port) answering the
    /// app's own AlviVelApiService (AlviVel.Mobile.Connections), built from the app's classes as AlviVel.Mobile.UI's Dependencies register them.
    /// </summary>
    public class ServerStandInTests : IClassFixture<ServerStandInTests.StandInServer>
    {
        /// <summary>
        /// One password for every account the tests create; each test registers its own email,
        /// since all tests talk to the same server process and its accounts persist between tests.
        /// </summary>
        private const string Password = "Sausages-42";

        private readonly StandInServer _server;

        public ServerStandInTests(StandInServer server) => _server = server;

        [Fact]
        public async Task RegisterVerifySignInAndAWrongPasswordIsRefused()
        {
            await WithAppApiService(async api =>
            {
                const string email = "walker@example.com";
                // A non-empty auth id shows the server accepted the registration; the same id is
                // checked against the mailed body and the sign-in credentials.
                var authId = await api.CreateUserAccount(email, Password);
                Assert.NotEqual(Guid.Empty, authId);

                // The code comes from the newest mail the server recorded for this address, so
                // verification depends on MailedCode finding it.
                Assert.True(await api.VerifyUserAccount(authId, await MailedCode(email, authId)));
                Assert.True(await api.IsUserVerified(authId));

                var credentials = await api.SignIn(email, Password);
                Assert.NotNull(credentials);
                Assert.Equal(authId, credentials.AuthId);
                Assert.False(string.IsNullOrEmpty(credentials.AccessToken));
                Assert.False(string.IsNullOrEmpty(credentials.RefreshToken));

                // A wrong password: no credentials, and the client's own CouldNotLogin error for the sign-in page.
                api.SignOut();
                Assert.Null(await api.SignIn(email, "not-the-password"));
                // The refused sign-in must return null and leave exactly one entry in AuthErrors;
                // any second recorded error would fail Assert.Single.
                Assert.Equal(AuthErrorCode.CouldNotLogin, Assert.Single(api.AuthErrors).Code);
            });
        }

        [Fact]
        public async Task SignedInOwnerSavesADogAndReadsItBack()
        {
            await WithAppApiService(async api =>
            {
                const string email = "owner@example.com";
                var authId = await api.CreateUserAccount(email, Password);
                Assert.True(await api.VerifyUserAccount(authId, await MailedCode(email, authId)));
                Assert.NotNull(await api.SignIn(email, Password));

                // A new account has no user yet: the app's about-me step creates it.
                var user = await api.SaveOrUpdateUser(new User { Id = Guid.NewGuid(), FirstName = "Ada", LastName = "Walker", Email = email, TermsAgreed = true, Culture = "en-GB" });
                // The returned user is the server's copy: a LastModified other than Undefined
                // shows the server stamped it rather than echoing the sent value.
                Assert.NotNull(user);
                Assert.Equal(email, user.Email);
                Assert.NotEqual(UtcTime.Undefined, user.LastModified);

                // GetBreeds must hold exactly one breed named Beagle; its Id is later compared
                // with the read-back dog's DogBreedId.
                var breed = Assert.Single(await api.GetBreeds(), b => b.Name == "Beagle");
                var dog = new Dog { Id = Guid.NewGuid(), Name = "Biscuit", DogBreed = breed, IsFemale = true, BirthDate = new Date(2019, 5, 17), Weight = 12.5, WeightUnit = LegacyWeightUnit.Kilogram, IanaTimeZoneName = "Europe/London" };
                // The dog is saved under the user Id from the server's response.
                var saved = await api.SaveDog(user.Id, dog);
                Assert.NotNull(saved);
                Assert.Equal(dog.Id, saved.Id);
                Assert.NotEqual(UtcTime.Undefined, saved.LastModified);

                // Each field set on the dog is compared after the round trip, and LastModified
                // must equal the save response's, so a read must return the stored stamp.
                var read = await api.GetDog(user.Id, saved.Id);
                Assert.NotNull(read);
                Assert.Equal("Biscuit", read.Name);
                Assert.True(read.IsFemale);
                Assert.Equal(new Date(2019, 5, 17), read.BirthDate);
                Assert.Equal(12.5, read.Weight);
                Assert.Equal(LegacyWeightUnit.Kilogram, read.WeightUnit);
                Assert.Equal("Europe/London", read.IanaTimeZoneName);
                Assert.Equal(breed.Id, read.DogBreedId);
                Assert.Equal(saved.LastModified, read.LastModified);
                // GetDogs must return exactly one dog, as this account has saved only the one.
                Assert.Equal("Biscuit", (await api.GetDogs(user.Id)).Single().Name);
            });
        }

        /// <summary>
        /// Builds AlviVelApiService as AlviVel.Mobile.UI's AppServiceCollectionExtensions registers it (device ports are the fakes
        /// below), runs the calls (at most 120 s) and puts the client log and server output on any failure.
        /// </summary>
        private async Task WithAppApiService(Func<AlviVelApiService, Task> calls)
        {
            // A new folder per call (Guid in N format, no hyphens) gives each test its own
            // database file, and the finally block removes the folder recursively.
            var folder = Path.Combine(Path.GetTempPath(), "alvivel-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var sqlite = new AlviVel.Tests.Mobile.DatabaseTests.FileSqliteProvider(Path.Combine(folder, "AlviVelPet.db3"));
            var log = new RecordingLogAdapter();
            try
            {
                var logger = new Logger(log);
                var time = new PlatformTime();
                var state = new ApplicationState(new AlviVel.Tests.Mobile.DatabaseTests.MemorySettings());
                var database = new AlviVelDatabase(logger, sqlite, state, time);
                // The database is initialised before the service is built on it.
                await database.Init();
                var api = new AlviVelApiService(
                    logger,
                    new FormsMessenger(),
                    state,
                    new StandInConfig(_server.BaseUrl),
                    database,
                    new OnlineConnectivity(),
                    new FixedVersionTracking(),
                    new CurrentCultureAccessor(),
                    time,
                    // The app's mapper as AlviVel.Mobile.UI registers it, built at its first use (the identity calls use none).
                    new MapperOnFirstUse(() => CommonMapper.WithAdditionalProfiles(AlviVel.Mobile.UI.Services.Mapping.ModelMappingProfile.AppModelMappingProfiles)),
                    new AndroidPlatform());

                // The calls start at once and race a 120 s delay; if the delay wins, the assertion
                // fails with the client log, and the flow task itself is not cancelled.
                var flow = calls(api);
                var finished = await Task.WhenAny(flow, Task.Delay(TimeSpan.FromSeconds(120)));
                Assert.True(finished == flow, "The calls did not finish within 120 s. Client log:\n" + log);
                // WhenAny only returns the finished task, so awaiting the flow again is what
                // rethrows its exception.
                await flow;
            }
            catch (Exception ex) when (ex is not Xunit.Sdk.XunitException)
            {
                // Assertion failures pass through unchanged; any other exception is wrapped with
                // the client log and server output, keeping it as the inner exception.
                throw new Exception($"{ex.Message}\nClient log:\n{log}\nServer output:\n{_server.Output}", ex);
            }
            finally
            {
                // Connections are closed before the folder is deleted, so the recursive delete is
                // not removing a database file still held open.
                await sqlite.CloseAll();
                Directory.Delete(folder, true);
            }
        }

        private async Task<string> MailedCode(string email, Guid authId)
        {
            // Fetches the server's recorded mails for the address as a JSON array, escaping the
            // email for the URL path; Last throws if the array is empty.
            var mails = JArray.Parse(await _server.Http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(email)));
            var body = (string)mails.Last()["Body"];
            // The body must contain the auth id in D format (hyphenated) before the code is taken
            // from it.
            Assert.Contains(authId.ToString("D"), body);
            // Takes the first five digits that follow "code=".
            return Regex.Match(body, @"code=(\d{5})").Groups[1].Value;
        }

        /// <summary>
        /// The built server (dotnet AlviVel.Server.dll) on a free loopback port, killed when the tests are done.
        /// </summary>
        public sealed class StandInServer : IDisposable
        {
            /// <summary>
            /// The server child process; null when built with the internal constructor, which
            /// Output and Dispose both check.
            /// </summary>
            private readonly Process _process;
            /// <summary>
            /// Collects stdout and stderr lines together; locked because the data events arrive on
            /// other threads.
            /// </summary>
            private readonly StringBuilder _output = new StringBuilder();

            public StandInServer()
            {
                // Port 0 lets the OS choose a free port; the listener is stopped straight after
                // reading it, and the server binds the same port next.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                BaseUrl = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
                listener.Stop();

                // The DLL path comes from a server type's assembly location, and the server runs
                // from that folder; the path is quoted in case it contains spaces.
                var dll = typeof(AlviVel.Server.Program).Assembly.Location;
                _process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls {BaseUrl}")
                {
                    WorkingDirectory = Path.GetDirectoryName(dll),
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false
                });
                _process.OutputDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
                _process.ErrorDataReceived += (s, e) => { lock (_output) _output.AppendLine(e.Data); };
                // Handlers are attached before reading starts, so no early lines are missed.
                _process.BeginOutputReadLine();
                _process.BeginErrorReadLine();
                // A 5 s request timeout keeps each readiness probe short.
                Http = new HttpClient { BaseAddress = new Uri(BaseUrl), Timeout = TimeSpan.FromSeconds(5) };

                // At most 150 tries 200 ms apart: 30 s for the host to start.
                for (var attempt = 0; attempt < 150 && !_process.HasExited; attempt++)
                {
                    try
                    {
                        // A success status on the root path counts as ready; a refused connection
                        // (HttpRequestException) or a timeout (TaskCanceledException) means try
                        // again. The constructor cannot await, so it blocks on the result, and the
                        // loop stops early if the process exits.
                        if (Http.GetAsync("/").GetAwaiter().GetResult().IsSuccessStatusCode)
                            return;
                    }
                    catch (HttpRequestException) { }
                    catch (TaskCanceledException) { }
                    Thread.Sleep(200);
                }

                // Reached when the process exited or all 150 tries failed; Dispose kills the
                // process before the exception reports its output.
                Dispose();
                throw new InvalidOperationException("The server stand-in did not start serving:\n" + Output);
            }

            /// <summary>One already serving at that URL (started by another test process), not stopped by this one.</summary>
            internal StandInServer(string runningAt)
            {
                // No process is started here, so Output returns a fixed note and Dispose only
                // disposes Http.
                BaseUrl = runningAt;
                Http = new HttpClient { BaseAddress = new Uri(BaseUrl), Timeout = TimeSpan.FromSeconds(5) };
            }

            public string BaseUrl { get; }

            public HttpClient Http { get; }

            public string Output
            {
                // Takes the same lock as the output handlers so a read never overlaps an append.
                get { lock (_output) return _process == null ? "(the server of the test run that started this process)" : _output.ToString(); }
            }

            public void Dispose()
            {
                Http.Dispose();
                if (_process == null)
                    return;
                // Kill(true) kills the whole process tree; WaitForExit then waits at most 10 s.
                if (!_process.HasExited)
                    _process.Kill(true);
                _process.WaitForExit(10000);
                _process.Dispose();
            }
        }

        private class MapperOnFirstUse : IMap
        {
            /// <summary>
            /// Lazy defers building the mapper until MapTo is first called and then builds it only
            /// once.
            /// </summary>
            private readonly Lazy<IMap> _mapper;

            public MapperOnFirstUse(Func<IMap> create) => _mapper = new Lazy<IMap>(create);

            public TDest MapTo<TDest>(object srcObj) => _mapper.Value.MapTo<TDest>(srcObj);
        }

        /// <summary>
        /// The base URLs of the head's buildconfig.xml, pointed at the stand-in as its Program.cs lays them out.
        /// </summary>
        private class StandInConfig : IConfig
        {
            private readonly string _base;

            public StandInConfig(string baseUrl) => _base = baseUrl;

            /// <summary>
            /// Every URL is the server's base plus a path; only AuthBaseUrl keeps a trailing slash.
            /// </summary>
            public string AuthBaseUrl => _base + "/identity/";
            public string ApiBaseUrl => _base + "/legacy";
            public string HandlerBaseUrl => _base + "/handler";
            public string ActivityApiBaseUrl => _base + "/activity";
            public string AwardBaseUrl => _base + "/award";
            public string InsuranceApiBaseUrl => _base + "/insurance";
            public string LocationApiBaseUrl => _base + "/location";
            public string PackApiBaseUrl => _base + "/pack";
            public string ServiceMessageStorageAccountBaseUrl => _base + "/storage";
            public string IoTHubHostName => new Uri(_base).Authority;
            public string ValvoLioecret => "alvivel-stand-in-client-secret-0001";
            public string HockeyAppId => null;
            public string MrGesturesKey => null;
            public string RaygunApiKey => null;
            public string PublicLinkHashSalt => null;
            public string PublicLinkHashKey => null;
            public string PlatformAssetBasePath => null;
            public string AlviVelLifeBaseUrl => null;
            public string AlviVelWebsiteBaseUrl => null;
            public string AlviVelPrizesBaseUrl => null;
            public string ValvoLiohopBaseUrl => null;
            /// <summary>
            /// TestMode is reported as on.
            /// </summary>
            public bool TestMode => true;
        }

        /// <summary>
        /// Reports a permanent WiFi connection with every host reachable; the events accept
        /// subscribers but never raise, so no connectivity change is ever seen.
        /// </summary>
        private class OnlineConnectivity : IConnectivity
        {
            public bool IsConnected => true;
            public Task<bool> IsReachable(string host, int msTimeout = 5000) => Task.FromResult(true);
            public Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000) => Task.FromResult(true);
            public IEnumerable<ConnectionType> ConnectionTypes => new[] { ConnectionType.WiFi };
            public IEnumerable<ulong> Bandwidths => new ulong[0];
            public event ConnectivityChangedEventHandler ConnectivityChanged { add { } remove { } }
            public event ConnectivityTypeChangedEventHandler ConnectivityTypeChanged { add { } remove { } }
            public void Dispose() { }
        }

        /// <summary>
        /// Reports one version, 1.0.0 build 1, everywhere, and never a first launch.
        /// </summary>
        private class FixedVersionTracking : IVersionTracking
        {
            public void Track() { }
            public bool IsFirstLaunchEver() => false;
            public bool IsFirstLaunchForCurrentVersion() => false;
            public bool IsFirstLaunchForCurrentBuild() => false;
            public bool IsFirstLaunchForVersion(string version) => false;
            public bool IsFirstLaunchForBuild(string build) => false;
            public string GetCurrentVersion() => "1.0.0";
            public string GetCurrentBuild() => "1";
            public string GetPreviousVersion() => "1.0.0";
            public string GetPreviousBuild() => "1";
            public string GetFirstInstalledVersion() => "1.0.0";
            public string GetFirstInstalledBuild() => "1";
            public List<string> GetVersionHistory() => new List<string> { "1.0.0" };
            public List<string> GetBuildHistory() => new List<string> { "1" };
        }

        /// <summary>
        /// Makes the service see the device as Android for both platform queries.
        /// </summary>
        private class AndroidPlatform : IDevicePlatformService
        {
            public PushNotificationPlatform CurrentPlatform() => PushNotificationPlatform.Android;
            public string GetCurrentPlatform() => "Android";
        }

        private class RecordingLogAdapter : ILogAdapter
        {
            private readonly List<string> _lines = new List<string>();

            /// <summary>
            /// Records entries at Debug level and above.
            /// </summary>
            public bool ShouldLog(LogLevel level) => level >= LogLevel.Debug;

            public void Send(LogEntry logEntry)
            {
                // Locked because log entries can arrive from several threads; a null Data gives an
                // empty message.
                lock (_lines)
                    _lines.Add($"{logEntry.Level}: {logEntry.Data?.MessageOrEmpty}");
            }

            public override string ToString()
            {
                // Joins the recorded lines, one per line, for the failure messages that include
                // the client log.
                lock (_lines)
                    return string.Join("\n", _lines);
            }
        }
    }
}
