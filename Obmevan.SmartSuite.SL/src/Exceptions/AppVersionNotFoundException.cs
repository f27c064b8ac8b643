/*
 * Exception type with an empty constructor and a message constructor, both passing straight to
 * Exception.
 */
using System;

namespace Obmevan.SmartSuite.SL.Exceptions
{
    public class AppVersionNotFoundException : Exception
    {
        public AppVersionNotFoundException() : base() { }
	
        public AppVersionNotFoundException(string message) : base(message) { }
    }
}
