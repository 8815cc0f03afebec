/*
 * Creates serialisation objects for tests. The Newtonsoft serialiser and deserialiser are the same
 * converter-free CustomNewtonsoftSerialisation, built fresh on each read. WithSdkDependencies
 * instead resolves ISerialisation from a new dependency-injection container.
 */
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using AlviVel.Common.Extensions;
using AlviVel.Common.Localisation;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class SerialisationFactory
    {
        public static IDeserialise NewtonsoftDeserialiser
        {
            get { return CustomNewtonsoft; }
        }

        public static ISerialise NewtonsoftSerialiser
        {
            get { return CustomNewtonsoft; }
        }

        /// <summary>
        /// Builds a new service provider on every read and resolves through GetService, which
        /// returns null when AddSerialisation registers no ISerialisation.
        /// </summary>
        public static ISerialisation WithSdkDependencies
        {
            get
            {
                return new ServiceCollection()
                       .AddSerialisation(ResourceManagers.Localisation)
                       .BuildServiceProvider()
                       .GetService<ISerialisation>();
            }
        }

        public static CustomNewtonsoftSerialisation CustomNewtonsoft =>
            WithConverters(new Dictionary<System.Type, JsonConverter>());

        /// <summary>
        /// Each entry maps a type to a JsonConverter handed to the shim; CustomNewtonsoft calls
        /// this with an empty dictionary.
        /// </summary>
        public static CustomNewtonsoftSerialisation WithConverters(IDictionary<System.Type, JsonConverter> converters)
        {
            return new CustomNewtonsoftSerialisation(
                                                     new NewtonsoftJsonSerialiserShim(converters));
        }
    }
}
