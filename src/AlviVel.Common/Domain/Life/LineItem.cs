/*
 * An identifiable, validatable line item that pairs a Guid with a localised description, where
 * identity alone decides equality. Equals and GetHashCode both use only Id, so two items with the
 * same Id and different descriptions are equal and hash alike.
 */
using System;
using AlviVel.Common.Localisation;
using AlviVel.Common.Interfaces.Storage;
using AlviVel.Common.Shared.Validation;

namespace AlviVel.Common.Domain.Life
{    
    public class LineItem : IIdentifiable, IValidatable, System.IEquatable<LineItem>
    {
        private readonly LocalisedString _description;

        /// <summary>
        /// Chains to the protected constructor with isValid true, so the null check runs only after
        /// the fields are set; a null description still ends in an exception and no instance.
        /// </summary>
        public LineItem(System.Guid id, LocalisedString description) : this(id, description, true)
        {
            if (description == null)
            {
                throw new ArgumentNullException("description", "[NullGuard] description is null.");
            }
        }

/// <summary>
/// Lets subclasses choose IsValid and skips the description null check.
/// </summary>
protected LineItem(System.Guid id, LocalisedString description, bool isValid)
{
    this.Id = id;
    this._description = description;
    this.IsValid = isValid;
}

        public System.Guid Id { get; }

        public LocalisedString Description => _description ?? throw new System.InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Localisation.LocalisedString AlviVel.Common.Domain.Life.LineItem::Description()' is null.");

        [Newtonsoft.Json.JsonIgnore]
        public bool IsValid { get; set; }

        /// <summary>
        /// Throws on null rather than returning false; any object that is not a LineItem yields
        /// false.
        /// </summary>
        public override bool Equals(object other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other", "[NullGuard] other is null.");
            }

            var lineItem = other as LineItem;
            
            return lineItem != null && this.Id == lineItem.Id;
        }

        public bool Equals(LineItem other)
        {
            if (other == null)
            {
                throw new ArgumentNullException("other", "[NullGuard] other is null.");
            }

            return Id.Equals(other.Id);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
