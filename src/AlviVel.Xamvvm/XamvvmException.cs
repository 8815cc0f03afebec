using System;

namespace AlviVel.Xamvvm
{
    /// <summary>
    /// Raised when the page factory cannot do what it was asked, for example when no page
    /// implements IBasePage for a page model type.
    /// </summary>
    public class XamvvmException : Exception
    {
        public XamvvmException(string message) : base(message)
        {
        }

        public XamvvmException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
