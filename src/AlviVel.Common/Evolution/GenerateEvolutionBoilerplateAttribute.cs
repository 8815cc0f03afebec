/*
 * Marker attribute for classes only, not inherited by subclasses.
 */
using System;

namespace AlviVel.Common.Evolution
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class GenerateEvolutionBoilerplateAttribute : Attribute { }
}
