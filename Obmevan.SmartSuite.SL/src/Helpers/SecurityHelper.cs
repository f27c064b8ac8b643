/*
 * Computes a keyed HMAC-SHA256 of a UTF-8 string and returns it as lower-case hex. The key string
 * is ASCII-encoded, and a null, empty or whitespace key falls back to DefaultSecurityKey.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Obmevan.SmartSuite.SL.Helpers
{
    public static class SecurityHelper
    {
        public static string GetHmacSha256Hash(string baseStr, string key = null)
        {
            using (var hmac = new HMACSHA256(string.IsNullOrWhiteSpace(key) ? DefaultSecurityKey : Encoding.ASCII.GetBytes(key)))
            {
                var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(baseStr));
                // BitConverter gives pairs like "A1-0F". Dropping the dashes and lowering gives
                // "a10f", so the 32-byte hash becomes 64 characters.
                return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
            }
        }

        private static readonly byte[] DefaultSecurityKey =
            Encoding.ASCII.GetBytes("<HMAC-SECRET-KEY>");
    }
}
