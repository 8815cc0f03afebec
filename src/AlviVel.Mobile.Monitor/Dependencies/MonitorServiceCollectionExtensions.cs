/*
 * Registers the monitor feature's services with the dependency-injection container.
 * AddMonitorBluetooth wires stores, pairing, fetching, connection and pre-load services, and
 * AddBluetoothPlugin adds the Plugin.BLE instance and its adapter. The four stores are singletons,
 * so their state is shared by every consumer. Everything else is transient and built anew on each
 * resolution. Per-instance state, such as FetchService's cancellation source or
 * MonitorConnectionContext's connection count, is therefore not shared between consumers. Both
 * methods return the collection for chaining.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Plugin.BLE;
using AlviVel.Mobile.Connections.Bluetooth;
using AlviVel.Mobile.Monitor.Bluetooth;
using AlviVel.Mobile.Monitor.Communication;
using AlviVel.Mobile.Monitor.Connection;
using AlviVel.Mobile.Monitor.Fetching;
using AlviVel.Mobile.Monitor.Metadata;
using AlviVel.Mobile.Monitor.Pairing;
using AlviVel.Mobile.Monitor.Pairing.PostProcessing;
using AlviVel.Mobile.Monitor.PostProcessing;
using AlviVel.Mobile.Monitor.PostProcessing.Battery;
using AlviVel.Mobile.Monitor.PostProcessing.Settings;
using AlviVel.Mobile.Monitor.PreLoad;
using AlviVel.Mobile.Monitor.PreLoad.ServerTime;
using AlviVel.Mobile.Monitor.Storage;
using AlviVel.Mobile.Monitor.Storage.InMemory;
using AlviVel.Mobile.Monitor.Storage.KeyBasedStorage;
using Plugin.BLE.Abstractions.Contracts;
using IDevice = Plugin.BLE.Abstractions.Contracts.IDevice;

namespace AlviVel.Mobile.Monitor.Dependencies
{
    public static class MonitorServiceCollectionExtensions
    {
        /// <summary>
        /// Each registration maps an interface to its implementation. FetchDataStore is registered
        /// separately as deleter, reader and writer, so each of those resolutions yields its own
        /// transient instance.
        /// </summary>
        public static IServiceCollection AddMonitorBluetooth(this IServiceCollection services)
        {
            // The two Func registrations use the factory overload: the container calls
            // ProvideFactory with itself and hands out the returned delegate, which later builds a
            // connection or a found-device wrapper per call. The open-generic registration makes
            // any IInMemoryFetchStore<T> resolve to InMemoryFetchStore<T> with the same T.
            return services
                .AddSingleton<IDictionaryStore<DogSettingsEntity>, MonitorSettingsStore>()
                .AddSingleton<IDictionaryStore<RawFetchDataEntity>, RawFetchDataStore>()
                .AddSingleton<IDictionaryStore<FetchRecordEntity>, FetchRecordDataStore>()
                .AddSingleton<IMonitorPersistedDictionary, FormsMonitorPersistedDictionary>()

                .AddTransient<IProcessedFetchBatteryService, ProcessedFetchBatteryService>()
                .AddTransient<IProcessedFetchActivityMessenger, ProcessedFetchActivityMessenger>()
                .AddTransient<IBatterySaver, BatterySaver>()

                .AddTransient<IPairService, PairService>()
                .AddTransient<IErrorLogReader, ErrorLogReader>()
                .AddTransient<IPairCommunicator, PairCommunicator>()
                .AddTransient<IMonitorSaver, MonitorSaver>()
                .AddTransient<IPairInfoProvider, PairInfoProvider>()

                .AddTransient<IFetchService, FetchService>()
                .AddTransient<IFetchDataProcessor, FetchDataProcessor>()
                .AddTransient<ISettingsChangedService, SettingsChangedService>()
                .AddTransient<IPendingFetchDataService, PendingFetchDataService>()
                .AddTransient<IFetchDataDeleter, FetchDataStore>()
                .AddTransient<IFetchDataReader, FetchDataStore>()
                .AddTransient<IFetchCommunicator, FetchCommunicator>()

                .AddTransient<IDeviceReferenceWriter, DeviceReferenceWriter>()
                .AddTransient<IDeviceReferenceProvider, DeviceReferenceProvider>()
                .AddTransient<IBatteryLevelReader, BatteryLevelReader>()
                .AddTransient<IMonitorVersionReader, MonitorVersionReader>()
                .AddTransient<IMonitorVersionModelParser, MonitorVersionModelParser>()
                .AddTransient<ISettingsWriter, SettingsWriter>()
                .AddTransient<IIeeeAddressReader, IeeeAddressReader>()
                .AddTransient<IFetchDataWriter, FetchDataStore>()

                .AddTransient<IMonitorConnectionContext, MonitorConnectionContext>()

                .AddTransient<IMonitorConnector, MonitorConnector>()

                .AddTransient<Func<IConnectedBluetoothDevice, System.Threading.CancellationToken, IMonitorConnection>>(MonitorConnection.ProvideFactory)
                .AddTransient<IMonitorTimeouts, MonitorTimeouts>()

                .AddTransient<IBluetoothAdapter, BluetoothAdapter>()
                .AddTransient<Func<IDevice, IFoundBluetoothDevice>>(FoundBluetoothDevice.ProvideFactory)

                .AddTransient<IFetchPreLoader, FetchPreLoader>()
                .AddTransient<IServerTimeNowProvider, ServerTimeNowProvider>()
                .AddTransient<IMonitorCacheCreator, MonitorCacheCreator>()
                .AddTransient<IMonitorAndDogProvider, MonitorAndDogProvider>()
                .AddTransient(typeof(IInMemoryFetchStore<>), typeof(InMemoryFetchStore<>));
        }

        /// <summary>
        /// Unlike the monitor services, these instances come from the plugin's static accessor
        /// rather than being constructed by the container.
        /// </summary>
        public static IServiceCollection AddBluetoothPlugin(this IServiceCollection services)
        {
            // Read once when this method runs, so the same plugin object is handed out for the
            // whole lifetime of the container.
            IBluetoothLE bluetooth = CrossBluetoothLE.Current;

            // The singleton service types are inferred from the expressions, IBluetoothLE and the
            // plugin's IAdapter, so consumers resolve those interfaces.
            return services
                .AddSingleton(bluetooth)
                .AddSingleton(bluetooth.Adapter)
                .AddTransient<IBluetoothProvider, BluetoothProvider>();
        }
    }
}
