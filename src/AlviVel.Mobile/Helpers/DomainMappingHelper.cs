/*
 * Converts a domain dog into the app's dog model in two mapper steps, with DogBasic as the
 * intermediate type.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.Domain;
using AlviVel.Common.Interfaces.Mapping;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.Helpers
{
    public static class DomainMappingHelper
    {
        public static AlviVel.Mobile.Models.Dog DomainDogMapToAppDog(IMap mapper, AlviVel.Common.Domain.Dog domainDog)
        {
            AlviVel.Common.Basic.DogBasic dogBasic = mapper.MapTo<DogBasic>(domainDog);

            return mapper.MapTo<AlviVel.Mobile.Models.Dog>(dogBasic);
        }
    }
}
