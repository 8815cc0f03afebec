/*
 * Message requesting or reporting a side-menu state change; the status is read-only after
 * construction.
 */
using AlviVel.Mobile.Services.Messaging;

namespace AlviVel.Mobile.Messaging
{

    public class SideMenuMessage : IMessage
    {

        public SideMenuMessage(Status menuStatus)
        {
            PresentationStatus = menuStatus;
        }

        public Status PresentationStatus { get; }

        /// <summary>
        /// Members are numbered by position from 0, so inserting one shifts the value of every
        /// member after it.
        /// </summary>
        public enum Status
        {
            Hide,
            Show,
            Toggle,
            Disable,
            Enable,
            Close,
            Dim,
            DisableGesture,
            EnableGesture,
            NoSideMenu,
            Open,
            OpenToggle,
            Opened,
            RequestToggle,
            Requested,
            RestoreSideMenu
        }
    }
}
