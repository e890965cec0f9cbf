/*
 * Keeps an ordered, observable list of ObjectInfo entries and relays each entry's PropertyChanged
 * to subscribers of CollectionItemChanged. The insert, set, remove and clear overrides attach or
 * detach one shared handler, so only items currently held forward their changes. Lookups find an
 * entry by its label object's name or by reference identity, and equality compares entry bounds
 * position by position.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static DYMO.CALROREX.Runtime.DieCutLabel;

namespace DYMO.CALROREX.Runtime
{
    public class DieCutObjectInfoCollection : ObservableCollection<ObjectInfo>, IEquatable<DieCutObjectInfoCollection>
    {
        public delegate void InfoItemChangedHandler(object sender, PropertyChangedEventArgs e);
        /// <summary>
        /// Backing delegate for CollectionItemChanged, read by item_PropertyChanged on every
        /// forwarded change.
        /// </summary>
        private InfoItemChangedHandler co;
        /// <summary>
        /// One handler instance is reused for every item, so each -= finds the same delegate that
        /// += attached.
        /// </summary>
        private PropertyChangedEventHandler _handler;
        public event InfoItemChangedHandler CollectionItemChanged
        {
            add
            {
                InfoItemChangedHandler orig;
                InfoItemChangedHandler comp;
                // Retries until no other thread replaced co between reading it and swapping in the
                // combined delegate.
                do
                {
                    orig = this.co;
                    comp = (InfoItemChangedHandler)Delegate.Combine(orig, value);
                }
                while (orig != 
                    System.Threading.Interlocked.CompareExchange<InfoItemChangedHandler>(ref co,
                    comp, orig));
            }
            remove
            {
                InfoItemChangedHandler orig;
                InfoItemChangedHandler comp;
                // Same compare-and-swap loop as add, but built with Delegate.Remove.
                do
                {
                    orig = co;
                    comp = (InfoItemChangedHandler)Delegate.Remove(orig, value);
                }
                while (orig != 
                    System.Threading.Interlocked.CompareExchange<InfoItemChangedHandler>(ref co,
                    comp, orig));
            }
        }
        public DieCutObjectInfoCollection() : base()
        {
            _handler = new PropertyChangedEventHandler(item_PropertyChanged);
        }
        protected override void InsertItem(int index, DieCutLabel.ObjectInfo item)
        {
            item.PropertyChanged += _handler;
            base.InsertItem(index, item);
        }
        protected override void ClearItems()        
        {
            // Every item is detached before the base clear drops them, since clearing raises no
            // per-item removal.
            foreach(ObjectInfo item in this)
            {
                item.PropertyChanged -= _handler;
            }
            base.ClearItems();
        }
        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= _handler;
            base.RemoveItem(index);
        }
        protected override void SetItem(int index, DieCutLabel.ObjectInfo item)
        {
            // The outgoing item is unsubscribed before the new one takes its slot.
            this[index].PropertyChanged -= _handler;
            item.PropertyChanged += _handler;
            base.SetItem(index, item);
        }
        
        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // With no subscribers the change is dropped.
            if(co != null)
            {
                co.Invoke(sender, e);
            }
        }
        public void RemoveAll(string labelObjectName)
        {
            List<DieCutLabel.ObjectInfo> remove = new List<DieCutLabel.ObjectInfo>();
            foreach (DieCutLabel.ObjectInfo info in this)
            {
                if (info.LabelObject.Name == labelObjectName)
                {
                    remove.Add(info);
                    // The scan stops at the first match, so at most one entry is removed even if
                    // several share the name.
                    break;
                }
            }
            foreach (DieCutLabel.ObjectInfo item in remove)
            {
                // Remove ends in RemoveItem, which unhooks the handler.
                this.Remove(item);
            }
        }
        public int IndexOf(string labelObjectName)
        {
            // Stays -1 when nothing matches, such as on an empty collection; string Equals
            // compares ordinally and case-sensitively.
            int index = -1;
            for (int i = 0; i < Count; i++)
            {
                if (this[i].LabelObject.Name.Equals(labelObjectName))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        public int IndexOf(LabelObject obj)
        {
            int index = -1;
            for (int i = 0; i < Count; i++)
            {
                // Matches only the same instance, not an equal-looking object.
                if (ReferenceEquals(this[i].LabelObject, obj))
                {
                    index = i;
                    break;
                }
            }
            return index;
        }
        public bool Equals(DieCutObjectInfoCollection other)
        {
            bool res = false;
            // Only count and Bounds are compared: two one-item collections whose items share
            // Bounds are equal even if other properties differ.
            if (this.Count == other.Count)
            {
                res = true;
                for (int i = 0; i < this.Count; i++)
                {
                    if (!this[i].Bounds.Equals(other[i].Bounds))
                    {
                        res = false;
                        break;
                    }
                }
            }
            return res;
        }
    }
}
