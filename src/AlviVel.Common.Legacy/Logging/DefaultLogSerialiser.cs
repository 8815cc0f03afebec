/*
 * Turns log payload objects into text. Each non-null object becomes JSON, or its ToString result
 * if JSON serialisation throws, and several objects are joined one per line.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlviVel.Common.Legacy.Logging
{
    public class DefaultLogSerialiser : ISerialise
    {
        public string SerialiseObject(object serialisableObject)
        {
            string jsonified = string.Empty;

            // Null input gives an empty string rather than the JSON text "null".
            if (serialisableObject == null) return string.Empty;

            try
            {
                jsonified = JsonConvert.SerializeObject(serialisableObject);
            }
            catch
            {
                // Falls back to ToString when Newtonsoft throws, for example on a self-referencing
                // object graph.
                jsonified = serialisableObject.ToString();
            }
            
            return jsonified ?? string.Empty;
        }

        public string SerialiseObjects(params object[] serialisableObjects)
        {
            return serialisableObjects == null ? string.Empty : SerialiseObjects(serialisableObjects.AsEnumerable());
        }

        public string SerialiseObjects(IEnumerable<object> serialisableObjects)
        {
            // Null entries are skipped and every other entry ends with a newline, and the final
            // Trim drops the last one. So ("a", null, 5) gives "a" in quotes, a newline, then 5.
            string s = serialisableObjects == null ? string.Empty :
                        serialisableObjects.Aggregate(string.Empty, (current, serialisableObject) => serialisableObject == null ? current + string.Empty :
                            current + SerialiseObject(serialisableObject) + Environment.NewLine);
            return s.Trim();
        }
    }
}
