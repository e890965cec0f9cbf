/*
 * Supplies dictionary and list types for loosely typed values, plus a read-only dictionary.
 * TDictionary reads values by key and falls back to a default when the key is absent.
 * ImmutableDictionary keeps a copied list of key-value pairs, answers lookups by scanning that
 * list, and throws NotSupportedException from every member that would change it.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DYMO.Common
{
    public class TDictionary : Dictionary<string, object>
    {
        /// <summary>
        /// Each As* getter returns its type's default ("", 0, '\0', false) for a missing key
        /// instead of throwing KeyNotFoundException; a present value is passed to the matching VC
        /// method.
        /// </summary>
        public string AsString(string key)
        {
            return ContainsKey(key) ? VC.AsString(this[key]) : "";
        }

        public int AsInteger(string key)
        {
            return ContainsKey(key) ? VC.AsInt32(this[key]) : 0;
        }

        public char AsChar(string key)
        {
            return ContainsKey(key) ? VC.AsChar(this[key]) : '\0';
        }

        public bool AsBool(string key)
        {
            return ContainsKey(key) ? VC.AsBool(this[key]) : false;
        }

        public float AsFloat(string key)
        {
            return ContainsKey(key) ? VC.AsFloat(this[key]) : 0;
        }

        public double AsDouble(string key)
        {
            return ContainsKey(key) ? VC.AsDouble(this[key]) : 0;
        }
    } // TDictionary

    public class TArray : List<object>
    {
    } // TArray

    public class MutableDictionary<T> : Dictionary<string, T>
    {
    }

    public class ImmutableDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// The pairs are copied into a list without checking for duplicate keys; when a key
        /// repeats, lookups find the first pair that carries it.
        /// </summary>
        public ImmutableDictionary(IEnumerable<KeyValuePair<TKey, TValue>> dictionary)
        {
            _items = new List<KeyValuePair<TKey, TValue>>(dictionary);
        }

        private ImmutableDictionary()
        {
            _items = new List<KeyValuePair<TKey, TValue>>();
        }

        public bool ContainsKey(TKey key)
        {
            // Lookups are linear scans using the key's own Equals, so their cost grows with the
            // number of pairs and no hashing or custom comparer takes part.
            return _items.Exists(pair => pair.Key.Equals(key));
        }

        public void Add(TKey key, TValue value)
        {
            throw new NotSupportedException();
        }

        public bool Remove(TKey key)
        {
            throw new NotSupportedException();
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            foreach (var pair in _items)
            {
                if (pair.Key.Equals(key))
                {
                    value = pair.Value;
                    return true;
                }
            }
            value = default(TValue);
            return false;
        }

        public TValue this[TKey key]
        {
            get
            {
                TValue value;
                if (TryGetValue(key, out value))
                    return value;
                throw new KeyNotFoundException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Keys and Values build new lists on each call, so changing those lists does not change
        /// the dictionary.
        /// </summary>
        private List<TKey> GetKeys()
        {
            var keys = new List<TKey>(_items.Count);
            foreach (var pair in _items)
                keys.Add(pair.Key);

            return keys;
        }

        public ICollection<TKey> Keys
        {
            get { return GetKeys(); }
        }

        public ICollection<TValue> Values
        {
            get
            {
                return GetValues();
            }
        }

        private List<TValue> GetValues()
        {
            var values = new List<TValue>(_items.Count);
            foreach (var pair in _items)
                values.Add(pair.Value);

            return values;
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Matches only when both the key and the value equal a stored pair, using
            // KeyValuePair's default equality.
            return _items.Contains(item);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            throw new NotSupportedException();
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public IEnumerator GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<TKey, TValue>>)this).GetEnumerator();
        }

        /// <summary>
        /// Shared empty instance built by the private constructor; its contents cannot change
        /// through its members, so one instance serves every caller of a given type pair.
        /// </summary>
        public static ImmutableDictionary<TKey, TValue> Empty = new ImmutableDictionary<TKey, TValue>();

        private readonly List<KeyValuePair<TKey, TValue>> _items;
    }
}
