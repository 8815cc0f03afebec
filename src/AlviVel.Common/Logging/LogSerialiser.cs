/*
 * Turns log objects into text through an ISerialise and falls back to ToString when serialisation
 * throws. It also joins several objects, one per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.Logging
{
    public class LogSerialiser
    {
        private readonly ISerialise _serialiser;

        public LogSerialiser(ISerialise serialiser)
        {
            _serialiser = serialiser ?? throw new ArgumentNullException(nameof(serialiser));
        }

        public string SerialiseObject(object serialisableObject)
        {
            if (serialisableObject == null) throw new ArgumentNullException(nameof(serialisableObject));
            
            var value = string.Empty;

            // Any exception from the serialiser is swallowed and replaced by the object's
            // ToString, though a throwing ToString still propagates.
            try
            {
                value = _serialiser.Serialise(serialisableObject);
            }
            catch
            {
                value = serialisableObject.ToString();
            }

            return value ?? string.Empty;
        }

        public string SerialiseObjects(params object[] serialisableObjects)
        {
            if (serialisableObjects == null) throw new ArgumentNullException(nameof(serialisableObjects));
            
            return SerialiseObjects(serialisableObjects.AsEnumerable());
        }

        public string SerialiseObjects(IEnumerable<object> serialisableObjects)
        {
            if (serialisableObjects == null) throw new ArgumentNullException(nameof(serialisableObjects));
            
            // Null items add nothing, and each other item is followed by NewLine. Trim then drops
            // the last newline and any edge whitespace, so "{\"a\":1}" and "{\"b\":2}" become two
            // lines, and an empty input gives "".
            return serialisableObjects.Aggregate(string.Empty,
                        (current, serialisableObject) =>
                        {
                            if (serialisableObject == null) return current + string.Empty;

                            return current + (SerialiseObject(serialisableObject) + Environment.NewLine);
                        }).Trim();
        }
    }
}
