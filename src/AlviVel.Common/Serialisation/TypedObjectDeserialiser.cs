/*
 * Converts between runtime-typed values and a DTO that carries a type name string plus a JSON
 * token. Serialising names the value's type by its TypeQualifier alias and turns the value into a
 * token. Deserialising maps the name back to a Type through the injected converter, then reads the
 * token as that type. An unrecognised name gives Nothing rather than an exception; handling a
 * token that does not fit the type is left to the token deserialiser.
 */
using Newtonsoft.Json.Linq;
using AlviVel.Common.Shared.Serialisation;
using AlviVel.Common.Typing;
using AlviVel.Maybe;
using System;

namespace AlviVel.Common.Serialisation
{
    public class TypedObjectDeserialiser : ITypedObjectDeserialiser
    {
        private readonly ITryConvert<string, Type> _typeNameConverter;
        private readonly IJsonTokenDeserialiser _jsonTokenDeserialiser;

        public TypedObjectDeserialiser(
            ITryConvert<string, Type> typeNameConverter,
            IJsonTokenDeserialiser jsonTokenDeserialiser)
        {
            _typeNameConverter = typeNameConverter
                ?? throw new ArgumentNullException(nameof(typeNameConverter));

            _jsonTokenDeserialiser = jsonTokenDeserialiser
                ?? throw new ArgumentNullException(nameof(jsonTokenDeserialiser));
        }

        public Maybe<RuntimeTypedObject> TryDeserialise(TypedObjectDto dto)
        {
            if (dto is null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            // The token is read only inside Select, after the name has converted to a Type, so the
            // resulting object is typed with the converted Type rather than anything taken from
            // the JSON.
            return _typeNameConverter
                .TryConvert(dto.TypeName)
                    .Select(type =>
                        new RuntimeTypedObject(
                            _jsonTokenDeserialiser.Deserialise(dto.Value, type),
                            type
                    ))
                ?? throw new InvalidOperationException();
        }
    }

    public class TypedObjectDto
    {
        private string _typeName = default!;

        public string TypeName
        {
            get => _typeName ?? throw new InvalidOperationException();
            // Null is rejected on write, and the getter throws if the name was never set, so
            // TypeName must be assigned before it is read.
            set => _typeName = value ?? throw new ArgumentNullException(nameof(value));
        }

        public JToken Value { get; set; } = default!;
    }

    public class TypedObjectSerialiser : ITypedObjectSerialiser
    {
        private readonly IJsonTokenSerialiser _jsonTokenSerialiser;

        public TypedObjectSerialiser(IJsonTokenSerialiser jsonTokenSerialiser)
        {
            _jsonTokenSerialiser = jsonTokenSerialiser
                ?? throw new ArgumentNullException(nameof(jsonTokenSerialiser));
        }

        public TypedObjectDto Serialise(RuntimeTypedObject typedObject)
        {
            if (typedObject is null)
            {
                throw new ArgumentNullException(nameof(typedObject));
            }

            // Throws ArgumentException here if the value's type, or any of its generic arguments,
            // has no alias.
            var typeName = new TypeQualifier(typedObject.Type).FullAlias;
            var token = _jsonTokenSerialiser.SerialiseToToken(typedObject.Value);

            var dto = new TypedObjectDto
            {
                TypeName = typeName,
                Value = token
            };

            return dto ?? throw new InvalidOperationException();
        }
    }
}
