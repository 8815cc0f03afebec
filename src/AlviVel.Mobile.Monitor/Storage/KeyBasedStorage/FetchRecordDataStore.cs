/*
 * Dictionary store for FetchRecordEntity values, kept under the "FetchRecord" property key; all
 * storage behaviour comes from DictionaryStore.
 */
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Mobile.CurrentApplication;
using AlviVel.Mobile.Monitor.Storage;

namespace AlviVel.Mobile.Monitor.Storage.KeyBasedStorage
{
    internal class FetchRecordDataStore : DictionaryStore<FetchRecordEntity>
    {
        public FetchRecordDataStore(
            ICurrentApplication currentApplication,
            ISerialisation serialisation) : base(currentApplication, serialisation)
        {
        }

        public override string KeyPrepend { get; } = "FetchRecord";
    }
}
