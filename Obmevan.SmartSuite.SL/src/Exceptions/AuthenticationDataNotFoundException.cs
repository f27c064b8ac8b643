/*
 * Exception type offering an empty and a message constructor that simply call the base Exception.
 */
using System;

namespace Obmevan.SmartSuite.SL.Exceptions
{
    public class AuthenticationDataNotFoundException : Exception
    {
        public AuthenticationDataNotFoundException() : base() { }

        public AuthenticationDataNotFoundException(string message) : base(message) { }
    }
}
