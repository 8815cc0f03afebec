using System;
using AlviVel.Common.Localisation;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    /// <summary>
    /// Placeholder for a serialised line item id the repository does not know, so reading old or
    /// foreign data keeps its id and shows a generic unknown description instead of failing.
    /// </summary>
    internal sealed class DeserialisedUnrecognisedLineItem : LineItem
    {
        internal DeserialisedUnrecognisedLineItem(
            Guid id,
            ILocalisationProvider localisationProvider
        ) : base(
            id,
            new LocalisedString(
                localisationProvider,
                ResourceIdentifier.Parse("PointsResources.LineItemUnknown")
            ),
            false
        )
        {
        }
    }
}
