/*
 * Makes a TypeQualifier for the TestClass type, building a new one on each access.
 */
using AlviVel.Common.DataGeneration.Testing;
using AlviVel.Common.Serialisation;

namespace AlviVel.Common.DataGeneration.Factories.Serialisation
{
    public static class TypeQualifierFactory
    {
        public static TypeQualifier TestClass => new TypeQualifier(typeof(TestClass));
    }
}
