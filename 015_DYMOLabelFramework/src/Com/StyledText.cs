/*
 * Exposes framework styled text to COM and converts COM styled text back into the framework type.
 * The constructor keeps the framework object for Text and enumeration and copies its blocks into a
 * list for BlockCount and the indexer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [Guid("ECB45612-A7E9-4863-989B-07E15602A66B")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class StyledText : IStyledText
    {
        readonly DYMO.Label.Framework.IStyledText _styledText;
        readonly List<IStyledTextBlock> _blocks;

        internal StyledText(DYMO.Label.Framework.IStyledText styledText)
        {
            _styledText = styledText;
            // The framework styled text is enumerated once here; later block reads use this copy.
            _blocks = new List<IStyledTextBlock>(styledText);
        }

        /// <summary>
        /// Cast throws InvalidCastException when an enumerated item is not an IStyledTextBlock; the
        /// blocks go into a new framework StyledText.
        /// </summary>
        internal static DYMO.Label.Framework.IStyledText ToStyledText(IStyledText styledText)
        {
            return new DYMO.Label.Framework.StyledText(styledText.Cast<IStyledTextBlock>());
        }

        #region IStyledText impl

        IEnumerator IEnumerable.GetEnumerator()
        {
            // Enumerates the wrapped object directly rather than the copied list.
            return _styledText.GetEnumerator();
        }

        public int BlockCount
        {
            get { return _blocks.Count; }
        }

        public IStyledTextBlock this[int index]
        {
            get { return _blocks[index]; }
        }

        public string Text
        {
            get { return _styledText.Text; }
        }

        #endregion
    }

}
