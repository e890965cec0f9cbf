using System;
using System.Collections.Generic;

namespace DYMO.CALROREX
{
    /// <summary>
    /// The sequence helper of DYMO.Common.FP that 009 calls and 018 lacks.
    /// </summary>
    public static class FPExtensions
    {
        /// <summary>
        /// Applies action to every element that matches pred.
        /// </summary>
        public static void Mapply<T>(this IEnumerable<T> seq, Action<T> action, Predicate<T> pred)
        {
            foreach (T item in seq)
            {
                if (pred(item))
                {
                    action(item);
                }
            }
        }
    }
}
