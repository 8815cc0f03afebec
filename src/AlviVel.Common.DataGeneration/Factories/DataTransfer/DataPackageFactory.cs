/*
 * Wraps values in DataPackages using the custom Newtonsoft serialisation, either the default test
 * class or any value supplied.
 */
using AlviVel.Common.DataGeneration.Factories.Testing;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Shared.Serialisation;

namespace AlviVel.Common.DataGeneration.Factories.DataTransfer
{
   public static class DataPackageFactory {
       /// <summary>
       /// Each read creates a new package from a fresh default test class.
       /// </summary>
       public static DataPackage TestClass => DataPackage.Create(TestClassFactory.Default, SerialisationFactory.CustomNewtonsoft);

       public static DataPackage For<T>(T serialisable) =>
           DataPackage.Create(serialisable, SerialisationFactory.CustomNewtonsoft);
    }
}
