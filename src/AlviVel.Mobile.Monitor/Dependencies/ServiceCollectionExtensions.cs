/*
 * Registers the monitor's Bluetooth, connection, fetch, pairing, post-processing and storage
 * services with the dependency injection container, and sets up the BLE plugin.
 * AddMonitorBluetooth maps interfaces to implementations, mostly as transients, so each resolution
 * builds a new object. The persisted dictionary and the three entity dictionary stores are
 * singletons shared by every consumer. AddBluetoothPlugin takes the plugin's current BLE instance
 * and its adapter, configures scanning, and registers both as singleton instances. Neither method
 * reads what the other registers, so they can be called in either order.
 */
using System;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common;
using AlviVel.Common.Interfaces;
using AlviVel.Common.Legacy;
using AlviVel.Common.Time;
using AlviVel.Mobile.Connections.Bluetooth;
using AlviVel.Mobile.Interfaces;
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
using Plugin.BLE;
using Plugin.BLE.Abstractions.Contracts;

namespace AlviVel.Mobile.Monitor.Dependencies
{
	public static class ServiceCollectionExtensions
	{
		public static IServiceCollection AddMonitorBluetooth(this IServiceCollection services)
		{
			// FetchDataStore backs the writer, reader and deleter interfaces, but as three
			// transient registrations each one resolves to its own instance, with no instance
			// fields shared between them.
			return services.AddTransient<IMonitorAndDogProvider, MonitorAndDogProvider>()
				.AddTransient<IMonitorCacheCreator, MonitorCacheCreator>()
				.AddTransient<IServerTimeNowProvider, ServerTimeNowProvider>()
				.AddTransient<IFetchPreLoader, FetchPreLoader>()
				.AddTransient<Func<IDevice, IFoundBluetoothDevice>>(FoundBluetoothDevice.ProvideFactory)
				.AddTransient<IBluetoothAdapter, BluetoothAdapter>()
				.AddTransient<IMonitorTimeouts, MonitorTimeouts>()
				.AddTransient<Func<IConnectedBluetoothDevice, CancellationToken, IMonitorConnection>>(
					MonitorConnection.ProvideFactory)
				.AddTransient<IMonitorConnector, MonitorConnector>()
				.AddTransient<IMonitorConnectionContext, MonitorConnectionContext>()
				.AddTransient(typeof(IInMemoryFetchStore<>), typeof(InMemoryFetchStore<>))
				.AddTransient<IFetchDataWriter, FetchDataStore>()
				.AddTransient<IIeeeAddressReader, IeeeAddressReader>()
				.AddTransient<ISettingsWriter, SettingsWriter>()
				.AddTransient<IMonitorVersionModelParser, MonitorVersionModelParser>()
				.AddTransient<IMonitorVersionReader, MonitorVersionReader>()
				.AddTransient<IBatteryLevelReader, BatteryLevelReader>()
				.AddTransient<IDeviceReferenceProvider, DeviceReferenceProvider>()
				.AddTransient<IDeviceReferenceWriter, DeviceReferenceWriter>()
				.AddTransient<IFetchCommunicator, FetchCommunicator>()
				.AddTransient<IFetchDataReader, FetchDataStore>()
				.AddTransient<IFetchDataDeleter, FetchDataStore>()
				.AddTransient<IPendingFetchDataService, PendingFetchDataService>()
				.AddTransient<ISettingsChangedService, SettingsChangedService>()
				.AddTransient<IFetchDataProcessor, FetchDataProcessor>()
				.AddTransient<IFetchService, FetchService>()
				.AddTransient<IPairInfoProvider, PairInfoProvider>()
				.AddTransient<IMonitorSaver, MonitorSaver>()
				.AddTransient<IPairCommunicator, PairCommunicator>()
				.AddTransient<IErrorLogReader, ErrorLogReader>()
				.AddTransient<IPairService, PairService>()
				.AddTransient<IBatterySaver, BatterySaver>()
				.AddTransient<IProcessedFetchActivityMessenger, ProcessedFetchActivityMessenger>()
				.AddTransient<IProcessedFetchBatteryService, ProcessedFetchBatteryService>()
				.AddSingleton<IMonitorPersistedDictionary, FormsMonitorPersistedDictionary>()
				.AddSingleton<IDictionaryStore<FetchRecordEntity>, FetchRecordDataStore>()
				.AddSingleton<IDictionaryStore<RawFetchDataEntity>, RawFetchDataStore>()
				.AddSingleton<IDictionaryStore<DogSettingsEntity>, MonitorSettingsStore>();
		}

		public static IServiceCollection AddBluetoothPlugin(this IServiceCollection services)
		{
			// Read eagerly at registration time, so the container hands out this exact instance
			// rather than building one.
			var ble = CrossBluetoothLE.Current;
			// Configured before registration so that every consumer of IAdapter sees the scan
			// settings already applied.
			var adapter = ConfigureAdapter(ble.Adapter);
			return services.AddSingleton(ble)
				.AddSingleton(adapter)
				.AddTransient<IBluetoothProvider, BluetoothProvider>();
		}

		private static IAdapter ConfigureAdapter(IAdapter adapter)
		{
			adapter.ScanMode = ScanMode.LowLatency;
			// ScanTimeout takes whole milliseconds, so two minutes becomes 120000.
			adapter.ScanTimeout = (int)TimeSpan.FromMinutes(2).TotalMilliseconds;
			return adapter;
		}
	}
}
