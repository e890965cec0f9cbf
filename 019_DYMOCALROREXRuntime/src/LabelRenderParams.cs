/*
 * Bundles what a render call needs (drawing surface, printing flag, data record, printer
 * resolution and text flow direction) into one object whose values are set once by the constructor
 * and only read afterwards. Subclasses such as ContinuousLabel.RenderParams add label-specific
 * metrics and length limits on top.
 */
using System.Windows;
using System.Windows.Media;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Parent class for paremeters neccessary for Render calls
    /// </summary>
    public class LabelRenderParams
    {
        /// <summary>
        /// Every field is readonly, so changing a value means building a new instance, as
        /// ContinuousLabel.DoLayout does to lay out with MaxLength 0.
        /// </summary>
        private readonly DrawingContext _renderGraphics;

        private readonly bool _isPrinting;
        /// <summary>
        /// May be null: the bitmap path in ContinuousLabel passes no record.
        /// </summary>
        private readonly ITextRecord _textRecord;
        private readonly Resolution _printerResolution;
        private readonly FlowDirection _flowDirection;
        /// <summary>
        /// Rendering surface context
        /// </summary>
        public DrawingContext RenderGraphics
        {
            get
            {
                return _renderGraphics;
            }
        }

        /// <summary>
        /// Indicates whether the call is made for printing
        /// </summary>
        public bool IsPrinting
        {
            get
            {
                return _isPrinting;
            }
        }

        /// <summary>
        /// Data record object that contains necessary data for rendering
        /// </summary>
        public ITextRecord TextRecord
        {
            get
            {
                return _textRecord;
            }
        }

        public Resolution PrinterResolution
        {
            get
            {
                return _printerResolution;
            }
        }

        public FlowDirection FlowDirection
        {
            get
            {
                return _flowDirection;
            }
        }

        /// <summary>
        /// Stores each argument as given without checks, so null values reach renderers unchanged.
        /// </summary>
        public LabelRenderParams
        (
            DrawingContext renderGraphics,
            bool isPrinting,
            ITextRecord textRecord,
            Resolution printerResolution, 
            FlowDirection flowDirection
        )
        {
            _renderGraphics = renderGraphics;
            _isPrinting = isPrinting;
            _textRecord = textRecord;
            _printerResolution = printerResolution;
            _flowDirection = flowDirection;
        }
    }
}
