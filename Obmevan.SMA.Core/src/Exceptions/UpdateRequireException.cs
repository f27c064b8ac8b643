/*
 * Exception carrying a caller-supplied message, passed unchanged to the base Exception.
 */
using System;

namespace Obmevan.SMA.Core.Exceptions
{
    public class UpdateRequireException : Exception
    {
        public UpdateRequireException(string message) : base(message)
        {

        }
    }
}
