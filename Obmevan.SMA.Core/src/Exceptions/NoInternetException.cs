/*
 * Exception whose message is always fixed to report a missing Internet connection.
 */
using System;

namespace Obmevan.SMA.Core.Exceptions
{
    public class NoInternetException : Exception
    {
        public NoInternetException() : base("No Internet connection")
        {

        }
    }
}
