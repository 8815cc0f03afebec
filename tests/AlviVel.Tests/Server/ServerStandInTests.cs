using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AlviVel.Common.Legacy.Client.Auth;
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
    /// app's own AlviVelApiService (019), built from the app's classes as 027's Dependencies register them.
    /// </summary>
    public class ServerStandInTests
    {
        private const string Email = "walker@example.com";
        private const string Password = "Sausages-42";

        [Fact]
        public async Task AppApiServiceRegistersVerifiesSignsInSavesAndReadsADogAndIsRefusedAWrongPassword()
        {
            var folder = Path.Combine(Path.GetTempPath(), "alvivel-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var port = FreePort();
            var baseUrl = $"http://127.0.0.1:{port}";
            var serverDll = typeof(AlviVel.Server.Program).Assembly.Location;
            var server = Process.Start(new ProcessStartInfo("dotnet", $"\"{serverDll}\" --urls {baseUrl}")
            {
                WorkingDirectory = Path.GetDirectoryName(serverDll),
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            });
            var serverOutput = new System.Text.StringBuilder();
            server.OutputDataReceived += (s, e) => { lock (serverOutput) serverOutput.AppendLine(e.Data); };
            server.ErrorDataReceived += (s, e) => { lock (serverOutput) serverOutput.AppendLine(e.Data); };
            server.BeginOutputReadLine();
            server.BeginErrorReadLine();
            var sqlite = new FileSqliteProvider(Path.Combine(folder, "AlviVelPet.db3"));
            var log = new RecordingLogAdapter();
            try
            {
                using var http = new HttpClient { BaseAddress = new Uri(baseUrl), Timeout = TimeSpan.FromSeconds(5) };
                await WaitUntilServing(http, server, serverOutput);

                // As 027's AppServiceCollectionExtensions registers them; device ports are the fakes below.
                var logger = new Logger(log);
                var time = new PlatformTime();
                var state = new ApplicationState(new MemorySettings());
                var database = new AlviVelDatabase(logger, sqlite, state, time);
                await database.Init();
                var api = new AlviVelApiService(
                    logger,
                    new FormsMessenger(),
                    state,
                    new StandInConfig(baseUrl),
                    database,
                    new OnlineConnectivity(),
                    new FixedVersionTracking(),
                    new CurrentCultureAccessor(),
                    time,
                    // 027's ModelMappingProfile is out of this test project's reach; 017's (the app's older
                    // generation, same profile list) is the one below it.
                    CommonMapper.WithAdditionalProfiles(AlviVel.Mobile.Mapping.ModelMappingProfile.AppModelMappingProfiles),
                    new AndroidPlatform());

                var flow = RunFlow(api, http);
                var finished = await Task.WhenAny(flow, Task.Delay(TimeSpan.FromSeconds(120)));
                Assert.True(finished == flow, "The flow did not finish within 120 s. Log:\n" + log);
                await flow;
            }
            catch (Exception ex) when (ex is not Xunit.Sdk.XunitException)
            {
                string output;
                lock (serverOutput) output = serverOutput.ToString();
                throw new Exception($"{ex.Message}\nClient log:\n{log}\nServer output:\n{output}", ex);
            }
            finally
            {
                if (!server.HasExited)
                    server.Kill(true);
                server.WaitForExit(10000);
                server.Dispose();
                await sqlite.CloseAll();
                Directory.Delete(folder, true);
            }
        }

        private static async Task RunFlow(AlviVelApiService api, HttpClient http)
        {
            var authId = await api.CreateUserAccount(Email, Password);
            Assert.NotEqual(Guid.Empty, authId);

            var code = await MailedCode(http, authId);
            Assert.True(await api.VerifyUserAccount(authId, code));
            Assert.True(await api.IsUserVerified(authId));

            var credentials = await api.SignIn(Email, Password);
            Assert.NotNull(credentials);
            Assert.Equal(authId, credentials.AuthId);
            Assert.False(string.IsNullOrEmpty(credentials.AccessToken));
            Assert.False(string.IsNullOrEmpty(credentials.RefreshToken));

            // A new account has no user yet: the app's about-me step creates it.
            var user = await api.SaveOrUpdateUser(new User { Id = Guid.NewGuid(), FirstName = "Ada", LastName = "Walker", Email = Email, TermsAgreed = true, Culture = "en-GB" });
            Assert.NotNull(user);
            Assert.Equal(Email, user.Email);
            Assert.NotEqual(UtcTime.Undefined, user.LastModified);

            var breed = Assert.Single(await api.GetBreeds(), b => b.Name == "Beagle");
            var dog = new Dog { Id = Guid.NewGuid(), Name = "Biscuit", DogBreed = breed, IsFemale = true, BirthDate = new Date(2019, 5, 17), Weight = 12.5, WeightUnit = LegacyWeightUnit.Kilogram, IanaTimeZoneName = "Europe/London" };
            var saved = await api.SaveDog(user.Id, dog);
            Assert.NotNull(saved);
            Assert.Equal(dog.Id, saved.Id);
            Assert.NotEqual(UtcTime.Undefined, saved.LastModified);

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
            Assert.Equal("Biscuit", (await api.GetDogs(user.Id)).Single().Name);

            // A wrong password: no credentials, and the client's own CouldNotLogin error for the sign-in page.
            api.SignOut();
            Assert.Null(await api.SignIn(Email, "not-the-password"));
            Assert.Equal(AuthErrorCode.CouldNotLogin, Assert.Single(api.AuthErrors).Code);
        }

        private static async Task<string> MailedCode(HttpClient http, Guid authId)
        {
            var mails = JArray.Parse(await http.GetStringAsync("/stand-in/mail/" + Uri.EscapeDataString(Email)));
            var body = (string)mails.Last()["Body"];
            Assert.Contains(authId.ToString("D"), body);
            return Regex.Match(body, @"code=(\d{5})").Groups[1].Value;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static async Task WaitUntilServing(HttpClient http, Process server, System.Text.StringBuilder output)
        {
            // At most 150 tries of 200 ms: 30 s for the host to start.
            for (var attempt = 0; attempt < 150 && !server.HasExited; attempt++)
            {
                try
                {
                    if ((await http.GetAsync("/")).IsSuccessStatusCode)
                        return;
                }
                catch (HttpRequestException) { }
                catch (TaskCanceledException) { }
                await Task.Delay(200);
            }

            lock (output)
                throw new Exception("The server stand-in did not start serving:\n" + output);
        }

        /// <summary>
        /// The base URLs of the head's buildconfig.xml, pointed at the stand-in as its Program.cs lays them out.
        /// </summary>
        private class StandInConfig : IConfig
        {
            private readonly string _base;

            public StandInConfig(string baseUrl) => _base = baseUrl;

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
            public bool TestMode => true;
        }

        private class FileSqliteProvider : ISQLiteProvider
        {
            private readonly string _path;
            private readonly List<SQLiteAsyncConnection> _opened = new List<SQLiteAsyncConnection>();

            public FileSqliteProvider(string path) => _path = path;

            public SQLiteAsyncConnection Database()
            {
                var connection = new SQLiteAsyncConnection(_path, true);
                _opened.Add(connection);
                return connection;
            }

            public SQLiteConnection LegacyDatabase() => throw new NotSupportedException();
            public void ShareLegacyDatabaseFile() { }
            public void ShareCurrentDatabaseFile() { }

            public async Task CloseAll()
            {
                foreach (var connection in _opened)
                    await connection.CloseAsync();
                _opened.Clear();
            }
        }

        private class MemorySettings : ISettings
        {
            private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

            public T GetValueOrDefault<T>(string key, T defaultValue = default) => _values.TryGetValue(key, out var value) ? (T)value : defaultValue;

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                _values[key] = value;
                return true;
            }

            public void Remove(string key) => _values.Remove(key);
            public void Clear() => _values.Clear();
            public bool Contains(string key) => _values.ContainsKey(key);
        }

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

        private class AndroidPlatform : IDevicePlatformService
        {
            public PushNotificationPlatform CurrentPlatform() => PushNotificationPlatform.Android;
            public string GetCurrentPlatform() => "Android";
        }

        private class RecordingLogAdapter : ILogAdapter
        {
            private readonly List<string> _lines = new List<string>();

            public bool ShouldLog(LogLevel level) => level >= LogLevel.Debug;

            public void Send(LogEntry logEntry)
            {
                lock (_lines)
                    _lines.Add($"{logEntry.Level}: {logEntry.Data}");
            }

            public override string ToString()
            {
                lock (_lines)
                    return string.Join("\n", _lines);
            }
        }
    }
}
