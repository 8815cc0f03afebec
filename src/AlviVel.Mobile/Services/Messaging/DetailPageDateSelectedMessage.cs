using AlviVel.Common.Time;
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging
{
    /// <summary>
    /// This message is sent when the user wants to view a different date
    /// in the 'DetailPage'
    /// </summary>
    public class DetailPageDateSelectedMessage : IMessage
    {
        /// <summary>
        /// This is the date the detail page should switch to.
        /// </summary>
        public Date RequestedDate { get; set; }

        public DetailPageDateSelectedMessage(Date requestedDate) => RequestedDate = requestedDate;
    }
}
