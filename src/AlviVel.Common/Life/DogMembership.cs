/*
 * Immutable pairing of a dog id with a membership; both are required and are rejected when null.
 */
using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;

namespace AlviVel.Common.Life
{
    public class DogMembership
    {
        private readonly Id<Dog> _dogId;
        private readonly Membership _membership;

        public DogMembership(Id<Dog> dogId, Membership membership)
        {
            _dogId = dogId ?? throw new ArgumentNullException(nameof(dogId));
            _membership = membership ?? throw new ArgumentNullException(nameof(membership));
        }

        public Id<Dog> DogId => _dogId;
        public Membership Membership => _membership;
    }
}
