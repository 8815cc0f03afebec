/*
 * Checks the JSON shapes of an identifier and a membership record. An Id should serialise to a
 * quoted Guid string and read back equal. A wrapped Terminated disabled mode should survive the
 * app's custom Newtonsoft serialisation.
 */
using System;
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Factories.Basic;
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Identification;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Support;
using Newtonsoft.Json;
using Xunit;

namespace AlviVel.Tests.Common
{
    public class IdSerialisationTests
    {
        [Fact]
        public void AnIdTravelsAsABareGuidAndComesBackEqual()
        {
            var id = new Id<Dog>(Guid.NewGuid());

            var json = JsonConvert.SerializeObject(id);

            // The whole JSON is just the quoted Guid, with no object wrapper around it.
            Assert.Equal($"\"{id.AsGuid}\"", json);
            Assert.Equal(id, JsonConvert.DeserializeObject<Id<Dog>>(json));
        }

        // The server sends an ended membership as Terminated; the app must read it back as such.
        [Fact]
        public void ATerminatedMembershipComesBackTerminated()
        {
            var serialisation = new CustomNewtonsoftSerialisation();
            var membership = WebMembershipBasicFactory.CreateBuilder()
                .WithDisabledMode(new WrappedEnum<MembershipDisabledMode>(MembershipDisabledMode.Terminated)).Build();

            var json = serialisation.Serialise(membership);

            // Reads DisabledMode.Value after a full serialise and deserialise through the same
            // serialisation instance.
            Assert.Equal(MembershipDisabledMode.Terminated, serialisation.Deserialise<WebMembershipBasic>(json).DisabledMode.Value);
        }
    }
}
