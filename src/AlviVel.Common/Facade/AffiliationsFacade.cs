/*
 * Builds an Affiliations aggregate for a dog by joining two sources. It first looks the dog up
 * through the dog facade. If the dog exists, it loads the stored Affiliation occurrences for that
 * dog and wraps them in an AffiliationSeries. A missing dog yields Nothing and stops before any
 * occurrence storage is read.
 */
using System;
using System.Threading.Tasks;
using NullGuard;
using AlviVel.Common.Domain;
using AlviVel.Common.DataSync;
using AlviVel.Common.Domain.Life;
using AlviVel.Common.Domain.ParameterSeries;
using AlviVel.Common.Support;
using AlviVel.Maybe;
using System.Linq;

namespace AlviVel.Common.Facade
{
    public class AffiliationsFacade : IRepositoryFacade<Domain.Life.Affiliations>
    {
        /// <summary>
        /// Resolves the dog; the dog's existence decides whether any affiliations are returned.
        /// </summary>
        private readonly IRepositoryFacade<Dog> _dogFacade;
        private readonly OccurrenceStorageAccessor _occurrenceStorageAccessor;

        public AffiliationsFacade(IRepositoryFacade<Dog> dogFacade, OccurrenceStorageAccessor occurrenceStorageAccessor)
        {
            _dogFacade = dogFacade ?? throw new ArgumentNullException(nameof(dogFacade));
            _occurrenceStorageAccessor = occurrenceStorageAccessor ?? throw new ArgumentNullException(nameof(occurrenceStorageAccessor));
        }

        public async Task<Maybe<Domain.Life.Affiliations>> GetById(Guid id)
        {
            // The id passed in is treated as a dog id, because the lookup goes through the dog
            // facade.
            Maybe<Dog> dog = await _dogFacade.GetById(id);
            if (!dog.HasValue)
            {
                return Maybe<Domain.Life.Affiliations>.Nothing;
            }
            else
            {
                // Occurrences are keyed by the found dog's own Id and by the property name taken
                // from the All selector, so renaming All changes which stored occurrences are
                // read.
                var occurrences = await _occurrenceStorageAccessor.GetOccurrence<Domain.Life.Affiliations, Affiliation>(dog.Value.Id,
                     PropertyName.Create<Domain.Life.Affiliations>(a => a.All));
                return
                    new Domain.Life.Affiliations(
                        dog.Value,
                        new AffiliationSeries(occurrences)
                    )
                .ToMaybe();                
            }
        }
    }
}
