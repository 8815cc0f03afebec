/*
 * Pairs a resource identifier made of a file and a key with a string type that localises it and
 * fills in format parameters. ResourceIdentifier splits "File.Key" text, appends indices for
 * numbered resources and compares by both parts. LocalisedString sends the identifier to a
 * localisation provider and formats the result.
 */
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Support.Naming;
using AlviVel.Common.Support.NullGuard;

namespace AlviVel.Common.Localisation
{
    public class LocalisedString : NonEmptyString
    {
        public LocalisedString([NotNull] ILocalisationProvider localisationProvider, [NotNull] ResourceIdentifier resourceIdentifier, params NonEmptyString[] parameters)
            : base(Localise(localisationProvider, resourceIdentifier, parameters))
        {
        }

        private static NonEmptyString Localise(ILocalisationProvider localisationProvider, ResourceIdentifier resourceIdentifier, params NonEmptyString[] parameters)
        {
            // The provider's text is a composite format string: parameter values fill {0}, {1} and
            // so on in order, and a placeholder beyond the parameter count makes string.Format
            // throw FormatException.
            var translated = string.Format(localisationProvider.Localise(resourceIdentifier), parameters.Select(str => str.Value).ToArray());
            return new NonEmptyString(translated);
        }
    }

    public class ResourceIdentifier
    {
        private const char Separator = '.';

        private readonly IdentifierString _identifierStringFile;
        private readonly IdentifierString _identifierStringKey;

        public ResourceIdentifier([NotNull] IdentifierString file, [NotNull] IdentifierString key)
        {
            _identifierStringFile = file;
            _identifierStringKey = key;
        }

        public static ResourceIdentifier Parse([NotNull] string fileAndKey)
        {
            // Exactly one dot is accepted: "Awards.Title" parses, while "Awards" or "A.B.C"
            // throws.
            var resourceIdentifierArray = fileAndKey.Split(Separator);
            if (resourceIdentifierArray.Length != 2)
                throw new System.ArgumentException("Expected two identifiers separated by a dot", nameof(fileAndKey));

            var file = new IdentifierString(resourceIdentifierArray[0]);
            var key = new IdentifierString(resourceIdentifierArray[1]);

            return new ResourceIdentifier(file, key);
        }

        public IdentifierString File => _identifierStringFile;

        public IdentifierString Key => _identifierStringKey;

        /// <summary>
        /// Inverse of Parse, rebuilding the dotted "File.Key" form.
        /// </summary>
        public string Combined => $"{File.Value}{Separator}{Key.Value}";

        public ResourceIdentifier WithIndex(int index)
        {
            if (index < 0)
                throw new System.ArgumentOutOfRangeException(nameof(index), "Appended index cannot be below zero");
            // Returns a new identifier with the index text added to the key, so "Tip" with index 2
            // gives "Tip2"; the original stays unchanged.
            return new ResourceIdentifier(File, Key + index.ToString());
        }

        public override bool Equals(object obj)
        {
            return obj is ResourceIdentifier other &&
                   EqualityComparer<IdentifierString>.Default.Equals(File, other.File) &&
                   EqualityComparer<IdentifierString>.Default.Equals(Key, other.Key);
        }

        /// <summary>
        /// Combines both part hashes by multiply-and-add, so equal identifiers hash alike; overflow
        /// wraps in C#'s default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1679204889;
            hashCode = hashCode * -1521134295 + EqualityComparer<IdentifierString>.Default.GetHashCode(File);
            hashCode = hashCode * -1521134295 + EqualityComparer<IdentifierString>.Default.GetHashCode(Key);
            return hashCode;
        }
    }
}
