using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AlviVel.Common.Shared.Serialisation
{
    /// <summary>
    /// Takes the converter for a type from the given map, else resolves as usual.
    /// </summary>
    public class GenericContractResolver : DefaultContractResolver
    {
        private readonly Dictionary<Type, JsonConverter> _converters;

        public GenericContractResolver(IDictionary<Type, JsonConverter> converters)
        {
            _converters = new Dictionary<Type, JsonConverter>(converters);
        }

        protected override JsonConverter ResolveContractConverter(Type objectType)
        {
            return _converters.TryGetValue(objectType, out var converter)
                ? converter
                : base.ResolveContractConverter(objectType);
        }
    }
}
