/*
 * Exception type that carries only a message and is visible only inside this assembly.
 */
using System;

namespace AlviVel.Sdk.Auth
{
    internal class AuthRequestException : Exception
    {
        public AuthRequestException(string message) : base(message)
        {
        }
    }
}
