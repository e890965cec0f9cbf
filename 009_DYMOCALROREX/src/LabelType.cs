/*
 * Wraps a LabelInfo and a paper orientation to supply what a label-type picker shows: preview
 * drawings, a thumbnail, a name, and size text in the user's measurement units. Previews are built
 * by a nested visitor that LabelInfo.Info calls back for die-cut or continuous labels. The full
 * and clipped previews are each built once and then cached. Size text reads
 * Settings.Default.MeasurementUnits every time it is requested, so CultureUpdated raises
 * PropertyChanged for the text properties and bound views read them again. Tape labels are
 * recognised by five fixed ids, and they show a tape width instead of dimensions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DYMO.Common;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Runtime.PrinterSupport;

namespace DYMO.CALROREX
{
    /// <summary>
    ///  Holds all the info needed to draw the graphic and provide a friendly description of the Label Type
    /// </summary>
    public class LabelType : INotifyPropertyChanged 
	{
        readonly LabelInfo _labelInfo;
        readonly PaperOrientation _paperOrientation;
        
        internal LabelType(LabelInfo labelInfo, PaperOrientation paperOrientation)
        {
            _labelInfo = labelInfo;
            _paperOrientation = paperOrientation;
        }

        /// <summary>
        /// Returns the LabelInfo of a LabelType.
        /// </summary>
        public LabelInfo LabelInfo { get { return _labelInfo; } }

        /// <summary>
        /// Returns the user specified PaperOrientation
        /// </summary>
        public PaperOrientation PaperOrientation { get { return _paperOrientation; } }

        /// <summary>
        /// Returns the Drawing that will draw the label type.
        /// </summary>
        public Drawing LabelTypeDrawing
        {
            // The preview is built on first read and then reused. The cache is never cleared,
            // which matches the orientation and label info being readonly.
            get
            {
                if (_labelTypeDrawing == null)
                {
                    var visitor = new LabelTypeDrawingVisitor(this, false);
                    _labelInfo.Info.Visit(visitor);
                    _labelTypeDrawing = visitor.Result;
                }

                return _labelTypeDrawing;
            }
        }

        private Drawing _labelTypeDrawing;

        /// <summary>
        /// Returns the Drawing that will draw the label type, clipped proper to fit in "Label Types" sheet.
        /// </summary>
        public Drawing LabelTypeDrawingClipped
        {
            // This is cached separately from LabelTypeDrawing because the visitor is created with
            // isClipped true and may return a cut-down drawing.
            get
            {
                if (_labelTypeDrawingClipped == null)
                {
                    var visitor = new LabelTypeDrawingVisitor(this, true);
                    _labelInfo.Info.Visit(visitor);
                    _labelTypeDrawingClipped = visitor.Result;
                }

                return _labelTypeDrawingClipped;
            }
        }

        private Drawing _labelTypeDrawingClipped;

        /// <summary>
        /// Receives a callback from LabelInfo.Info.Visit and stores the label shape in Result.
        /// Result stays null until a Visit method has run. The shapes use a white fill, the shared
        /// shadow colour and a shadow depth of zero.
        /// </summary>
        private class LabelTypeDrawingVisitor : ILabelInfoVisitor
        {
            private const double ShadowDepth = 0.0d;
            /// <summary>
            /// Computes to 403.2 drawing units. A preview longer than this along its running
            /// direction is cut off with a wavy edge.
            /// </summary>
            private const double ClipLength = 0.2d * 2016.0d;
            private readonly LabelType _labelType;
            private readonly bool _isClipped;
            private Drawing _result;

            public LabelTypeDrawingVisitor(LabelType labelType, bool isClipped)
            {
                _labelType = labelType;
                _isClipped = isClipped;
            }

            public Drawing Result
            {
                get { return _result; }
            }

            public void VisitDieCutLabelInfo(DieCutLabelInfo labelInfo)
            {
                _result = ApplyClipping(
                    labelInfo.GetLabelShape(_labelType.PaperOrientation,
                                            Colors.White, LabelTemplateUtils.ShadowColor, ShadowDepth),
                                            ClipLength);
            }

            /// <summary>
            /// The continuous shape takes one more length argument than the die-cut shape. The
            /// result then goes through the same clipping step.
            /// </summary>
            public void VisitContinuousLabelInfo(ContinuousLabelInfo labelInfo)
            {
                _result = ApplyClipping(
                    labelInfo.GetLabelShape(_labelType.PaperOrientation,
                                            Colors.White, LabelTemplateUtils.ShadowColor, ShadowDepth, 480.0d),
                                            ClipLength);
            }

            /// <summary>
            /// Returns the drawing unchanged unless ShouldApplyClipping agrees. Otherwise it builds
            /// a closed figure starting at the origin that covers the label up to about clipLength
            /// and ends in an S-shaped cubic Bezier edge. It pushes that figure as a clip on a
            /// DrawingVisual and draws the original inside it. Because the figure starts at (0,0)
            /// rather than at bounds.TopLeft, the drawing is assumed to begin near the origin.
            /// </summary>
            private Drawing ApplyClipping(Drawing drawing, double clipLength)
            {
                if (!ShouldApplyClipping(drawing, clipLength)) return drawing;

                var bounds = drawing.Bounds;
                var visual = new DrawingVisual();
                using (var dc = visual.RenderOpen())
                {
                    var geometry = new StreamGeometry();
                    using (var gc = geometry.Open())
                    {
                        // The figure is filled and closed, so the last point is joined back to the
                        // origin and the shape can serve as a clip region.
                        gc.BeginFigure(new Point(0.0f, 0.0f), true, true);
                        if (_labelType.PaperOrientation == PaperOrientation.Landscape)
                        {
                            // In landscape the label runs along x, and the wave's reach is a
                            // quarter of the height. For a height of 100, waveLength is 25 and
                            // xPoint is 403.2 - 12.5 = 390.7. The control points are then (415.7,
                            // 25) and (365.7, 75), and the curve ends at (390.7, 100).
                            var waveLength = bounds.Height / 4.0d;
                            var xPoint = clipLength - waveLength / 2.0d;
                            var yMax = bounds.Height;

                            gc.LineTo(new Point(xPoint, 0.0f), true, false);
                            gc.BezierTo(new Point(xPoint + waveLength, yMax * 1.0f / 4.0f),
                                        new Point(xPoint - waveLength, yMax * 3.0f / 4.0f),
                                        new Point(xPoint, yMax), true, false);
                            gc.LineTo(new Point(0.0f, yMax), true, false);

                        }
                        else
                        {
                            // In portrait the label runs along y. The path goes along the top edge
                            // and down the right side to yPoint, then curves back to the left
                            // edge. Closing the figure returns it to the origin.
                            var waveLength = bounds.Width / 4.0d;
                            var yPoint = clipLength - waveLength / 2.0d;
                            var xMax = bounds.Width;

                            gc.LineTo(new Point(xMax, 0.0f), true, false);
                            gc.LineTo(new Point(xMax, yPoint), true, false);
                            gc.BezierTo(new Point(xMax * 3.0f / 4.0f, yPoint + waveLength),
                                        new Point(xMax * 1.0f / 4.0f, yPoint - waveLength),
                                        new Point(0.0f, yPoint), true, false);
                        }
                    }

                    // The clip is pushed before DrawDrawing and stays in effect until the context
                    // is disposed, so the whole drawing is cut by it.
                    dc.PushClip(geometry);

                    dc.DrawDrawing(drawing);
                }

                return visual.Drawing;
            }

            /// <summary>
            /// Clipping applies only to the clipped variant, and only when the long side exceeds
            /// clipLength: width in Landscape, height in Portrait. Shorter labels are returned
            /// whole.
            /// </summary>
            private bool ShouldApplyClipping(Drawing drawing, double clipLength)
            {
                var bounds = drawing.Bounds;
                return _isClipped &&
                    ((_labelType._paperOrientation == PaperOrientation.Landscape && bounds.Width > clipLength) ||
                     (_labelType._paperOrientation == PaperOrientation.Portrait && bounds.Height > clipLength));
            }
        }

        /// <summary>
        /// Return an Image for a thumbnail.
        /// </summary>
        public ImageSource ThumbnailResource
        {
            // A new BitmapImage is created on every read, from a relative Uri made from the
            // LabelInfo's resource path.
            get { return new BitmapImage(new Uri(_labelInfo.ThumbnailResource, UriKind.Relative)); }
        }


        /// <summary>
        /// Returns the label type name.
        /// </summary>
        public string UserFriendlyName { get { return _labelInfo.Name; } }


        /// <summary>
        /// Returns a description of the label type, size.
        /// </summary>

        public string Description
        {
            get
            {
                // Tape labels show only their name. Other labels add a second line with the
                // dimensions, never swapped, and units appear only for built-in labels because
                // addUnits is !IsCustom.
                if (IsTapeLabel)
                {
                    return string.Format("{0}", _labelInfo.Name);
                }
                else
                {
                    return string.Format("{0}\n{1}", _labelInfo.Name, GetDimensions(_paperOrientation, false, !_labelInfo.IsCustom));
                }
            }
        }

        /// <summary>
        /// Return the dimension description of tape label.
        /// </summary>
        public string TapeWidth
        {
            get
            {
                // Non-tape labels get an empty string. MeasureUnitsToUIMeasurementUnits returns
                // only Inch or Mm, so for tape labels one of the two format strings is always
                // chosen.
                if (!IsTapeLabel)
                {
                    return "";
                }
                UIMeasurementUnits units = MeasureUnitsToUIMeasurementUnits(Settings.Default.MeasurementUnits);
                UiSize uiSize = _labelInfo.GetUiSize(units);
                string stringWidth = uiSize.Width;
                if (units == UIMeasurementUnits.Mm)
                {
                    return string.Format(Strings.TapeWidth_Metric, stringWidth);
                }
                else if (units == UIMeasurementUnits.Inch)
                {
                    return string.Format(Strings.TapeWidth_Imperial, stringWidth);
                }
                return "";
            }
        }

        /// <summary>
        /// Returns the tape width type that matches the label id, or null if there is none.
        /// </summary>
        public TapeWidth? TapeWidthType
        {
            get
            {
                // Looks the width up from the label id, and the result is nullable.
                return TapeIDUtils.TapeIdToTapeWidth(_labelInfo.Info.Id);
            }
        }

        /// <summary>
        /// Returns true if LabelType is custom; returns false if it is factory label type.
        /// </summary>
        public bool IsCustomLabel
        {
            get { return _labelInfo.IsCustom; }
        }

        /// <summary>
        /// Returns true if the LabelType is a factory label type.
        /// </summary>
        public bool IsBuiltInLabel
        {
            get { return (!IsCustomLabel); }
        }

        /// <summary>
        /// Returns false for some categories of labels for which label info may not be available (e.g., Tape Labels).
        /// </summary>
        public bool IsLabelInfoAvailable
        {
            // Both conditions are needed: the label must be built in and must not be one of the
            // tape ids.
            get { return (IsBuiltInLabel && IsLabelWriterLabel); }
        }

        /// <summary>
        /// Returns true if it is 6/9/12/19/24 mm tape LabelType, otherwise false.
        /// </summary>
        public bool IsTapeLabel
        {
            get 
            {
                return GetIsTapeLabel(_labelInfo.Info.Id);
            }
        }

        internal static bool GetIsTapeLabel(string labelId)
        {
            // The match is exact and case-sensitive against five ids. Any other id, including
            // null, is not a tape label.
            return labelId == "Tape6mm" || labelId == "Tape9mm" || labelId == "Tape12mm" || labelId == "Tape19mm" || labelId == "Tape24mm";
        }

		/// <summary>
		/// Returns true if it is standard label type
		/// </summary>
		public bool IsLabelWriterLabel
		{
			get { return !IsTapeLabel; }
		}
        


        #region Utility Infrastructure
        /// <summary>
        /// Converts MeasureUnits enum to UIMeasurementUnits enum
        /// </summary>
        static private UIMeasurementUnits MeasureUnitsToUIMeasurementUnits(MeasureUnits value)
        {
            // Any value other than English or Metric falls back to inches.
            switch (value)
            {
                case MeasureUnits.English:
                    return UIMeasurementUnits.Inch;
                case MeasureUnits.Metric:
                    return UIMeasurementUnits.Mm;
                default:
                    return UIMeasurementUnits.Inch;
            }
        }

        /// <summary>
        /// With addUnits, die-cut labels swap width and height when swapWidthHeight is set and the
        /// orientation is Landscape, then use the unit-specific die-cut format. For example, Width
        /// "2.31" and Height "4" swapped in Landscape are formatted as "4", "2.31". When addUnits
        /// is false, or the info is neither die-cut nor continuous, the code falls through to the
        /// plain format at the end with the same swap rule.
        /// </summary>
        internal string GetDimensions(PaperOrientation paperOrientation, bool swapWidthHeight, bool addUnits)
        {
            UIMeasurementUnits units = MeasureUnitsToUIMeasurementUnits(Settings.Default.MeasurementUnits);
            UiSize uiSize = _labelInfo.GetUiSize(units);
            string stringWidth = uiSize.Width;
            string stringHeight = uiSize.Height;

            if (addUnits)
            {
                if (_labelInfo.Info is DieCutLabelInfo)
                {
                    if (swapWidthHeight && paperOrientation == PaperOrientation.Landscape)
                    {
                        Tools.Swap(ref stringWidth, ref stringHeight);
                    }
                    if (units == UIMeasurementUnits.Mm)
                    {
                        return string.Format(Strings.LabelTypeDimensions_Metric_DieCut, stringWidth, stringHeight);
                    }
                    if (units == UIMeasurementUnits.Inch)
                    {
                        return string.Format(Strings.LabelTypeDimensions_Imperial_DieCut, stringWidth, stringHeight);
                    }
                }
                // Continuous labels do not swap the strings. In Landscape with swapWidthHeight
                // set, they use a separate Landscape format string and pass the height first.
                if (_labelInfo.Info is ContinuousLabelInfo)
                {
                    if (units == UIMeasurementUnits.Mm)
                    {
                        if (swapWidthHeight && paperOrientation == PaperOrientation.Landscape)
                        {
                            return string.Format(Strings.LabelTypeDimensions_Metric_Continuous_Landscape, stringHeight, stringWidth);
                        }
                        else
                        {
                            return string.Format(Strings.LabelTypeDimensions_Metric_Continuous, stringWidth, stringHeight);
                        }
                    }
                    if (units == UIMeasurementUnits.Inch)
                    {
                        if (swapWidthHeight && paperOrientation == PaperOrientation.Landscape)
                        {
                            return string.Format(Strings.LabelTypeDimensions_Imperial_Continuous_Landscape, stringHeight, stringWidth);
                        }
                        else
                        {
                            return string.Format(Strings.LabelTypeDimensions_Imperial_Continuous, stringWidth, stringHeight);
                        }
                    }
                }
            }

            // This is the unit-less fallback, used for custom labels from Description and for any
            // case the branches above do not return from.
            if (swapWidthHeight && paperOrientation == PaperOrientation.Landscape)
            {
                Tools.Swap(ref stringWidth, ref stringHeight);
            }
            return string.Format(Strings.LabelTypeDimensions, stringWidth, stringHeight);
        }

        #region INotifyPropertyChanged Implementation

        /// <summary>
        ///  Implement INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify a property change listener that the property has changed.
        /// </summary>
        /// <param name="propertyName">The name of the property that has changed.</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            // Raises the event only when at least one handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion INotifyPropertyChanged Implementation

        /// <summary>
        /// Callback when the current UI culture changes
        /// </summary>
        internal void CultureUpdated()
        {
            // Each variation is told about the culture change first. Then the three text
            // properties are announced, so bindings read the new localised name and size text.
            foreach (LabelVariation labelVariation in _labelInfo.Variations)
            {
                labelVariation.CultureUpdated();
            }
            NotifyPropertyChanged("Description");
            NotifyPropertyChanged("UserFriendlyName");
            NotifyPropertyChanged("TapeWidth");
        }
		#endregion


		/// <summary>
		/// Returns Variations applicable for the specified market region.
		/// </summary>
		public IEnumerable<LabelVariation> Variations
		{
			get
			{
				// Only variations whose MarketRegion passes L10n.IsIncluded are returned. This is
				// the same test LabelTypes uses to drop built-in labels that have no variation for
				// the region.
				return _labelInfo.Variations.Filter(lv => L10n.IsIncluded(lv.MarketRegion));
			}
		}

	}
}
