// Stands in for the Xamarin.Essentials exceptions the app catches.
using System;

namespace Xamarin.Essentials
{
    /// <summary>A device feature this device does not have.</summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    /// <summary>A permission the user has not granted.</summary>
    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }
}
