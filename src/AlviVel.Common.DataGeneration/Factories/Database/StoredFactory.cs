/*
 * Provides stored test credentials held in memory.
 */
using AlviVel.Common.Client.Auth;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Storage.InMemory;
using AlviVel.Common.Support.Naming;

namespace AlviVel.Common.DataGeneration.Factories.Database
{
    public class StoredFactory
    {
        /// <summary>
        /// Each read wraps CredentialsFactory.Default in a new InMemoryStore, so separate reads
        /// never share a store.
        /// </summary>
        public static IStored<ITokenAuthCredentials> ValidHttpAuthCredentials => 
            new InMemoryStore<ITokenAuthCredentials>(CredentialsFactory.Default);
    }
}
