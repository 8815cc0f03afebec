using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AlviVel.Activity.AppService.DataTransfer.Dtos;
using AlviVel.Common.DataGeneration.Factories;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Logging;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Shared.Monad;
using AlviVel.Common.Support;
using AlviVel.Common.Time;
using AlviVel.Maybe;
using AlviVel.Mobile.Caching;
using AlviVel.Mobile.Connections.API.Fetch;
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.DataAccess.Database.Dog;
using AlviVel.Mobile.Interfaces.Facades;
using AlviVel.Mobile.Interfaces.Threading;
using AlviVel.Mobile.Messaging;
using AlviVel.Mobile.Monitor.Dependencies;
using AlviVel.Mobile.Monitor.Fetching;
using AlviVel.Mobile.Monitor.Pairing;
using AlviVel.Mobile.Monitor.PostProcessing;
using AlviVel.Mobile.Monitor.Status;
using AlviVel.Sdk;
using Microsoft.Extensions.DependencyInjection;
using Plugin.BLE;
using Xunit;
using MonitorModel = AlviVel.Mobile.Models.Monitor;

namespace AlviVel.Tests.Mobile
{
    public class MonitorTests
    {
        /// <summary>
        /// Pairing at this moment gives the monitor this epoch, and stamp 0 of the uploaded data
        /// falls on it.
        /// </summary>
        private static readonly UtcTime LinkedAt = new UtcTime(2024, 3, 5, 6, 0, 0);

        [Fact(Timeout = 60000)]
        public async Task FetchUploadsTheMonitorsChunksInOrderAndEachLaterFetchGoesOnFromTheLastAcknowledgedStamp()
        {
            var clock = TimeConvert.ToDateTime(LinkedAt);
            var previousClock = CrossBluetoothLE.SimulatedUtcNow;
            // The lambda captures the variable, not its value, so each later assignment to clock
            // moves the simulated monitor's time.
            CrossBluetoothLE.SimulatedUtcNow = () => clock;
            try
            {
                var dog = DogFactory.DogWithNoMonitor;
                var logged = new List<string>();
                var uploads = new List<FetchDto>();
                var pairedMonitors = new List<MonitorModel>();
                var provider = MonitorServices(() => clock, dog, logged, uploads, pairedMonitors);
                // Status updates are discarded.
                var status = new StatusUpdater(_ => { });

                // Forced, so a link left on the process-wide simulated monitor is erased first.
                var pairError = await provider.GetRequiredService<IPairService>().ForcePair(status, dog, new IeeeAddress("C4:7F:51:0A:11:01"));
                // If pairing fails, the assertion message carries the error followed by everything
                // logged.
                Assert.False(pairError.HasValue, pairError + string.Join("\n", logged));
                var paired = Assert.Single(pairedMonitors);
                Assert.Equal(MonitorModelVersion.V6, paired.ModelVersion);
                Assert.Equal(LinkedAt, paired.Epoch);

                // A day later: 144 ten-minute stamps of activity, 18 to a chunk, then the next stamp alone;
                // 24 hourly step counts.
                clock = clock.AddDays(1);
                var fetch = await FetchOnce(provider, status, uploads, logged);
                // One day is 24 * 60 minutes, so the fetch is stamped exactly one day after the
                // link.
                Assert.Equal(LinkedAt.AddMinutes(24 * 60), fetch.Timestamp);
                Assert.Equal(LinkedAt, fetch.MonitorEpoch);
                Assert.Equal(dog.Id, fetch.DogId);
                // Stamps are ten minutes apart, so a day is 144 stamps; 8 chunks of 18 hold all of
                // them (8 * 18 = 144), and a ninth chunk starts at 144 holding only its two header
                // bytes.
                Assert.Equal(new[] { 0, 18, 36, 54, 72, 90, 108, 126, 144 }, fetch.ActivityData.Select(StartStamp));
                Assert.Equal(2, fetch.ActivityData.Last().Length);
                // Skipping each chunk's two header bytes and joining the rest gives the expected
                // activity for stamps 0 to 143 in order.
                Assert.Equal(Enumerable.Range(0, 144).Select(SimulatedActivity), fetch.ActivityData.SelectMany(chunk => chunk.Skip(2)));
                // An hour is 6 stamps: the chunk at 0 holds 18 hours (18 * 6 = 108), the chunk at
                // 108 holds the remaining 6, and the chunk at 144 is header only.
                Assert.Equal(new[] { 0, 108, 144 }, fetch.StepsData.Select(StartStamp));
                var hourly = fetch.StepsData.SelectMany(chunk => chunk.Skip(2)).Select(MiniFloat).ToList();
                Assert.Equal(24, hourly.Count);
                // The link is at 06:00 UTC, so hours 06 to 21 are the 16 active ones and the 8
                // hours from 22:00 are at rest, matching SimulatedActivity.
                Assert.All(hourly.Take(16), steps => Assert.True(steps > 0));
                Assert.All(hourly.Skip(16), steps => Assert.Equal(0, steps));
                var totals = Assert.Single(fetch.TotalStepsAndCurrentHour);
                // The first four bytes hold the sum of the 24 decoded hourly counts; the next two
                // read 0.
                Assert.Equal(hourly.Sum(), BitConverter.ToInt32(totals, 0));
                Assert.Equal(0, BitConverter.ToUInt16(totals, 4));

                // 95 minutes on: nine new activity stamps, and one more hour of steps; the half-done hour
                // waits for the next fetch.
                clock = clock.AddMinutes(95);
                fetch = await FetchOnce(provider, status, uploads, logged);
                // Activity picks up at stamp 144, where the last fetch ended, and ends at 153 =
                // 144 + 9.
                Assert.Equal(new[] { 144, 153 }, fetch.ActivityData.Select(StartStamp));
                Assert.Equal(Enumerable.Range(144, 9).Select(SimulatedActivity), fetch.ActivityData.SelectMany(chunk => chunk.Skip(2)));
                // Steps chunks start at 144, holding that one new hour, and at 150 = 144 + 6,
                // which is header only.
                Assert.Equal(new[] { 144, 150 }, fetch.StepsData.Select(StartStamp));
                var nextHour = MiniFloat(Assert.Single(fetch.StepsData[0].Skip(2)));
                // The total grows by exactly the new hour's count.
                Assert.Equal(hourly.Sum() + nextHour, BitConverter.ToInt32(Assert.Single(fetch.TotalStepsAndCurrentHour), 0));

                // Nothing new: only the stamps where the data ends.
                fetch = await FetchOnce(provider, status, uploads, logged);
                // With no time passed, each list is one header-only chunk at the stamp where the
                // data ends: 153 and 150 as low byte then high byte.
                Assert.Equal(new[] { new byte[] { 153, 0 } }, fetch.ActivityData);
                Assert.Equal(new[] { new byte[] { 150, 0 } }, fetch.StepsData);
            }
            finally
            {
                // Puts back whatever clock was set before, since the simulated clock is shared by
                // the whole process.
                CrossBluetoothLE.SimulatedUtcNow = previousClock;
            }
        }

