/*
 * Turns stored user and dog records into domain objects in two steps. The injected mapper first
 * converts the database model into a legacy DTO, and a LegacyMapper built on a time source then
 * converts that DTO into the domain type. The id-based methods first load the record through the
 * database repositories, so the database must already be initialised.
 */
using System;
using System.Threading.Tasks;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Common.Legacy.DTO;
using AlviVel.Common.Mapping;
using AlviVel.Common.Time;
using AlviVel.Mobile.IoC;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Services.Database
{
    public class DomainRepository : IDomainRepository
    {
        private readonly IAlviVelDatabase _alviVelDatabase;
        private readonly ITimeNow _timeNow;
        private readonly IMap _mapper;

        public DomainRepository(IAlviVelDatabase alviVelDatabase, ITimeNow timeNow, IMap mapper)
        {
            _alviVelDatabase = alviVelDatabase;
            _timeNow = timeNow;
            _mapper = mapper;
        }

        public async Task<AlviVel.Common.Domain.User> GetDomainUser(Guid id)
        {
            var legacyMapper = new LegacyMapper(_timeNow);
            var user = await _alviVelDatabase.UserRepository.GetUserById(id);
            var legacyUser = _mapper.MapTo<AlviVel.Common.Legacy.DTO.User>(user);
            return legacyMapper.ToDomainUser(legacyUser);
        }

        public async Task<AlviVel.Common.Domain.Dog> GetDomainDog(Guid id)
        {
            var legacyMapper = new LegacyMapper(_timeNow);
            var dog = await _alviVelDatabase.DogRepository.GetDogById(id);
            var legacyDog = _mapper.MapTo<AlviVel.Common.Legacy.DTO.Dog>(dog);
            return legacyMapper.ToDomainDog(legacyDog);
        }

        /// <summary>
        /// Works from an already loaded model, takes ITimeNow from the container, and substitutes
        /// UtcTime.Undefined for a missing LastSettingsChange before conversion.
        /// </summary>
        public AlviVel.Common.Domain.Dog GetDomainDogFromDogModel(AlviVel.Mobile.Models.Dog dog)
        {
            var legacyDog = _mapper.MapTo<AlviVel.Common.Legacy.DTO.Dog>(dog);
            var legacyMapper = new LegacyMapper(AlviVelIoC.Resolve<ITimeNow>());
            legacyDog.LastSettingsChange = legacyDog.LastSettingsChange ?? UtcTime.Undefined;
            return legacyMapper.ToDomainDog(legacyDog);
        }
    }
}
