/*
 * Registers serialisation services in dependency injection. The first overload uses the current
 * culture, and the second takes a given culture accessor. `AddChainedSingleton` maps an interface
 * to a factory that resolves another registered service. Through it, `ISerialise` and
 * `IDeserialise` both resolve to the one `CustomNewtonsoftSerialisation` singleton registered as
 * `ISerialisation`.
 */
using Microsoft.Extensions.DependencyInjection;
using AlviVel.Common.Localisation;
using AlviVel.Common.Localisation.Culture;
using AlviVel.Common.Shared;
using AlviVel.Common.Shared.Serialisation;
using System;

namespace AlviVel.Common.Extensions
{
    public static class ServiceCollectionExtensions
    {
        [return: NoNullReturnValue]
        public static IServiceCollection AddSerialisation([NoNullArgument] this IServiceCollection serviceCollection, [NoNullArgument] ILocalisationResourceManager resourceManager)
            => serviceCollection.AddSerialisation(new CurrentCultureAccessor(), resourceManager);

        [return: NoNullReturnValue]
        public static IServiceCollection AddSerialisation([NoNullArgument] this IServiceCollection serviceCollection, [NoNullArgument] ICultureAccessor cultureAccessor, [NoNullArgument] ILocalisationResourceManager resourceManager)
        {
            // The chained registrations resolve lazily, so `ISerialisation` can be registered
            // later in this chain.
            return serviceCollection.AddChainedSingleton<ISerialise, ISerialisation>().AddChainedSingleton<IDeserialise, ISerialisation>()
                .AddSingleton(cultureAccessor)
                .AddTransient<ILocalisationProvider, LocalisationProvider>()
                .AddTransient(services => resourceManager)
                .AddSingleton<INewtonsoftJsonSerialiserShim, NewtonsoftJsonSerialiserShim>()
                .AddSingleton<ISerialisation, CustomNewtonsoftSerialisation>();
        }

        /// <summary>
        /// The factory asks the provider for `TImplementation` when first requested. If that type
        /// is not registered, `GetService` returns null, and that null is what `TService` resolves
        /// to.
        /// </summary>
        [return: NoNullReturnValue]
        public static IServiceCollection AddChainedSingleton<TService, TImplementation>([NoNullArgument] this IServiceCollection me) where TService: class where TImplementation: TService => me.AddSingleton((Func<IServiceProvider, TService>) (services => (TService)(object) services.GetService<TImplementation>()));
    }
}
