using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AlviVel.Common.Shared.Serialisation
{
    /// <summary>
    /// Takes the converter for a type from the given map, else resolves as usual; a generic type whose attribute names an
    /// open generic converter (e.g. WrappedEnum's) gets that converter closed over its own type arguments.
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
                : objectType.GetCustomAttribute<JsonConverterAttribute>()?.ConverterType is { IsGenericTypeDefinition: true } open
                    ? (JsonConverter) Activator.CreateInstance(open.MakeGenericType(objectType.GetGenericArguments()))
                    : base.ResolveContractConverter(objectType);
        }
    }
}
