/*
 * Provides a ContactDetailsBasic filled from other test factories. The address and mobile number
 * are wrapped as Maybe values, the email is plain, and each read gets a new Id.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Factories.Support;
using AlviVel.Common.DataGeneration.Factories.Timestamp;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Factories.Basic
{
    public static class ContactDetailsBasicFactory
    {
        public static ContactDetailsBasic TestDetails
        {
            get
            {
                // The timestamp is read once so Created and Modified receive the same value rather
                // than two separate reads.
                var timestamp = TraceableTimestampFactory.ByAppAtNow;
            
                return new ContactDetailsBasic
                {
                    Address = AddressFactory.FictionalCambridge.ToMaybe(),
                    Email = EmailFactory.TestEmail,
                    MobileNumber = PhoneNumberFactory.Fictional.ToMaybe(),
                    Created = timestamp,
                    Modified = timestamp,
                    Id = Guid.NewGuid()
                };
            }
        }
    }
}
