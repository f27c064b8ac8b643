/*
 * Computes an HMAC-SHA256 of a UTF-8 string and returns it as lowercase hex without separators,
 * keyed by the given ASCII key or a built-in default.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace Obmevan.SMA.Services.Helpers
{
	public static class SecurityHelper
    {
        private static readonly byte[] DefaultSecurityKey = Encoding.ASCII.GetBytes("YOUR_DEFAULT_SECURITY_KEY");

        /// <summary>
        /// A null, empty or whitespace-only key falls back to DefaultSecurityKey, and the 32-byte
        /// digest becomes 64 hex characters once BitConverter's dashes are removed.
        /// </summary>
        public static string GetHmacSha256Hash(string baseStr, string key = null) => BitConverter.ToString(new HMACSHA256(string.IsNullOrWhiteSpace(key) ? DefaultSecurityKey : Encoding.ASCII.GetBytes(key)).ComputeHash(Encoding.UTF8.GetBytes(baseStr))).Replace("-", string.Empty).ToLower();
    }
}
