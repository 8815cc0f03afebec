/*
 * Stores one static service collection, built by a caller-supplied initialiser, and returns it on
 * request; Initialise must run before Get, which throws otherwise.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace AlviVel.Mobile.UI.Dependencies
{
    public static class NativeDependencies
    {
        private static IServiceCollection _serviceCollection;

        public static void Initialise(Func<IServiceCollection, IServiceCollection> serviceCollectionInitialiser)
        {
            // The initialiser gets a fresh empty ServiceCollection, and whatever it returns is
            // stored, replacing any earlier collection.
            var collection = serviceCollectionInitialiser(new ServiceCollection());
            _serviceCollection = collection;
        }

        public static IServiceCollection Get()
        {
            return _serviceCollection ??
                throw new InvalidOperationException("Please call Initialise first");
        }
    }
}
