/*
 * Reads embedded manifest resources from an assembly as text. ReadResource checks its arguments,
 * then GetStream builds the full resource name from namespace and file name, looks for an exact
 * match in the assembly's resource list and opens a StreamReader over it; ReadResource then reads
 * everything and closes the reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace AlviVel.Common.Shared.EmbeddedResourceHelpers
{
    public class ResourceReader
    {
        private static StreamReader GetStream(
            Assembly assembly,
            string fullNamespace, 
            string resourceName)
        {
            var names = GetAllResourceNames(assembly);

            // For example, namespace "Sample.Resources" and name "config.json" give
            // "Sample.Resources.config.json"; the comparison is exact and case-sensitive.
            var fullName = $"{fullNamespace}.{resourceName}";

            foreach (var name in names)
            {
                if (name == fullName)
                {
                    var stream = assembly.GetManifestResourceStream(name);
                    if(stream != null)
                        return new StreamReader(stream);

                    // A listed name that yields no stream ends the search with an exception
                    // instead of checking later names.
                    throw new ArgumentNullException($"Could not get Resource Stream for resource : {resourceName}");
                }
            }

            throw new ArgumentException("Assembly has no resources matching the resource name.");
        }
        
        public static string ReadResource(
            Assembly assembly, 
            string fullNamespace, 
            string resourceName)
        {
            if (assembly == null) throw new ArgumentNullException(nameof(assembly));
            if (fullNamespace == null) throw new ArgumentNullException(nameof(fullNamespace));
            if (resourceName == null) throw new ArgumentNullException(nameof(resourceName));
            
            var reader = GetStream(assembly, fullNamespace, resourceName);
            
            var contents = reader.ReadToEnd();
            
            reader.Close();
            reader.Dispose();

            return contents;
        }

        public static IEnumerable<string> GetAllResourceNames(
            Assembly assembly)
        {
            if (assembly == null) throw new ArgumentNullException(nameof(assembly));
            return assembly.GetManifestResourceNames();
        }
    }
}
