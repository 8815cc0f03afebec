using System;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Localisation;
using AlviVel.Common.Serialisation;
using AlviVel.Maybe;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    public class LineItemJsonConverter : IdOnlyJsonConverter<LineItem>
    {
        private readonly ISpecifiedIdReadableRepository<Guid, LineItem> _lineItemRepository;
        private readonly ILocalisationProvider _localisationProvider;

        public LineItemJsonConverter(
            ISpecifiedIdReadableRepository<Guid, LineItem> lineItemRepository,
            ILocalisationProvider localisationProvider
        )
        {
            if (lineItemRepository == null) throw new ArgumentNullException(nameof(lineItemRepository));
            if (localisationProvider == null) throw new ArgumentNullException(nameof(localisationProvider));
            _lineItemRepository = lineItemRepository;
            _localisationProvider = localisationProvider;
        }

        /// <summary>
        /// Returns the repository's Maybe unchanged; with LineItemRepository, each lookup builds a
        /// new LineItem instance.
        /// </summary>
        protected override Maybe<LineItem> GetRecognised(Guid id) => _lineItemRepository.FindById(id);

        protected override LineItem MakeUnrecognised(Guid id) => new DeserialisedUnrecognisedLineItem(
            id,
            _localisationProvider
        );
    }
}
