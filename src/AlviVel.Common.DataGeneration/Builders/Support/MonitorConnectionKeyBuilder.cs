/*
 * Passes a stored byte array to the MonitorConnectionKey constructor. The builder keeps the
 * caller's reference, so edits to that array affect later builds, and an unset array is null.
 */
using AlviVel.Common.Evolution;
using AlviVel.Common.Support;

namespace AlviVel.Common.DataGeneration.Builders.Support
{
    public class MonitorConnectionKeyBuilder : IBuilder<MonitorConnectionKey>
    {
        private byte[] _bytes;

        public MonitorConnectionKeyBuilder WithBytes(byte[] bytes)
        {
            _bytes = bytes;
            return this;
        }

        public MonitorConnectionKey Build()
        {
            return new MonitorConnectionKey(_bytes);
        }
    }
}
