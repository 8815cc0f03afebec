/*
 * Message reporting a chart touch, pan or zoom event, with a status that is read-only and fixed at
 * construction.
 */
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging
{
    public class OxyPlotMessage : IMessage
    {
        public OxyPlotMessage(Status eventStatus)
        {
            EventStatus = eventStatus;
        }

        public Status EventStatus { get; }

        public enum Status
        {
            TouchStart,
            TouchEnd,
            Start,
            PanZoomActivity,
            ZoomOutActivity
        }
    }
}
