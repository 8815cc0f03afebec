/*
 * Wraps objects in DataPackage instances using the Newtonsoft serialiser with no custom
 * converters, and offers ready packages for a default TestClass, a membership and an
 * acknowledgement.
 */
using AlviVel.Common.Basic;
using AlviVel.Common.DataGeneration.Factories.Basic;
using AlviVel.Common.DataGeneration.Factories.DataTransfer;
using AlviVel.Common.DataGeneration.Testing;
using AlviVel.Common.DataTransfer;
using AlviVel.Common.Support.DataTransfer;

namespace AlviVel.Common.DataGeneration.Factories
{
    public static class DataTransferPackageFactory
    {
        /// <summary>
        /// Accepts any reference type and serialises with
        /// SerialisationFactory.NewtonsoftSerialiser, which is created afresh on each call.
        /// </summary>
        public static DataPackage For<T>(T obj)
            where T : class
        {
            return DataPackage.Create(obj, SerialisationFactory.NewtonsoftSerialiser);
        }

        public static DataPackage WithSingleTestClass =>
            For(new TestClass());

        public static DataPackage Membership =>
            For(WebMembershipBasicFactory.BeyondMinimumTerm);

        public static DataPackage Acknowledge =>
            For(AcknowledgeFactory.Received);
    }
}
