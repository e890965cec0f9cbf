// Stand-in for Foundation of .NET for macOS: NSObject and the strings, data, arrays, dictionaries,
// errors and locale that the Mac build reads. Objects are managed values here (no Objective-C runtime).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Foundation
{
    public class NSObject
    {
    }

    public class NSString : NSObject
    {
        private readonly string _value;

        /// <summary>
        /// A null string becomes empty in this stub, where .NET for macOS throws
        /// ArgumentNullException.
        /// </summary>
        public NSString(string value) { _value = value ?? string.Empty; }

        public override string ToString() => _value;
        public override bool Equals(object obj) => obj is NSString other && other._value == _value;
        public override int GetHashCode() => _value.GetHashCode();
    }

    public class NSData : NSObject
    {
        private readonly byte[] _bytes;

        public NSData(byte[] bytes) { _bytes = bytes ?? new byte[0]; }

        public byte[] ToArray() => (byte[])_bytes.Clone();
    }

    public class NSArray : NSObject
    {
        private readonly NSObject[] _items;

        public NSArray(params NSObject[] items) { _items = items ?? new NSObject[0]; }

        public T[] ToArray<T>() where T : class => _items.OfType<T>().ToArray();
    }

    public class NSDictionary : NSObject
    {
        private readonly Dictionary<NSObject, NSObject> _items = new Dictionary<NSObject, NSObject>();

        public NSDictionary(IDictionary<NSObject, NSObject> items)
        {
            foreach (var item in items)
                _items[item.Key] = item.Value;
        }

        public NSObject this[NSObject key] => _items.TryGetValue(key, out var value) ? value : null;

        public bool ContainsKey(NSObject key) => _items.ContainsKey(key);
    }

    public class NSError : NSObject
    {
        public NSError(NSString domain, nint code)
        {
            Domain = domain?.ToString();
            Code = code;
        }

        public string Domain { get; }

        public nint Code { get; }

        public override string ToString() => "Error Domain=" + Domain + " Code=" + Code;
    }

    public class NSErrorException : Exception
    {
        public NSErrorException(NSError error) : base(error?.ToString())
        {
            Error = error;
        }

        public NSError Error { get; }

        public nint Code => Error?.Code ?? 0;
    }

    public class NSLocale : NSObject
    {
        private readonly CultureInfo _culture;

        private NSLocale(CultureInfo culture) { _culture = culture; }

        public static NSLocale CurrentLocale => new NSLocale(CultureInfo.CurrentCulture);

        /// <summary>The region of the current culture; null for a culture without one.</summary>
        public string CountryCode
        {
            get
            {
                try { return new RegionInfo(_culture.Name).TwoLetterISORegionName; }
                catch (ArgumentException) { return null; }
            }
        }
    }
}
