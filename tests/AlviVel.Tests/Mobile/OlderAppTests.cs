using System;
using AlviVel.Common.Basic;
using AlviVel.Common.Mapping;
using AlviVel.Common.Time;
using AlviVel.Mobile.Mapping;
using AlviVel.Mobile.Models;
using Xunit;

namespace AlviVel.Tests.Mobile
{
    /// <summary>The older app's (src/AlviVel.Mobile) code, and the app's copies of it.</summary>
    public class OlderAppTests
    {
        [Fact]
        public void StoredUserMapsToABasicUserWithItsFullName()
        {
            var mapper = CommonMapper.WithAdditionalProfiles(ModelMappingProfile.AppModelMappingProfiles);
            var user = new User { Id = Guid.NewGuid(), FirstName = "Ada", LastName = "Lovelace", Email = "ada@example.com", Culture = "en-GB", CreatedAt = new UtcTime(2024, 1, 2, 3, 4, 5), LastModified = new UtcTime(2024, 1, 2, 3, 4, 5) };

            var basic = mapper.MapTo<UserBasic>(user);

            Assert.Equal("Ada", basic.FullName.First);
            Assert.Equal("Lovelace", basic.FullName.Last);
            Assert.Equal("Lovelace", mapper.MapTo<User>(basic).LastName);
        }
    }
}
