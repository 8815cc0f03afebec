/*
 * Dictionary store for RawFetchDataEntity values under the "RawFetchData" property key; all
 * storage behaviour comes from DictionaryStore.
 */
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.Monitor.Storage;

namespace AlviVel.Mobile.Monitor.Storage.KeyBasedStorage
{
    internal class RawFetchDataStore : DictionaryStore<RawFetchDataEntity>
    {                
        public RawFetchDataStore(
            ICurrentApplication currentApplication,
            ISerialisation serialisation) : base(currentApplication, serialisation)
        {            
        }

        public override string KeyPrepend { get; } = "RawFetchData";
    }
}
