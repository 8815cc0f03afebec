/*
 * A Record of TestClass for tests, defaulting to the default user, a default TestClass and an
 * undefined timestamp.
 */
using Newtonsoft.Json;
using AlviVel.Common.DataGeneration.Factories.Domain;
using AlviVel.Common.DataGeneration.Factories.Testing;
using AlviVel.Common.DataSync.Records;
using AlviVel.Common.Domain;
using AlviVel.Common.Serialisation;
using AlviVel.Common.Time;

namespace AlviVel.Common.DataGeneration.Testing
{
    public class TestRecord : Record<TestClass>
    {
        public TestRecord()
            : this(UserFactory.Default, TestClassFactory.Default, UtcTime.Undefined)
        {
        }

        /// <summary>
        /// Both user and data are dereferenced here, so neither may be null; the type qualifier
        /// comes from the runtime type of data.
        /// </summary>
        [JsonConstructor]
        public TestRecord(User user, TestClass data, UtcTime timestamp)
            : base(user.Id, data, new TypeQualifier(data.GetType()))
        {
        }
    }
}
