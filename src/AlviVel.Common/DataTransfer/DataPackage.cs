/*
 * Wraps one serialised object as a string payload, with a TypeQualifier recording its type and a
 * number giving its order. The Create overloads and CreateMultiple build packages through an
 * ISerialise. Unpack reverses this: it turns the qualifier back into a Type through the supplied
 * converter and deserialises the payload. Equality and hashing cover payload, qualifier and number
 * together, so two packages of the same object at different positions are unequal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Utility;
using AlviVel.Utility.Annotations;

namespace AlviVel.Common.DataTransfer
{
    public class DataPackage : IEquatable<DataPackage>
    {
        private readonly string _payload;
        private readonly TypeQualifier _qualifier;

        /// <summary>
        /// Internal and unchecked. Outside the assembly, packages come only from the factory
        /// methods or from JSON, where the three JsonRequired properties must be present.
        /// </summary>
        [JsonConstructor]
        internal DataPackage(string payload, TypeQualifier qualifier, int number)
        {
            _payload = payload;
            _qualifier = qualifier;
            Number = number;
        }

        [JsonRequired]
        [NotNull]
        public string Payload => _payload ?? throw new InvalidOperationException("[NullGuard] Return value of property 'System.String AlviVel.Common.DataTransfer.DataPackage::Payload()' is null.");

        [JsonRequired]
        [NotNull]
        public TypeQualifier Qualifier => _qualifier ?? throw new InvalidOperationException("[NullGuard] Return value of property 'AlviVel.Common.Serialisation.TypeQualifier AlviVel.Common.DataTransfer.DataPackage::Qualifier()' is null.");

        ///<summary>Serves as a way to order when data is package into a collection and into a DataPackageGroup.</summary>
        [JsonRequired]
        public int Number { get; }

        /// <summary>
        /// Records the given type rather than the object's runtime type, so a derived object can be
        /// packaged under a base type. Number is 0, so every package made here claims the same
        /// position.
        /// </summary>
        [NotNull]
        public static DataPackage Create([NotNull] object serialisable, [NotNull] ISerialise serialiser, Type type)
        {
            if (serialisable == null)
                throw new ArgumentNullException(nameof(serialisable), "[NullGuard] serialisable is null.");
            if (serialiser == null)
                throw new ArgumentNullException(nameof(serialiser), "[NullGuard] serialiser is null.");
            if (type == null)
                throw new ArgumentNullException(nameof(type), "[NullGuard] type is null.");

            return new DataPackage(serialiser.Serialise(serialisable), new TypeQualifier(type), 0) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.DataTransfer.DataPackage AlviVel.Common.DataTransfer.DataPackage::Create(System.Object,AlviVel.Common.Shared.Serialisation.ISerialise,System.Type)' is null.");
        }

        /// <summary>
        /// Delegates with serialisable.GetType(), so the qualifier names the concrete runtime type:
        /// a derived object is recorded as the derived class even when the caller's static type is
        /// its base.
        /// </summary>
        [NotNull]
        public static DataPackage Create([NotNull] object serialisable, [NotNull] ISerialise serialiser)
        {
            if (serialisable == null)
                throw new ArgumentNullException(nameof(serialisable), "[NullGuard] serialisable is null.");
            if (serialiser == null)
                throw new ArgumentNullException(nameof(serialiser), "[NullGuard] serialiser is null.");

            return Create(serialisable, serialiser, serialisable.GetType()) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'AlviVel.Common.DataTransfer.DataPackage AlviVel.Common.DataTransfer.DataPackage::Create(System.Object,AlviVel.Common.Shared.Serialisation.ISerialise)' is null.");
        }

        /// <summary>
        /// Select is lazy. Nothing is serialised until the result is enumerated, each enumeration
        /// serialises again, and serialiser exceptions surface then rather than here. Number is the
        /// zero-based position, so three items get 0, 1 and 2.
        /// </summary>
        [NotNull]
        public static IEnumerable<DataPackage> CreateMultiple<T>([NotNull] IEnumerable<T> serialiseables,
                                                                 [NotNull] ISerialise serialise)
        {
            if (serialiseables == null)
                throw new ArgumentNullException(nameof(serialiseables), "[NullGuard] serialiseables is null.");
            if (serialise == null)
                throw new ArgumentNullException(nameof(serialise), "[NullGuard] serialise is null.");

            return serialiseables
                       .Select((serialisable, index) => new DataPackage(serialise.Serialise(serialisable),
                                                                        new TypeQualifier(
                                                                            serialisable.GetType()),
                                                                        index)) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Collections.Generic.IEnumerable`1<AlviVel.Common.DataTransfer.DataPackage> AlviVel.Common.DataTransfer.DataPackage::CreateMultiple(System.Collections.Generic.IEnumerable`1<T>,AlviVel.Common.Shared.Serialisation.ISerialise)' is null.");
        }

        /// <summary>
        /// The typeCache must map this package's qualifier to a Type. The deserialiser then reads
        /// Payload as that type, and a null result becomes an InvalidOperationException.
        /// </summary>
        [NotNull]
        public object Unpack([NotNull] IConvert<TypeQualifier, Type> typeCache, [NotNull] IDeserialise deserialiser)
        {
            if (typeCache == null)
                throw new ArgumentNullException(nameof(typeCache), "[NullGuard] typeCache is null.");
            if (deserialiser == null)
                throw new ArgumentNullException(nameof(deserialiser), "[NullGuard] deserialiser is null.");

            return deserialiser.Deserialise(Payload, typeCache.Convert(Qualifier)) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.Object AlviVel.Common.DataTransfer.DataPackage::Unpack(AlviVel.Common.Serialisation.IConvert`2<AlviVel.Common.Serialisation.TypeQualifier,System.Type>,AlviVel.Common.Shared.Serialisation.IDeserialise)' is null.");
        }

        public bool Equals(DataPackage other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;

            return string.Equals(Payload, other.Payload) && Equals(Qualifier, other.Qualifier) &&
                   Number == other.Number;
        }

        /// <summary>
        /// Requires the exact same runtime type before deferring to the typed Equals, so an
        /// instance of a subclass never equals a plain DataPackage.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;

            return Equals((DataPackage)obj);
        }

        /// <summary>
        /// Mixes the payload and qualifier hashes with the multiplier 397 and XORs in Number,
        /// covering the same three fields that Equals compares. The unchecked block lets the
        /// multiplication wrap instead of throwing in a checked build.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                return (((Payload != null ? Payload.GetHashCode() : 0) * 397) ^
                        (Qualifier != null ? Qualifier.GetHashCode() : 0)) * 397 ^ Number;
            }
        }

        [NotNull]
        public override string ToString() => Stringify.Class(this) ?? throw new InvalidOperationException("[NullGuard] Return value of method 'System.String AlviVel.Common.DataTransfer.DataPackage::ToString()' is null.");
    }
}
