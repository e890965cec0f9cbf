/*
 * Keeps an ordered list of map elements and raises collection-change notifications only through
 * AddStatic and ClearCollection. The plain List methods such as Add, Remove and Clear are not
 * overridden, so they change the list without any event. The helper methods find the nearest
 * StaticElement before or after a given one, skipping entries of other element types such as
 * StaticEOL.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using DYMO.WPFCommon.DataSourceClasses;

namespace DYMO.CALROREX.MappingControls
{
    /// <summary>
    /// Mapping Elements Collection
    /// </summary>
    public class ElementsCollection : List<IMapElement>, INotifyCollectionChanged
    {

        #region implementation of INotifyCollectionChanged

        /// <summary>
        /// Notifies container about collection changing
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Add custom element into collection for bindig handling
        /// </summary>
        /// <param name="element">Element object</param>
        public void AddStatic(IMapElement element)
        {
            // The element is stored before the event is raised, so handlers already find it in the
            // list.
            base.Add(element);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, element));
            }
        }

        /// <summary>
        /// Clear collection for bindig handling
        /// </summary>
        public void ClearCollection()
        {
            base.Clear();
            if (CollectionChanged != null)
            {
                // Reset is raised because the removed items are not reported one by one.
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        #endregion

        #region element helper methods

        /// <summary>
        /// Returns null when the element is not in the list, and the element itself when no later
        /// StaticElement exists; for [A, EOL, B], the next of A is B and the next of B is B.
        /// </summary>
        public StaticElement GetNextElement(StaticElement element)
        {
            int index = this.IndexOf(element);
            if (-1 == index)
            {
                return null;
            }
            while (++index < this.Count)
            {
                if (this[index].ElementType == MapElementType.StaticElement)
                {
                    return this[index] as StaticElement;
                }
            }
            return element;
        }

        /// <summary>
        /// Mirrors GetNextElement backwards: for [A, EOL, B], the previous of B is A and the
        /// previous of A is A.
        /// </summary>
        public StaticElement GetPreviousElement(StaticElement element)
        {
            int index = this.IndexOf(element);
            if (-1 == index)
            {
                return null;
            }
            while (--index >= 0)
            {
                if (this[index].ElementType == MapElementType.StaticElement)
                {
                    return this[index] as StaticElement;
                }
            }
            return element;
        }

        #endregion
    }
}
