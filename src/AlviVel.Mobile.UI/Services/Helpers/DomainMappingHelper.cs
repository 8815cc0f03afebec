/*
 * Converts domain objects into mobile models, and a domain dog into a legacy DTO, always through
 * an intermediate Basic type. The path is domain to Basic to mobile model, followed for dogs by
 * mobile model to DTO. The caller's IMap performs each step, so its configuration must cover every
 * pair of types used.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.Models;
using DomainDog = AlviVel.Common.Domain.Dog;
using DomainMonitor = AlviVel.Common.Domain.Monitor;
using DomainDogBreed = AlviVel.Common.Domain.DogBreed;
using DtoDog = AlviVel.Common.Legacy.DTO.Dog;
using ModelMonitor = AlviVel.Mobile.Models.Monitor;

namespace AlviVel.Mobile.UI.Services.Helpers
{
    public static class DomainMappingHelper
    {
        public static Dog DomainDogToModelDog(IMap mapper, DomainDog domainDog)
        {
            var dogBasic = mapper.MapTo<DogBasic>(domainDog);
            var dogMobile = mapper.MapTo<Dog>(dogBasic);

            return dogMobile;
        }
        
        public static ModelMonitor DomainMonitorToModelMonitor(IMap mapper, DomainMonitor domainMonitor)
        {
            var monitorBasic = mapper.MapTo<MonitorBasic>(domainMonitor);
            var monitorMobile = mapper.MapTo<ModelMonitor>(monitorBasic);

            return monitorMobile;
        }

        internal static DogBreed DomainBreedToModelBreed(IMap mapper, DomainDogBreed domainBreed)
        {
            var dogBreedBasic = mapper.MapTo<DogBreedBasic>(domainBreed);
            var dogBreedMobile = mapper.MapTo<DogBreed>(dogBreedBasic);

            return dogBreedMobile;
        }

        public static DtoDog DomainDogMapToDtoDog(IMap mapper, DomainDog domainDog)
        {
            // The DTO is built from the mobile model rather than the domain dog, so anything the
            // Basic step drops is also missing from the DTO.
            var dogMobile = DomainDogToModelDog(mapper, domainDog);
            var dto = mapper.MapTo<DtoDog>(dogMobile);

            return dto;
        }
    }
}
