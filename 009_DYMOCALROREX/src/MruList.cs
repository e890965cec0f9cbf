/*
 * Two most-recently-used lists, both keeping the newest item at index 0 and finding items by
 * default equality through List.IndexOf. The generic MruList<T> is capped at MaxCount: adding a
 * new item when full evicts the last one, and Add reports what moved or was dropped. The string
 * MruList has no cap and raises a Reset collection-change event after its edits. MruListConverter
 * turns the string list into one pipe-joined string and back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Collections.Specialized;

using DYMO.Common;

namespace DYMO.CALROREX
{
    public class MruList<T> : IEnumerable<T>
    {
        private readonly List<T> _mruList;
        private readonly int _maxCount;

        public int MaxCount
        {
            get { return _maxCount; }
        }

        /// <summary>
        /// Returns (item, true, 0) when the item is already first and nothing moves. For an item
        /// found at k &gt; 0 it moves the item to the front and returns (item, true, k). A new item
        /// is inserted at the front, returning (evicted item, true, old last index) if the list was
        /// full, else (default, false, -1). For example, with max 3, [a,b,c] plus d gives [d,a,b]
        /// and returns (c, true, 2).
        /// </summary>
        public Triple<T, bool, int> Add(T item)
        {
            var ret = new Triple<T, bool, int>(default(T), false, -1);

            int foundInd = _mruList.IndexOf(item);
            if (foundInd > 0)
            {
                ret = new Triple<T, bool, int>(item, true, foundInd);
                _mruList.RemoveAt(foundInd);
                _mruList.Insert(0, item);
            }
            else if (foundInd < 0)
            {
                if (_mruList.Count == _maxCount)
                {
                    // remove the last item
                    int lastIndex = _mruList.Count - 1;
                    var tmpItem = _mruList[lastIndex];
                    _mruList.RemoveAt(lastIndex);

                    ret = new Triple<T, bool, int>(tmpItem, true, lastIndex);
                }

                _mruList.Insert(0, item);
            }
            else // already the first item
            {
                Debug.Assert(foundInd == 0);
                ret = new Triple<T, bool, int>(item, true, 0);
            }

            return ret;
        }

        /// <summary>
        /// Returns whether the first matching item was removed and the index it had, or (false, -1)
        /// when the item is absent.
        /// </summary>
        public Pair<bool, int> Remove(T item)
        {
            int foundInd = _mruList.IndexOf(item);
            return new Pair<bool, int>(_mruList.Remove(item), foundInd);
        }

        public void Clear()
        {
            _mruList.Clear();
        }

        #region IEnumerable<T> Members

        /// <summary>
        /// Enumerates from most recent to least recent.
        /// </summary>
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return _mruList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return ((IEnumerable<T>)this).GetEnumerator();
        }

        #endregion IEnumerable

        #region Constructors

        public MruList(int maxCount)
        {
            _maxCount = maxCount;
            _mruList = new List<T>();
        }

        /// <summary>
        /// this creates an MruList from an existing list, removes items 
        /// beyond maximum count
        /// </summary>
        public MruList(int maxCount, IEnumerable<T> list)
        {
            _maxCount = maxCount;
            _mruList = new List<T>(list);
            // For example, 25 items with max 20 drop the five items from index 20 on, keeping the
            // 20 most recent.
            if (_mruList.Count > _maxCount)
                _mruList.RemoveRange(_maxCount, _mruList.Count - _maxCount);
        }

        /// <summary>
        /// Builds a new internal list from the other list's items and keeps its cap.
        /// </summary>
        public MruList(MruList<T> other) : this(other._maxCount, other)
        {
        }

        #endregion Constructors
    }

    /// <summary>
    /// Unlike MruList&lt;T&gt; this list has no cap. Add notifies even when the item is already
    /// first and nothing moves.
    /// </summary>
    [TypeConverter(typeof(MruListConverter))]
    public class MruList : IEnumerable<string>, INotifyCollectionChanged
    {
        private readonly List<string> _mruList;

        public void Add(string item)
        {
            int foundInd = _mruList.IndexOf(item);
            if (foundInd > 0)
            {
                _mruList.Remove(item);
                _mruList.Insert(0, item);
            }
            else if (foundInd < 0)
            {
                _mruList.Insert(0, item);
            }

            NotifyCollectionChanged();
        }

        /// <summary>
        /// Removes every equal entry and raises the event only if something was removed.
        /// </summary>
        public void Delete(string item)
        {
            var numRemoved = _mruList.RemoveAll(s => s == item);
            if (numRemoved > 0)
                NotifyCollectionChanged();
        }

        public void Clear()
        {
            _mruList.Clear();
            NotifyCollectionChanged();
        }

        #region IEnumerable<string> Members

        IEnumerator<string> IEnumerable<string>.GetEnumerator()
        {
            return _mruList.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        public System.Collections.IEnumerator GetEnumerator()
        {
            return ((IEnumerable<string>)this).GetEnumerator();
        }

        #endregion IEnumerable

        #region INotifyCollectionChanged Members

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        void NotifyCollectionChanged()
        {
            // Reset tells listeners to reread the whole list rather than apply a single change.
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(
                    NotifyCollectionChangedAction.Reset));
        }

        #endregion

        #region Constructors

        public MruList()
        {
            _mruList = new List<string>();
        }

        /// <summary>
        /// Null and empty entries are dropped, including the trailing empty piece the converter's
        /// final separator produces. Duplicates are kept.
        /// </summary>
        internal MruList(IEnumerable<string> list)
        {
            _mruList = new List<string>(list);
            _mruList.RemoveAll(s => string.IsNullOrEmpty(s));
        }

        #endregion Constructors
    }

    public class MruListConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Each item is followed by a pipe, so [a,b] becomes a|b| and an empty list becomes an
        /// empty string.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var mruList = value as MruList;
                var sb = new StringBuilder();
                foreach (string item in mruList)
                {
                    sb.Append(item);
                    sb.Append("|");
                }
                return sb.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context,
            System.Globalization.CultureInfo culture, object value)
        {
            // The text nil or a non-string value gives an empty list. For example, a|b| splits
            // into a, b and an empty piece, and the constructor then drops the empty piece.
            var savedList = value as string;
            if (savedList != null && savedList != "nil")
                return new MruList(savedList.Split('|'));
            else
                return new MruList();
        }
    }
}
