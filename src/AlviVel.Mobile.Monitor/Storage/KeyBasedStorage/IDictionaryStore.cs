/*
 * String-keyed store of T values with a KeyPrepend prefix; Insert and all the deletes are
 * asynchronous, while Get and GetAll are synchronous.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Monitor.Storage.KeyBasedStorage
{
    public interface IDictionaryStore<T>
    {
        string KeyPrepend { get; }
        T Get(string key);
        Task Insert(string key, T input);
        Task<bool> Delete(string key);
        Task Delete(List<string> keys);
        Task DeleteAll();
        List<T> GetAll();
    }
}
