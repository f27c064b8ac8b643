// Stands for the Java.Lang part of Mono.Android: the Java peer base class, Throwable and Long.Decode.
using System;
using System.Globalization;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// This stub frees nothing, whereas Mono.Android's Java.Lang.Object releases the handle to
        /// its Java peer when disposed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Throwable : System.Exception
    {
        public Throwable(string message = null, System.Exception inner = null) : base(message, inner)
        {
        }

        public void PrintStackTrace() => Console.Error.WriteLine(this);
    }

    public class Exception : Throwable
    {
        public Exception(string message = null, System.Exception inner = null) : base(message, inner)
        {
        }
    }

    public class NumberFormatException : Exception
    {
        public NumberFormatException(string message) : base(message)
        {
        }
    }

    public sealed class Long : Object
    {
        private readonly long _value;

        public Long(long value) => _value = value;

        public static explicit operator long(Long value) => value._value;

        /// <summary>Java's Long.decode: optional sign, then 0x/0X/# for hex, a leading 0 for octal, else decimal.</summary>
        public static Long Decode(string text)
        {
            var s = text ?? string.Empty;
            var negative = s.StartsWith("-");
            if (negative || s.StartsWith("+"))
                s = s.Substring(1);
            var radix = 10;
            if (s.StartsWith("0x") || s.StartsWith("0X")) { radix = 16; s = s.Substring(2); }
            else if (s.StartsWith("#")) { radix = 16; s = s.Substring(1); }
            else if (s.Length > 1 && s.StartsWith("0")) { radix = 8; s = s.Substring(1); }
            try
            {
                if (s.Length == 0 || s.StartsWith("-") || s.StartsWith("+"))
                    throw new FormatException();
                var magnitude = radix == 16 ? ulong.Parse(s, NumberStyles.AllowHexSpecifier)
                    : radix == 8 ? Convert.ToUInt64(s, 8) : ulong.Parse(s, NumberStyles.None);
                if (magnitude > (ulong)long.MaxValue + (negative ? 1UL : 0UL))
                    throw new OverflowException();
                return new Long(negative ? (long)(0UL - magnitude) : (long)magnitude);
            }
            catch (System.Exception)
            {
                throw new NumberFormatException("For input string: \"" + text + "\"");
            }
        }
    }
}
