/*
 * Reads a dog's activity days from the local database's activity-day repository by the dog's id.
 * The injected mapper then converts them into a list of the legacy activity-day DTO that the award
 * strategies consume.
 */
using AlviVel.Common.Awards.Strategies;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using ActivityDay = AlviVel.Common.Legacy.DTO.ActivityDay;
using AlviVel.Mobile.Services.Database;
using AlviVel.Mobile.Services.Database.ActivityDay;
using System;
using System.Threading.Tasks;

namespace AlviVel.Mobile.Services.Awards
{
    public class ActivityDataAccessor : IActivityDayDataAccessor
    {
        private readonly IActivityDayRepository _activityDayRepository;
        private readonly IMap _mapper;

        public ActivityDataAccessor(
            IAlviVelDatabase alviVelDatabase,
            IMap mapper)
        {
            // Only the repository is kept, so it is taken from the database object once, at
            // construction.
            _activityDayRepository = alviVelDatabase.ActivityDayRepository;
            _mapper = mapper;
        }

        public async Task<System.Collections.Generic.List<ActivityDay>> GetActivityDays(Dog dog)
        {
            var result = await _activityDayRepository.FindActivityDaysForDog(dog.Id);
            // The target type is the legacy DTO named by the using alias above, not the
            // repository's own record type.
            return _mapper.MapTo<System.Collections.Generic.List<ActivityDay>>(result);
        }
    }
}
