/*
 * Event argument types for the formatting bar. Two of them carry the name of a changed property,
 * and the third carries the font size before and after an auto-fit change.
 */
using System;

namespace DYMO.WPFCommon.Controls.FormattingBarControls
{
    public class OnTextFormattingModelChanged : EventArgs
    {
        public string propertyName
        {
            get;
            set;
        }

        /// <summary>
        /// Chains to the named constructor, so propertyName is an empty string rather than null
        /// after default construction.
        /// </summary>
        public OnTextFormattingModelChanged()
            : this(string.Empty)
        {
        }

        public OnTextFormattingModelChanged(string _PropertyName)
        {
            propertyName = _PropertyName;
        }
    }

    public class OnAutoLayoutChanged : EventArgs
    {
        public string propertyName
        {
            get;
            set;
        }

        public OnAutoLayoutChanged()
            : this(string.Empty)
        {
        }

        public OnAutoLayoutChanged(string _PropertyName)
        {
            propertyName = _PropertyName;
        }
    }

    public class OnIsAutoFitChangedEvent : EventArgs
    {
        public double oldFontSize
        {
            get;
            set;
        }

        public double newFontSize
        {
            get;
            set;
        }

        public OnIsAutoFitChangedEvent(double oldfontsize, double newfontsize)
        {
            oldFontSize = oldfontsize;
            newFontSize = newfontsize;
        }
    }
}
