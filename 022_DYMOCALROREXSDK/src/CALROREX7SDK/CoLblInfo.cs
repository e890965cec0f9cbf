/*
 * Reports the size and state of the current label for the low-level SDK. It reads the label,
 * printer, flow direction, zoom and shadow settings held on the parent object and its high-level
 * SDK object. Paper sizes come from the current printer's die-cut paper list, looked up by the
 * label's paper name. Label and bitmap sizes come from template visuals that are rendered on first
 * read and cached in fields shared by the width and height readers. Label and paper measures are
 * scaled by 15 and rounded; bitmap measures are scaled by the zoom percentage and rounded up.
 */
using System;
using DYMO.CALROREX.Runtime;
using System.Windows.Media;
using System.Windows;
using DYMO.SmartPaste;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    internal class CoLblInfo : ISDKLblInfo
    {
        /// <summary>
        /// Source of all state read here; set once in the constructor.
        /// </summary>
        LowLevelSDKImpl _parentObj = null;

        internal CoLblInfo(LowLevelSDKImpl parentObj)
        {
            _parentObj = parentObj;
        }

        /// <summary>
        /// The label visual is rendered without the shadow argument and kept apart from the bitmap
        /// visual, so label sizes and bitmap sizes can differ.
        /// </summary>
        DrawingVisual _labelVisaul = null;
        DrawingVisual _bitmapVisual = null;

        #region ISDKLblInfo Members

        public String LabelName
        {
            get
            {
                // Returns an empty string when no label is loaded.
                if (_parentObj._highLevelSDKImpl._currentLabel.Label != null)
                {
                    return _parentObj._highLevelSDKImpl._currentLabel.CALROREX7LabelType.UserFriendlyName;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        public String PaperName
        {
            get
            {
                if (_parentObj._highLevelSDKImpl._currentLabel.Label != null)
                {
                    // A paper name exists only when the label info is die-cut label info; any
                    // other info type gives an empty string, the same as having no label.
                    DieCutLabelInfo dieCutLabelInfo = ((DYMO.CALROREX.Runtime.Label)_parentObj._highLevelSDKImpl._currentLabel.Label).Info as DieCutLabelInfo;
                    if (dieCutLabelInfo != null)
                    {
                        return dieCutLabelInfo.PaperName;
                    }
                }
                return String.Empty;
            }
        }

        public Int32 PaperWidth
        {
            get
            {
                if (_parentObj._highLevelSDKImpl._currentPrinter != null)
                {
                    // Example: a paper 100 units wide reads back as 1500. With no printer selected
                    // the result is 0.
                    return Convert.ToInt32(Math.Round(_parentObj._highLevelSDKImpl._currentPrinter.Printer.DieCutPapers[this.PaperName].Size.Width * 15));
                }
                else
                {
                    return 0;
                }
            }
        }

        public Int32 PaperHeight
        {
            get
            {
                if (_parentObj._highLevelSDKImpl._currentPrinter != null)
                {
                    return Convert.ToInt32(Math.Round(_parentObj._highLevelSDKImpl._currentPrinter.Printer.DieCutPapers[this.PaperName].Size.Height * 15));
                }
                else
                {
                    return 0;
                }
            }
        }

        public Int32 BitmapWidth
        {
            get
            {
                if (_bitmapVisual == null)
                {
                    // Rendered once on first read, passing 5 as the last argument when the
                    // parent's shadow flag is on and 0 otherwise. BitmapHeight fills the same
                    // field, so whichever is read first builds the visual for both.
                    _bitmapVisual = LabelTemplateUtils.GetLabelTemplateVisual(
                        (DYMO.CALROREX.Runtime.Label)_parentObj._highLevelSDKImpl._currentLabel.Label,
                        _parentObj._highLevelSDKImpl._currentPrinter,
                        _parentObj._highLevelSDKImpl._flowDirection,
                        false,
                        0.0,
                        _parentObj._shadow ? 5 : 0);
                }
                if (_bitmapVisual != null)
                {
                    // Zoom is a percentage: bounds 200 wide at zoom 150 give 200 × 1.5 = 300.
                    // Bounds 200.4 wide give 300.6, which rounds up to 301.
                    return Convert.ToInt32(Math.Ceiling(_bitmapVisual.Drawing.Bounds.Size.Width * (_parentObj._zoom / 100.0)));
                }
                else
                {
                    return 0;
                }
            }
        }

        public Int32 BitmapHeight
        {
            get
            {
                if (_bitmapVisual == null)
                {
                    _bitmapVisual = LabelTemplateUtils.GetLabelTemplateVisual(
                        (DYMO.CALROREX.Runtime.Label)_parentObj._highLevelSDKImpl._currentLabel.Label,
                        _parentObj._highLevelSDKImpl._currentPrinter,
                        _parentObj._highLevelSDKImpl._flowDirection,
                        false,
                        0.0,
                        _parentObj._shadow ? 5 : 0);
                }
                if (_bitmapVisual != null)
                {
                    // Same zoom scaling as BitmapWidth, rounded up so any fractional remainder
                    // counts as one more whole unit.
                    return Convert.ToInt32(Math.Ceiling(_bitmapVisual.Drawing.Bounds.Size.Height * (_parentObj._zoom / 100.0)));
                }
                else
                {
                    return 0;
                }
            }
        }

        public Int32 LabelCount
        {
            // Always reports a single label.
            get { return 1; }
        }

        public Int32 LabelWidth
        {
            get
            {
                if (_labelVisaul == null)
                {
                    // Shares this cache with LabelHeight. It passes 0.0 where the bitmap visual
                    // passes the shadow amount.
                    _labelVisaul = LabelTemplateUtils.GetLabelTemplateVisual(
                        (DYMO.CALROREX.Runtime.Label)_parentObj._highLevelSDKImpl._currentLabel.Label,
                        _parentObj._highLevelSDKImpl._currentPrinter,
                        _parentObj._highLevelSDKImpl._flowDirection,
                        false,
                        0.0,
                        0.0);
                }
                if (_labelVisaul != null)
                {
                    // Math.Round rounds halves to even: bounds 2.5 wide give 37.5, which becomes
                    // 38, and 2.3 wide give 34.5, which becomes 34.
                    return Convert.ToInt32(Math.Round(_labelVisaul.Drawing.Bounds.Size.Width * 15));
                }
                else
                {
                    return 0;
                }
            }
        }

        public Int32 LabelHeight
        {
            get
            {
                if (_labelVisaul == null)
                {
                    _labelVisaul = LabelTemplateUtils.GetLabelTemplateVisual(
                        (DYMO.CALROREX.Runtime.Label)_parentObj._highLevelSDKImpl._currentLabel.Label,
                        _parentObj._highLevelSDKImpl._currentPrinter,
                        _parentObj._highLevelSDKImpl._flowDirection,
                        false,
                        0.0,
                        0.0);
                }
                if (_labelVisaul != null)
                {
                    return Convert.ToInt32(Math.Round(_labelVisaul.Drawing.Bounds.Size.Height * 15));
                }
                else
                {
                    return 0;
                }
            }
        }

        public Boolean Modified
        {
            get
            {
                // Returns false when there is no current label; otherwise returns the label's own
                // modified flag.
                return (_parentObj._highLevelSDKImpl._currentLabel != null && _parentObj._highLevelSDKImpl._currentLabel.IsModified);
            }
        }

        #endregion
    }
}
