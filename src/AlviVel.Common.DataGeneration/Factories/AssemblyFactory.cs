/*
 * Lists the assemblies that define Dog, UtcTime and this factory, each found by asking the type
 * for the assembly that defines it.
 */
using System.Collections.Generic;
using System.Reflection;
using AlviVel.Common.Domain;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class AssemblyFactory
    {
        /// <summary>
        /// A new list is built on each read, so changes a caller makes stay in its own list.
        /// </summary>
        public static IList<Assembly> AlviVelAssemblies => new List<Assembly>
                                                          {
                                                              Assembly.GetAssembly(typeof(Dog)),
                                                              Assembly.GetAssembly(typeof(UtcTime)),
                                                              Assembly.GetAssembly(typeof(AssemblyFactory))
                                                          };
    }
}
