using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using AlviVel.Common.Basic;
using AlviVel.Common.Mapping;
using AlviVel.Common.Time;
using AlviVel.Mobile.Mapping;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Monitor;
using Xunit;

namespace AlviVel.Tests.Mobile
{
    /// <summary>The older app's (src/AlviVel.Mobile) code, and the app's copies of it.</summary>
    public class OlderAppTests
    {
        [Fact]
        public void StoredUserMapsToABasicUserWithItsFullName()
        {
            // The common mapper with the app's model profiles added on top.
            var mapper = CommonMapper.WithAdditionalProfiles(ModelMappingProfile.AppModelMappingProfiles);
            var user = new User { Id = Guid.NewGuid(), FirstName = "Ada", LastName = "Lovelace", Email = "ada@example.com", Culture = "en-GB", CreatedAt = new UtcTime(2024, 1, 2, 3, 4, 5), LastModified = new UtcTime(2024, 1, 2, 3, 4, 5) };

            var basic = mapper.MapTo<UserBasic>(user);

            Assert.Equal("Ada", basic.FullName.First);
            Assert.Equal("Lovelace", basic.FullName.Last);
            // Mapping the UserBasic back gives a User with the same last name.
            Assert.Equal("Lovelace", mapper.MapTo<User>(basic).LastName);
        }

        [Fact]
        public void StepRatePacketEndsAtItsLastStepPoint()
        {
            // Start stamp 100, three hourly counts.
            var packet = new StepRateCharacteristicDataPacket(new byte[] { 100, 0, 1, 2, 3 }, Guid.NewGuid());

            // Each byte after the two-byte start stamp becomes one step point, and EndStamp is the
            // stamp of the last of them.
            Assert.Equal(3, packet.StepData.Count);
            Assert.Equal(packet.StepData.Last().Stamp, packet.EndStamp);
        }

        [Fact]
        public async Task SavingADogWhileTheServerFailsReportsFailure()
        {
            var dog = new Dog { Id = Guid.NewGuid(), Name = "Rex" };

            var result = await WithServiceThatThrows<AlviVel.Mobile.Facades.Dogs.DogFacade>().SaveDog(dog);

            Assert.False(result.Success);
        }

        /// <summary>The facade on stand-ins for each dependency: the API service throws as offline, the rest answer defaults.</summary>
        private static T WithServiceThatThrows<T>()
        {
            // The constructor with the most parameters; among equals, the first one reflection
            // returns wins.
            var constructor = typeof(T).GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            return (T)constructor.Invoke(constructor.GetParameters().Select(p => StandIn.For(p.ParameterType, p.Name == "service")).ToArray());
        }

        public class StandIn : DispatchProxy
        {
            private bool _throws;

            public static object For(Type type, bool throws)
            {
                var standIn = Create(type, typeof(StandIn));
                ((StandIn)standIn)._throws = throws;
                return standIn;
            }

            protected override object Invoke(MethodInfo method, object[] args)
            {
                if (_throws)
                    throw new HttpRequestException("No network");
                // Value types get their default instance, while void and reference return types,
                // Task included, get null.
                return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
            }
        }
    }
}
