/*
 * Converts between typed items and a DataPackageGroup of serialised packages. Packing hands the
 * list and serialiser to DataPackageGroup.FromMultiple. Unpacking maps each package's qualifier to
 * a Type through the injected converter and deserialises its payload as that type. Both unpack
 * methods return deferred LINQ queries, so conversion and deserialisation run as the result is
 * enumerated and again on each new enumeration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Packaging
{
    public class DataPackageGroupPackaging : IDataPackageGroupPackaging
    {
        private readonly ISerialisation _serialisation;
        private readonly IConvert<TypeQualifier, Type> _typeQualifierConverter;

        public DataPackageGroupPackaging(
            ISerialisation serialisation, IConvert<TypeQualifier, Type> typeQualifierConverter)
        {
            if (serialisation == null)
            {
                throw new ArgumentNullException(nameof(serialisation));
            }

            if (typeQualifierConverter == null)
            {
                throw new ArgumentNullException(nameof(typeQualifierConverter));
            }

            _serialisation = serialisation;
            _typeQualifierConverter = typeQualifierConverter;
        }

        public DataPackageGroup Pack<TIn>(IList<TIn> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            return DataPackageGroup.FromMultiple(items, _serialisation);
        }

        public IEnumerable<object> UnpackToObjects(DataPackageGroup convertee)
        {
            if (convertee == null)
            {
                throw new ArgumentNullException(nameof(convertee));
            }

            // Yields only the objects; UnpackToTuples also returns each resolved Type.
            return from p in convertee.Packages
                select _serialisation.Deserialise(p.Payload, _typeQualifierConverter.Convert(p.Qualifier));
        }

        public IEnumerable<(Type Type, object Item)> UnpackToTuples(DataPackageGroup convertee)
        {
            if (convertee == null)
            {
                throw new ArgumentNullException(nameof(convertee));
            }

            // The let clause converts each qualifier once and reuses that Type both as the
            // payload's target type and as the tuple's Type element.
            return from p in convertee.Packages
                let t = _typeQualifierConverter.Convert(p.Qualifier)
                select (t, _serialisation.Deserialise(p.Payload, t));
        }
    }
}
