/*
 * Exception type with empty and message constructors forwarded to Exception.
 */
using System;

namespace Obmevan.SmartSuite.SL.Exceptions
{
    public class BadRequestException : Exception
    {
        public BadRequestException() : base() { }
        public BadRequestException(string message) : base(message) { }
    }
}
