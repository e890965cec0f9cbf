using System;
using System.Collections.Generic;

namespace DYMO.Common
{
    /// <summary>
    /// Functional helpers over sequences. Map, Filter, Fold and FoldAcc are also extension
    /// methods; Map and Filter return lists built at the call.
    /// </summary>
    public static class FP
    {
        public delegate void AccProc<T, TAcc>(T item, TAcc acc);

        /// <summary>
        /// First item matching the predicate with its index, or default(T) and -1 when none does.
        /// </summary>
        public static Pair<T, int> Find<T>(IEnumerable<T> seq, Predicate<T> pred)
        {
            int index = 0;
            foreach (T item in seq)
            {
                if (pred(item))
                    return new Pair<T, int>(item, index);
                ++index;
            }
            return new Pair<T, int>(default(T), -1);
        }

        public static bool Exists<T>(IEnumerable<T> seq, Predicate<T> pred)
        {
            return Find(seq, pred).Second >= 0;
        }

        public static bool Exists<T>(IEnumerable<T> seq, T value)
        {
            return Exists(seq, item => EqualityComparer<T>.Default.Equals(item, value));
        }

        /// <summary>
        /// First item, or default(T) for an empty sequence.
        /// </summary>
        public static T First<T>(IEnumerable<T> seq)
        {
            foreach (T item in seq)
                return item;
            return default(T);
        }

        public static int Count<T>(IEnumerable<T> seq)
        {
            return Count(seq, item => true);
        }

        public static int Count<T>(IEnumerable<T> seq, Predicate<T> pred)
        {
            int count = 0;
            foreach (T item in seq)
                if (pred(item))
                    ++count;
            return count;
        }

        public static IEnumerable<T> Skip<T>(IEnumerable<T> seq, int count)
        {
            foreach (T item in seq)
                if (count-- <= 0)
                    yield return item;
        }

        public static IEnumerable<TResult> Map<T, TResult>(this IEnumerable<T> seq, Func<T, TResult> func)
        {
            List<TResult> result = new List<TResult>();
            foreach (T item in seq)
                result.Add(func(item));
            return result;
        }

        public static IEnumerable<T> Filter<T>(this IEnumerable<T> seq, Predicate<T> pred)
        {
            List<T> result = new List<T>();
            foreach (T item in seq)
                if (pred(item))
                    result.Add(item);
            return result;
        }

        /// <summary>
        /// Passes each item with the value so far to func and returns the last value.
        /// </summary>
        public static TAcc Fold<T, TAcc>(this IEnumerable<T> seq, Func<T, TAcc, TAcc> func, TAcc init)
        {
            TAcc value = init;
            foreach (T item in seq)
                value = func(item, value);
            return value;
        }

        /// <summary>
        /// Hands each item to proc with one accumulator object and returns that object.
        /// </summary>
        public static TAcc FoldAcc<T, TAcc>(this IEnumerable<T> seq, AccProc<T, TAcc> proc, TAcc acc)
        {
            foreach (T item in seq)
                proc(item, acc);
            return acc;
        }
    }

    /// <summary>
    /// Value conversion of the loosely typed values held in TDictionary.
    /// </summary>
    public static class VC
    {
        public static string AsString(object value) { return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); }
        public static int AsInt32(object value) { return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture); }
        public static char AsChar(object value) { return Convert.ToChar(value, System.Globalization.CultureInfo.InvariantCulture); }
        public static bool AsBool(object value) { return Convert.ToBoolean(value, System.Globalization.CultureInfo.InvariantCulture); }
        public static float AsFloat(object value) { return Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture); }
        public static double AsDouble(object value) { return Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture); }
    }
}
