/*
 * Records only an id and the two traceable timestamps and passes them to the Steps constructor;
 * the result is what DogBuilder.WithSteps takes.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Evolution;
using AlviVel.Common.Interfaces.Timestamp;
using System;


namespace AlviVel.Common.DataGeneration.Builders.Domain
{
    public class StepsBuilder : IBuilder<Steps>
    {
        private Guid _id;
        private ITraceableTimestamp _created;
        private ITraceableTimestamp _modified;

        public StepsBuilder WithId(Guid id)
        {
            _id = id;
            return this;
        }

        public StepsBuilder WithCreated(ITraceableTimestamp created)
        {
            _created = created;
            return this;
        }

        public StepsBuilder WithModified(ITraceableTimestamp modified)
        {
            _modified = modified;
            return this;
        }

        /// <summary>
        /// An unset id stays Guid.Empty and unset timestamps stay null.
        /// </summary>
        public Steps Build()
            => new Steps(_id, _created, _modified);
    }
}
