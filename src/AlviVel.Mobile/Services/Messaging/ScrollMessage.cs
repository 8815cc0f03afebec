/*
 * Message telling a page where to scroll, held in Where as one of the To targets. Receivers can
 * still change Where.
 */
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging
{
    public class ScrollMessage : IMessage
    {
        public ScrollMessage(To to)
        {
            Where = to;
        }

        public To Where { get; set; }

        public enum To
        {
            Bottom,
            Top,
            Breed,
            ElementFocusedAndCenteredOnScreen,
            SelectedItemInList,
            TopOfPage
        }
    }
}
