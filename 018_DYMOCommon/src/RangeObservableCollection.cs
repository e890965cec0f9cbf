using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace DYMO.Common
{
    /// <summary>
    /// ObservableCollection with added ability to AddRange and RemoveRange to collection,
    /// which results in only one OnCollectionChanged call (with reset reason) instead of calls for each item from range.
    /// Because of this, the View will either receive OnCollectionChanged with reset event once 
    /// or will perform one refresh at the binding to the entire range.
    /// </summary>
    public class RangeObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// When true, every collection-change event is dropped, including those from ordinary Add
        /// or Remove calls made while SuppressNotification is set from outside.
        /// </summary>
        private bool _suppressNotification;

        /// <summary>
        /// Only collection-change events are filtered here; Count and indexer property-change
        /// events still fire for each item.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!this._suppressNotification)
            {
                base.OnCollectionChanged(e);
            }
        }

        private void RemoveItems(IEnumerable<T> range)
        {
            try
            {
                this._suppressNotification = true;

                foreach (T item in range)
                {
                    // Removes only the first equal item; items not in the collection are skipped
                    // without error.
                    base.Remove(item);
                }
            }
            finally
            {
                this._suppressNotification = false;
            }
        }

        private List<T> AddItems(IEnumerable<T> range)
        {
            List<T> list = new List<T>();
            try
            {
                this._suppressNotification = true;

                foreach (T item in range)
                {
                    base.Add(item);
                    list.Add(item);
                }
            }
            finally
            {
                this._suppressNotification = false;
            }
            return list;
        }

        public void RemoveRange(IEnumerable<T> range)
        {
            RemoveItems(range);

            // A Reset is raised even when the range was empty or nothing was removed.
            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            this.OnCollectionChanged(args);
        }

        public void AddRange(IEnumerable<T> range)
        {
            AddItems(range);

            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            this.OnCollectionChanged(args);
        }

        public void ClearAndAddRange(IEnumerable<T> range)
        {
            // Clear's own Reset event is swallowed; AddItems clears the flag in its finally, so
            // the Reset event below is delivered.
            this._suppressNotification = true;
            Clear();

            AddItems(range);

            NotifyCollectionChangedEventArgs args = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset);
            this.OnCollectionChanged(args);
        }

        public bool SuppressNotification
        {
            get
            {
                return this._suppressNotification;
            }
            set
            {
                this._suppressNotification = value;
            }
        }
    }
}
