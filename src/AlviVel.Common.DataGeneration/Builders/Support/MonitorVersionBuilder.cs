/*
 * Builds a MonitorVersion from a MonitorModelVersion and optional firmware and hardware version
 * strings wrapped in Maybe, passing them in that order on Build.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Shared.Enums;
using AlviVel.Common.Support;
using AlviVel.Maybe;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class MonitorVersionBuilder : IBuilder<MonitorVersion>
    {
        private MonitorModelVersion _model;
        /// <summary>
        /// Firmware and hardware share the type Maybe&lt;string&gt;, so the compiler cannot catch a
        /// swap of their order in the constructor call.
        /// </summary>
        private Maybe<string> _firmware;
        private Maybe<string> _hardware;

        public MonitorVersionBuilder WithModel(MonitorModelVersion model)
        {
            _model = model;
            return this;
        }

        public MonitorVersionBuilder WithFirmware(Maybe<string> firmware)
        {
            _firmware = firmware;
            return this;
        }

        public MonitorVersionBuilder WithHardware(Maybe<string> hardware)
        {
            _hardware = hardware;
            return this;
        }

        public MonitorVersion Build()
        {
            return new MonitorVersion(_model, _firmware, _hardware);
        }
    }
}
