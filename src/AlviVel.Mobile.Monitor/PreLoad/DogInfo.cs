/*
 * Holds a dog's identifier together with optional new breed settings bytes; both are set once in
 * the constructor and are read-only afterwards.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
using AlviVel.Maybe;

namespace AlviVel.Mobile.Monitor.PreLoad
{
    internal class DogInfo
    {
        public DogInfo(Id<Dog> id, Maybe<byte[]> newBreedSettings)
        {
            Id = id;
            NewBreedSettings = newBreedSettings;
        }

        public Id<Dog> Id { get; }
        
        public Maybe<byte[]> NewBreedSettings { get; }
    }
}
