/*
 * Read-only carriers for shared dogs: each SharedDog fixes its id, name and breed name at
 * construction, and SharedDogs wraps a list of them.
 */
using System;
using System.Collections.Generic;

namespace AlviVel.Legacy.Api.DataTransfer.Dtos
{
    public class SharedDog
    {
        public SharedDog(Guid id, string name, string breedName)
        {
            Id = id;
            Name = name;
            BreedName = breedName;
        }

        public Guid Id { get; }
        public string Name { get; }
        public string BreedName { get; }
    }

    public class SharedDogs
    {
        public SharedDogs(List<SharedDog> dogs)
        {
            // Keeps the caller's list reference, so later changes to that list show through Dogs.
            Dogs = dogs;
        }

        public List<SharedDog> Dogs { get; }
    }
}
