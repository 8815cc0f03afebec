/*
 * Returns a new TestClass holding its built-in default values on each read.
 */
using AlviVel.Common.DataGeneration.Testing;

namespace AlviVel.Common.DataGeneration.Factories.Testing
{
    public static class TestClassFactory
    {
        public static TestClass Default => new TestClass();
    }
}
