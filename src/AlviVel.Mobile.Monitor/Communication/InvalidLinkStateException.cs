/*
 * Exception whose message appends the link state, as in "message, Link State: X".
 */
using System;

namespace AlviVel.Mobile.Monitor.Communication
{
    internal class InvalidLinkStateException : Exception
    {
        public InvalidLinkStateException(string message, LinkState linkState) : base($"{message}, Link State: {linkState}")
        {
        }
    }
}
