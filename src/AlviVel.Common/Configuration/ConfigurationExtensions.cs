/*
 * Configuration lookups that throw InvalidOperationException, naming the section path or key, when
 * a value is absent instead of returning null.
 */
namespace AlviVel.Common.Configuration
{
    using System;

    using Microsoft.Extensions.Configuration;

    using AlviVel.Maybe;

    public static class ConfigurationExtensions
    {
        public static T GetRequired<T>(this IConfigurationSection section)
        {
            // Binding yields default(T) when the section has nothing to bind. For a reference type
            // that is null and throws; for a value type T the default passes through unchecked.
            var option = section.Get<T>();
            if (option == null) throw new InvalidOperationException($"No configuration value in {section.Path}");
            return option;
        }

        public static string GetRequired(this IConfiguration configuration, string key)
        {
            // The indexer returns null only for an absent key, which is the one case treated as
            // missing.
            var option = configuration[key];
            if (option == null) throw new InvalidOperationException($"No configuration value with key: {key}");
            return option;
        }

        public static string GetRequired(this IConfigurationSection section, string key)
        {
            var option = section[key];
            if (option == null) throw new InvalidOperationException($"No configuration value in {section.Path} with key {key}");
            return option;
        }
    }
}
