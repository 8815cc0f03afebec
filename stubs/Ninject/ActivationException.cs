// Stand-in for the Ninject package: the error raised when a service cannot be built.
using System;

namespace Ninject
{
    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message)
        {
        }
    }
}
