/*
 * Builds a Fetch from five plain values: each is stored through a chained With call, and Build
 * passes them in order to the Fetch constructor, with no id or timestamps involved.
 */
using AlviVel.Common.Domain;
using AlviVel.Common.Domain.Fetching;
using AlviVel.Common.Evolution;
using AlviVel.Common.Identification;


namespace AlviVel.Common.DataGeneration.Builders.Domain.Fetching
{
    public class FetchBuilder : IBuilder<Fetch>
    {
        /// <summary>
        /// Three of the five fields are ints; any left unset stays 0, and the builder does not
        /// check that counts are non-negative.
        /// </summary>
        private int _startStamp;
        private int _numberOfActivityBlocks;
        private MonitorStatus _status;
        private int _numberOfStepBlocks;
        private Id<Monitor> _monitorId;

        public FetchBuilder WithStartStamp(int startStamp)
        {
            _startStamp = startStamp;
            return this;
        }

        public FetchBuilder WithNumberOfActivityBlocks(int numberOfActivityBlocks)
        {
            _numberOfActivityBlocks = numberOfActivityBlocks;
            return this;
        }

        public FetchBuilder WithStatus(MonitorStatus status)
        {
            _status = status;
            return this;
        }

        public FetchBuilder WithNumberOfStepBlocks(int numberOfStepBlocks)
        {
            _numberOfStepBlocks = numberOfStepBlocks;
            return this;
        }

        public FetchBuilder WithMonitorId(Id<Monitor> monitorId)
        {
            _monitorId = monitorId;
            return this;
        }

        /// <summary>
        /// _startStamp and the two block counts are all int, so the compiler cannot catch them
        /// being passed in the wrong order.
        /// </summary>
        public Fetch Build()
            => new Fetch(_startStamp, _numberOfActivityBlocks, _status, _numberOfStepBlocks, _monitorId);
    }
}
