using AlviVel.Common.Serialisation;
using AlviVel.Common.Typing;

namespace AlviVel.Common.Domain.Life.Tariffs
{
    /// <summary>
    /// Hash codes come from Id alone, so items with the same Id fall into the same hash bucket.
    /// </summary>
    public class TariffLineItem : LineItem, IAwardable
    {
        public int Points { get; }
        public RuntimeTypedObject Target { get; }

        public int DisplayOrder { get; }

        #region Equality

        public override int GetHashCode() => Id.GetHashCode();

        #endregion Equality
    }
}
