using System;
using System.Collections.Generic;

namespace Obmevan.SMA.BL.Extensions
{
    /// <summary>
    /// LINQ-style helpers for sequences.
    /// </summary>
    public static class BaseExtensions
    {
        /// <summary>
        /// Returns distinct elements from a sequence by using a specified keySelector to compare values.
        /// </summary>
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source,
            Func<TSource, TKey> keySelector)
        {
            // Keeps the first element for each key, lazily and in source order; later duplicates
            // are skipped.
            var seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                var value = keySelector(element);
                if (seenKeys.Add(value))
                {
                    yield return element;
                }
            }
        }
    }
}
