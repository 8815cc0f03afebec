/*
 * Builds Acknowledge test values, either for a supplied RequestInfo or for a freshly received
 * request.
 */
using AlviVel.Common.Support.DataTransfer;

namespace AlviVel.Common.DataGeneration.Factories.DataTransfer
{
    public static class AcknowledgeFactory
    {
        public static Acknowledge For(RequestInfo info) => new Acknowledge(info);

        public static Acknowledge Received => new Acknowledge(RequestInfoFactory.Received);
    }
}
