/*
 * Plain exception type whose two constructors pass nothing or a message to Exception.
 */
using System;

namespace Obmevan.SmartSuite.SL.Exceptions
{
    public class ApplicationVersionLowException : Exception
    {
        public ApplicationVersionLowException() : base() { }

        public ApplicationVersionLowException(string message) : base(message) { }
    }
}
