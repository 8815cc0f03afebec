/*
 * Holds an ordered, non-empty list of data packages as one unit. FromMultiple serialises a list of
 * items into numbered packages and wraps them, and equality compares the packages in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Utility.Annotations;

namespace AlviVel.Common.DataTransfer
{
    public class DataPackageGroup : IEquatable<DataPackageGroup>
    {
        private readonly IList<DataPackage> _packages;

        [JsonConstructor]
        public DataPackageGroup([NotNull] IList<DataPackage> packages)
        {
            if (packages == null)
                throw new ArgumentNullException(nameof(packages), "[NullGuard] packages is null.");
            // An empty list is rejected, so FromMultiple on an empty item list throws
            // ArgumentException. An accepted list is kept by reference, not copied.
            if (!packages.Any())
                throw new ArgumentException(
                    "You must provide a non empty list in order to construct data package group");
            _packages = packages;
        }

        [NotNull]
        public static DataPackageGroup FromMultiple<T>([NotNull] IList<T> items, [NotNull] ISerialise serialiser)
        {
            if (items == null)
                throw new ArgumentNullException(nameof(items), "[NullGuard] items is null.");
            if (serialiser == null)
                throw new ArgumentNullException(nameof(serialiser), "[NullGuard] serialiser is null.");

            // ToList forces the lazy CreateMultiple, so every item is serialised here exactly
            // once, and the packages carry Numbers 0 to n-1.
            return new DataPackageGroup(DataPackage.CreateMultiple(items, serialiser).ToList()) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.DataTransfer.DataPackageGroup AlviVel.Common.DataTransfer.DataPackageGroup::FromMultiple(System.Collections.Generic.IList`1<T>,AlviVel.Common.Shared.Serialisation.ISerialise)' is null.");
        }

        public IList<DataPackage> Packages => _packages ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.Collections.Generic.IList`1<AlviVel.Common.DataTransfer.DataPackage> AlviVel.Common.DataTransfer.DataPackageGroup::Packages()' is null.");

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((DataPackageGroup)obj);
        }

        /// <summary>
        /// Folds the element hashes in order, starting at 17 and multiplying by 31. With package
        /// hashes a and b the result is (17*31 + a)*31 + b, so the same packages in another order
        /// usually hash differently.
        /// </summary>
        public override int GetHashCode() => Packages.Aggregate(17, (hash, p) => unchecked(hash * 31 + (p?.GetHashCode() ?? 0)));

        public bool Equals(DataPackageGroup other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Order matters: SequenceEqual compares position by position using DataPackage
            // equality. The Count check only short-cuts lists of different lengths.
            return Packages.Count.Equals(other.Packages.Count) &&
                   Packages.SequenceEqual(other.Packages);
        }
    }
}