        [Fact(Timeout = 60000)]
        public async Task APairingAndAFetchStartedAfterTheirServiceWasCancelledRunNormally()
        {
            var clock = TimeConvert.ToDateTime(LinkedAt);
            var previousClock = CrossBluetoothLE.SimulatedUtcNow;
            CrossBluetoothLE.SimulatedUtcNow = () => clock;
            try
            {
                var dog = DogFactory.DogWithNoMonitor;
                var logged = new List<string>();
                var uploads = new List<FetchDto>();
                var pairedMonitors = new List<MonitorModel>();
                var provider = MonitorServices(() => clock, dog, logged, uploads, pairedMonitors);
                var status = new StatusUpdater(_ => { });

                // The owner cancelled an earlier pairing on this page; pairing again must still pair.
                var pairService = provider.GetRequiredService<IPairService>();
                // Cancel is called before any pairing has started; ForcePair must still succeed
                // afterwards.
                pairService.Cancel();
                var pairError = await pairService.ForcePair(status, dog, new IeeeAddress("C4:7F:51:0A:11:01"));
                Assert.False(pairError.HasValue, pairError + string.Join("\n", logged));
                Assert.Single(pairedMonitors);

                // Likewise a fetch after a cancelled one.
                clock = clock.AddDays(1);
                var fetchService = provider.GetRequiredService<IFetchService>();
                // Same check for the fetch service: cancel first, then one full fetch that must
                // upload data for the dog.
                fetchService.Cancel();
                var result = await fetchService.Fetch(status, Maybe<Id<Dog>>.Nothing);
                Assert.True(result.Succeeded, (result.Failed ? result.ErrorOrThrow().ToString() : "") + string.Join("\n", logged));
                Assert.Equal(dog.Id, Assert.Single(uploads).DogId);
            }
            finally
            {
                CrossBluetoothLE.SimulatedUtcNow = previousClock;
            }
        }

