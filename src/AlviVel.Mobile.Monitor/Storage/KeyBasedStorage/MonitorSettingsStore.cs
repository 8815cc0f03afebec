/*
 * Dictionary store for DogSettingsEntity values under the "MonitorSettings" property key; all
 * storage behaviour comes from DictionaryStore.
 */
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.Monitor.Storage;

namespace AlviVel.Mobile.Monitor.Storage.KeyBasedStorage
{
    internal class MonitorSettingsStore : DictionaryStore<DogSettingsEntity>
    {
        public MonitorSettingsStore(
            ICurrentApplication currentApplication,
            ISerialisation serialisation) : base(currentApplication, serialisation)
        {
        }

        public override string KeyPrepend { get; } = "MonitorSettings";
    }
}
