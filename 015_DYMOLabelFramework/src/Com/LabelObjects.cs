/*
 * Presents a read-only, indexable collection of COM label objects. The constructor copies the
 * given sequence into its own list, so the collection is a snapshot and later changes to the
 * source are not seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [Guid("72E761F3-7954-4a5d-A86E-AB6ABD1485AB")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class LabelObjects : ILabelObjects
    {
        private readonly List<ILabelObject> _labelObjects;

        internal LabelObjects(IEnumerable<ILabelObject> labelObjects)
        {
            // Copying enumerates the source once, here, rather than on each access.
            _labelObjects = new List<ILabelObject>(labelObjects);
        }

        #region ILabelObjects impl

        public IEnumerator GetEnumerator()
        {
            return _labelObjects.GetEnumerator();
        }

        public int Count
        {
            get { return _labelObjects.Count; }
        }

        public ILabelObject this[int index]
        {
            get { return _labelObjects[index]; }
        }

        public ILabelObject GetObjectByName(string objectName)
        {
            // Find returns the first object whose Name equals objectName, or null when none
            // matches; with duplicate names only the first is ever returned.
            return _labelObjects.Find(o=>o.Name==objectName);
        }

        /// <summary>
        /// Same as the indexer; an index below 0 or at or past Count throws
        /// ArgumentOutOfRangeException from the list.
        /// </summary>
        public ILabelObject GetObjectByIndex(int index)
        {
            return this[index];
        }

        #endregion
    }
}