        [Fact(Timeout = 60000)]
        public async Task AFetchWhoseReadTimesOutStillDisconnectsTheMonitor()
        {
            var clock = TimeConvert.ToDateTime(LinkedAt);
            var previousClock = CrossBluetoothLE.SimulatedUtcNow;
            CrossBluetoothLE.SimulatedUtcNow = () => clock;
            try
            {
                var dog = DogFactory.DogWithNoMonitor;
                var logged = new List<string>();
                var pairedMonitors = new List<MonitorModel>();
                // Once the monitor is paired, it stops answering reads.
                var readsHang = false;
                var provider = MonitorServices(() => clock, dog, logged, new List<FetchDto>(), pairedMonitors,
                    args => readsHang && ((Delegate) args[0]).Method.ReturnType == typeof(Task<byte[]>)
                        ? new TaskCompletionSource<byte[]>().Task
                        : ((Delegate) args[0]).DynamicInvoke() ?? Task.CompletedTask);
                var status = new StatusUpdater(_ => { });
                var pairError = await provider.GetRequiredService<IPairService>().ForcePair(status, dog, new IeeeAddress("C4:7F:51:0A:11:01"));
                Assert.False(pairError.HasValue, pairError + string.Join("\n", logged));

                readsHang = true;
                clock = clock.AddDays(1);
                var result = await provider.GetRequiredService<IFetchService>().Fetch(status, Maybe<Id<Dog>>.Nothing);
                // The fetch has to give up on the hanging read and fail within the test's
                // 60-second timeout.
                Assert.True(result.Failed);
                var adapter = CrossBluetoothLE.Current.Adapter;
                // Reads the simulated adapter's private _device field by reflection and checks
                // that its Connected property is false after the failed fetch.
                var device = adapter.GetType().GetField("_device", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(adapter);
                Assert.False((bool) device.GetType().GetProperty("Connected").GetValue(device));
            }
            finally
            {
                CrossBluetoothLE.SimulatedUtcNow = previousClock;
            }
        }

        /// <summary>
        /// The monitor services on the simulated monitor, with stand-ins for the rest: each monitor paired is
        /// added to <paramref name="pairedMonitors"/>, the server's pre-load answers from the last of them at
        /// <paramref name="clock"/>, and each upload is kept in <paramref name="uploads"/>; <paramref name="onMainThread"/>,
        /// if given, runs what goes to the main thread.
        /// </summary>
        private static ServiceProvider MonitorServices(Func<DateTime> clock, Dog dog, List<string> logged, List<FetchDto> uploads, List<MonitorModel> pairedMonitors, Func<object[], object> onMainThread = null)
        {
            // A canned clock fixed at LinkedAt for ITimeNow, separate from the moving clock the
            // simulated monitor reads.
            var timeNow = new CannedTimeNow(LinkedAt);
            timeNow.UseMockedTime();
            // Backs ICurrentApplication.Properties; each container gets its own dictionary.
            var properties = new Dictionary<string, object>();

            var services = new ServiceCollection().AddMonitorBluetooth().AddBluetoothPlugin()
                .AddSingleton<ITimeNow>(timeNow)
                .AddSingleton(SerialisationFactory.WithSdkDependencies)
                .AddSingleton(Stand.In<ILogger>(("Log", args => { logged.Add(string.Join(" ", args)); return null; })))
                .AddSingleton(Stand.In<ICurrentApplication>(("get_Properties", _ => properties)))
                .AddSingleton(Stand.In<IMainThreadInvoker>(("InvokeOnMainThreadAsync", onMainThread ?? (args => ((Delegate) args[0]).DynamicInvoke() ?? Task.CompletedTask))))
                .AddSingleton(Stand.In<IDomainMonitorFacade>(
                    ("CreateMonitor", args => { pairedMonitors.Add((MonitorModel) args[0]); return ((MonitorModel) args[0]).ToMaybe(); }),
                    ("AttachMonitor", args => ((Dog) args[0]).ToMaybe())))
                // The server answers the pre-load from what pairing stored, and keeps each upload.
                .AddSingleton(Stand.In<IFetchDataApi>(
                    ("PreLoad", _ =>
                    {
                        // Uses the most recently paired monitor; Last throws if nothing was
                        // paired, so a fetch before pairing fails here.
                        var paired = pairedMonitors.Last();
                        return Result<PreLoadDataDto>.Success(new PreLoadDataDto
                        {
                            CurrentServerTime = TimeConvert.ToUtcTime(clock()),
                            Monitors = new List<MonitorInfoDto> { new MonitorInfoDto { Id = paired.Id, IeeeAddress = paired.IeeeAddress, ConnectionKey = paired.ConnectionKey, Model = paired.ModelVersion, Epoch = paired.Epoch, DogId = dog.Id } }
                        });
                    }),
                    ("Upload", args =>
                    {
                        uploads.AddRange((List<FetchDto>) args[0]);
                        // Answers with a success holding empty fetch and low-battery lists.
                        return Result<ProcessedFetchDataDto>.Success(new ProcessedFetchDataDto { Fetches = new List<ProcessedFetchDto>(), LowBatteries = new List<LowBatteryDto>() });
                    })));
            foreach (var type in new[] { typeof(IDomainDogFacade), typeof(IMap), typeof(IMessenger), typeof(IDogMonitorService), typeof(IDogRepository), typeof(IValvoLiodk), typeof(IActivityCachesClearer) })
            {
                services.AddSingleton(type, Stand.In(type));
            }
            return services.BuildServiceProvider();
        }

        private static async Task<FetchDto> FetchOnce(IServiceProvider provider, IStatusUpdater status, List<FetchDto> uploads, List<string> logged)
        {
            // Cleared first so Single below sees only this fetch's uploads.
            uploads.Clear();
            var result = await provider.GetRequiredService<IFetchService>().Fetch(status, Maybe<Id<Dog>>.Nothing);
            Assert.True(result.Succeeded, (result.Failed ? result.ErrorOrThrow().ToString() : "") + string.Join("\n", logged));
            return Assert.Single(uploads);
        }

        /// <summary>
        /// Little-endian 16-bit value: `|` binds looser than `&lt;&lt;`, so {144, 0} gives 144 and
        /// {0, 1} gives 256.
        /// </summary>
        private static int StartStamp(byte[] chunk) => chunk[0] | chunk[1] << 8;

        /// <summary>
        /// Low four bits are the shift e and high four bits the mantissa m: e = 0 gives m itself,
        /// otherwise (16 | m) &lt;&lt; (e - 1); code 0x23 gives m = 2, e = 3, (16 | 2) &lt;&lt; 2 =
        /// 72.
        /// </summary>
        private static int MiniFloat(byte code) => (code & 15) == 0 ? code >> 4 : (16 | code >> 4) << ((code & 15) - 1);

        /// <summary>
        /// The simulated dog (stubs/Plugin.BLE SimulatedMonitor): at rest 22:00-06:00 UTC, otherwise an
        /// amplitude code cycling by stamp, with its category in bits 4-5 and 6-7.
        /// </summary>
        private static byte SimulatedActivity(int stamp)
        {
            // Stamp s falls 10 * s minutes after 06:00, so stamp 96 is 22:00, the first resting
            // stamp, which returns 0.
            var hour = TimeConvert.ToDateTime(LinkedAt).AddMinutes(10 * stamp).Hour;
            if (hour < 6 || hour >= 22) return 0;
            // Amplitude runs from 0 to 10; stamp 0 gives 3, category 1, and 1 << 6 | 1 << 4 | 3 =
            // 83.
            var amplitude = (stamp * 7 + 3) % 11;
            var category = amplitude < 3 ? 0 : amplitude < 7 ? 1 : 2;
            return (byte) (category << 6 | category << 4 | amplitude);
        }

        /// <summary>
        /// Answers the named members as given and every other one with an empty value: a finished task,
        /// Nothing, an empty list or another such stand-in.
        /// </summary>
        public class Stand : DispatchProxy
        {
            /// <summary>
            /// Answers are keyed by method name only, so one answer covers all overloads of that
            /// name; property getters appear as get_ followed by the property name.
            /// </summary>
            private Dictionary<string, Func<object[], object>> _answers = new Dictionary<string, Func<object[], object>>();

            public static T In<T>(params (string member, Func<object[], object> answer)[] answers) => (T) In(typeof(T), answers);

            public static object In(Type type, params (string member, Func<object[], object> answer)[] answers)
            {
                // DispatchProxy.Create makes an object that implements the interface and derives
                // from Stand; ToDictionary throws if two answers share a name.
                var proxy = Create(type, typeof(Stand));
                ((Stand) proxy)._answers = answers.ToDictionary(x => x.member, x => x.answer);
                return proxy;
            }

            /// <summary>
            /// Arguments go to the answer untouched; members without an answer fall back to Empty.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args) =>
                _answers.TryGetValue(method.Name, out var answer) ? AsReturn(method.ReturnType, answer(args)) : Empty(method.ReturnType);

            /// <summary>
            /// A Task answer is returned unchanged; a plain value for a Task&lt;T&gt; method is
            /// wrapped with Task.FromResult, and any other value is returned as is.
            /// </summary>
            private static object AsReturn(Type type, object value) =>
                value is Task || !IsTaskOf(type) ? value : FromResult(type, value);

            private static object Empty(Type type) =>
                type == typeof(void) ? null
                : type == typeof(Task) ? Task.CompletedTask
                : IsTaskOf(type) ? FromResult(type, Empty(type.GetGenericArguments()[0]))
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Maybe<>) ? type.GetField("Nothing").GetValue(null)
                : type.IsInterface ? In(type)
                : type.IsValueType || typeof(IList).IsAssignableFrom(type) ? Activator.CreateInstance(type)
                : null;

            private static bool IsTaskOf(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>);

            /// <summary>
            /// Calls Task.FromResult through reflection, closed over the T of the given
            /// Task&lt;T&gt;.
            /// </summary>
            private static object FromResult(Type taskType, object value) =>
                typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(taskType.GetGenericArguments()[0]).Invoke(null, new[] { value });
        }
    }
}
