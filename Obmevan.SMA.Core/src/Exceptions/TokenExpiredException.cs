/*
 * Exception signalling an expired token; it carries only the default base message.
 */
using System;

namespace Obmevan.SMA.Core.Exceptions
{
    public class TokenExpiredException : Exception
    {
        public TokenExpiredException()
        {

        }
    }
}
