/*
 * Pairs a membership Guid with its MembershipType and does no validation, so Guid.Empty is
 * accepted.
 */
using System;
using AlviVel.Common.Support.Life;

namespace AlviVel.Common.Domain.Life
{
    public class DogMembershipId
    {
        public DogMembershipId(Guid membershipId, MembershipType type)
        {
            Id = membershipId;
            Type = type;
        }
        
        public Guid Id { get; }
        
        public MembershipType Type { get; }
    }
}
