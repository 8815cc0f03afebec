using System;
using AlviVel.Common.Domain;
using AlviVel.Common.Identification;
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

            Assert.Equal($"\"{id.AsGuid}\"", json);
            Assert.Equal(id, JsonConvert.DeserializeObject<Id<Dog>>(json));
        }
    }
}
