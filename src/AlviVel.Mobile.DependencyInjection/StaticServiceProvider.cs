/*
 * Keeps one process-wide IServiceProvider so code without constructor injection can resolve
 * services, and Initialise must run before GetRequiredService.
 */
using System;
using Microsoft.Extensions.DependencyInjection;

namespace AlviVel.Mobile.DependencyInjection
{
    public static class StaticServiceProvider
    {
        static IServiceProvider _serviceProvider;

        public static void Initialise(IServiceProvider serviceProvider)
        {
            // A later call replaces the stored provider, and passing null leaves IsInitialised
            // false.
            _serviceProvider = serviceProvider;
        }

        public static bool IsInitialised => _serviceProvider != null;
        
        public static T GetRequiredService<T>() where T : class
        {
            // Resolving before Initialise fails here rather than with a null dereference.
            var serviceProvider = _serviceProvider
                ?? throw new InvalidOperationException("StaticServiceProvider not initialised, call Initialise first");
            return serviceProvider.GetRequiredService<T>();
        }
    }
}
