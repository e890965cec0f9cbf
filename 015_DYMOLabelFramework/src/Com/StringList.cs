/*
 * Exposes a read-only, indexable list of strings to COM. The constructor copies the given
 * sequence, so the list is a snapshot that later changes to the source do not affect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [Guid("08F5B0B6-455E-4249-997E-B21B1AA44D04")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class StringList : IStringList
    {
        readonly List<String> _list;

        internal StringList(IEnumerable<String> list)
        {
            _list = new List<String>(list);
        }

        #region IStringList impl

        public IEnumerator GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// An index below 0 or at or past Count throws ArgumentOutOfRangeException from the list.
        /// </summary>
        public String this[int index]
        {
            get { return _list[index]; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        #endregion
    }

}
