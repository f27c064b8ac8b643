/*
 * Exception that passes its caller-supplied message straight to the base Exception.
 */
using System;

namespace Obmevan.SMA.Core.Exceptions
{
    public class UnexpectedErrorException : Exception
    {
        public UnexpectedErrorException(string message) : base(message)
        {

        }
    }
}
