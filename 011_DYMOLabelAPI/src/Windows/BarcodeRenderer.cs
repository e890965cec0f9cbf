/*
 * Draws a barcode by giving BarcodeEngine two native-callable callbacks, which it calls once for
 * each bar and each space, and then draws the human-readable text parts. The constructor turns the
 * two delegates into function pointers once. The static callbacks cannot reach the instance, so
 * they read brushes from the static _currentPrms, which RenderBarcode sets before drawing. They
 * find the Skia drawing context through the GCHandle passed as the callback context. Text is drawn
 * after the bars, so each text part's space-colored background covers any bars beneath it.
 */
namespace DYMO.LabelAPI.Windows
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Media;

    using DYMO.LabelAPI.Commands;
    using DYMO.LabelAPI;
    using DYMO.LabelAPI.Interfaces;
    using DYMO.CrossPlatform.Common.ServiceLocator;
    using DYMO.LabelAPI.Enums;

    #endregion

    /// <summary>
    /// Barcode renderer interface
    /// </summary>
    [DYMOExport(typeof(IBarcodeRenderer), isManualExport: true)]
    public class BarcodeRenderer : IBarcodeRenderer
    {
        #region Definition

        /// <summary>
        /// Callback definition of draw bar function
        /// </summary>
        /// <param name="left">Left position of a bar</param>
        /// <param name="top">Top position of a bar</param>
        /// <param name="width">Width of a bar</param>
        /// <param name="height">Height of a bar</param>
        /// <param name="privateContext">Callback context</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void drawBarCallback(double left, double top, double width, double height, IntPtr privateContext);

        /// <summary>
        /// Callback definition of draw space function
        /// </summary>
        /// <param name="left">Left position of a bar</param>
        /// <param name="top">Top position of a bar</param>
        /// <param name="width">Width of a bar</param>
        /// <param name="height">Height of a bar</param>
        /// <param name="privateContext">Callback context</param>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void drawSpaceCallback(double left, double top, double width, double height, IntPtr privateContext);

        #endregion

        #region Fields

        private BarcodeDrawingParameters _prms;
        /// <summary>
        /// Kept in fields for the renderer's lifetime because a pointer from
        /// Marshal.GetFunctionPointerForDelegate stays valid only while its delegate has not been
        /// garbage collected.
        /// </summary>
        private drawBarCallback _drawBarCallback;
        private drawSpaceCallback _drawSpaceCallback;
        private IntPtr _drawBarPtr;
        private IntPtr _drawSpacePtr;
        private HandleRef _drawBarRef;
        private HandleRef _drawSpaceRef;
        /// <summary>
        /// Shared by every instance; the static callbacks take their brushes from whichever
        /// parameters the most recent RenderBarcode call stored here.
        /// </summary>
        private static BarcodeDrawingParameters _currentPrms = null;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public BarcodeRenderer()
        {
            /*
             * Initialize callbacks
             */
            _drawBarCallback = new drawBarCallback(HandleDrawBarCallback);
            _drawSpaceCallback = new drawSpaceCallback(HandleDrawSpaceCallback);

            _drawBarPtr = Marshal.GetFunctionPointerForDelegate(_drawBarCallback);
            _drawSpacePtr = Marshal.GetFunctionPointerForDelegate(_drawSpaceCallback);

            _drawBarRef = new HandleRef(null, _drawBarPtr);
            _drawSpaceRef = new HandleRef(null, _drawSpacePtr);
        }

        private static void HandleDrawBarCallback(double left, double top, double width, double height, IntPtr privateContext)
        {
            DrawUnit(left, top, width, height, privateContext, _currentPrms.BarBrush);
        }

        private static void HandleDrawSpaceCallback(double left, double top, double width, double height, IntPtr privateContext)
        {
            DrawUnit(left, top, width, height, privateContext, _currentPrms.SpaceBrush);
        }

        /// <summary>
        /// Translates to (left, top) and draws a width by height filled rectangle at the origin.
        /// Save and Restore stop that translation from adding up over the many calls for one
        /// barcode. Antialiasing is off and the outline thickness is zero, so neighbouring units
        /// meet on hard edges with no border.
        /// </summary>
        private static void DrawUnit(double left, double top, double width, double height, IntPtr privateContext, IDYMOBrush brush)
        {
            SkiaDrawingContext dc = GetDrawingContextFromPtr(privateContext);
            ShapeDrawingParameters shapeParams = new ShapeDrawingParameters(EShapeType.RectangleShape, new DYMOSize((float)width, (float)height));
            shapeParams.IsAntialiased = false;
            shapeParams.LineThickness = 0;
            shapeParams.FillBrush = brush;

            dc.Save();
            dc.Translate((float)left, (float)top);
            dc.DrawShapeInternal(shapeParams);
           
            dc.Restore();
        }

        /// <summary>
        /// The context pointer is read as a GCHandle converted to IntPtr; its target is returned
        /// with an as-cast, so a target of any other type yields null.
        /// </summary>
        private static SkiaDrawingContext GetDrawingContextFromPtr(IntPtr ptr)
        {
            HandleRef h2Ref = new HandleRef(null, ptr);
            GCHandle wh2 = (GCHandle)h2Ref.Handle;
            return wh2.Target as SkiaDrawingContext;
        }

        #endregion

        private void DrawBarcodeText(BarcodeDrawingParameters prms, BarcodeEngine bcEngine)
        {
            // Nothing is drawn when the text position is None or the data is null or empty.
            if (prms.TextPosition != EHRTPosition.None && !string.IsNullOrEmpty(prms.Data))
            {
                BarcodeTextPart[] parts = bcEngine.GetBarcodeTextParts(prms, prms.Size);

                for (int i = 0; i < parts.Length; i++)
                {
                    DYMORect partRect = new DYMORect(parts[i].Origin.X, parts[i].Origin.Y, parts[i].Size.Width, parts[i].Size.Height);

                    // The text color is the bar brush cast to DYMOBrush, so a brush of another
                    // IDYMOBrush type throws InvalidCastException here. The alignment given here
                    // is replaced with Left two lines down, and the first span's font info is
                    // replaced with the full FontInfo.
                    DYMOFormattedText dymoText = new DYMOFormattedText(parts[i].Text, prms.FontInfo.FontName, prms.FontInfo.FontSize, (DYMOBrush)prms.BarBrush, EHorizAlignment.HCenter, EVertAlignment.VCenter);
                    dymoText.AllTextSpans.First().FontInformation = prms.FontInfo;
                    dymoText.HorizontalAlignment = EHorizAlignment.Left;

                    prms.DrawingContext.Save();
                    prms.DrawingContext.Translate(partRect.X, partRect.Y);

                    SkiaDrawingContext dc = prms.DrawingContext as SkiaDrawingContext;

                    // The part rectangle, at the translated origin, is first filled with the space
                    // brush, so the text sits on the space color and not on bars drawn earlier.
                    ShapeDrawingParameters shapeParams = new ShapeDrawingParameters(EShapeType.RectangleShape, prms.SpaceBrush, prms.SpaceBrush, 0, partRect.Size);
                    dc.DrawShapeInternal(shapeParams);

                    // The font is auto-fitted to the part size, converted from pixels to inches at
                    // the context resolution.
                    dymoText.UpdateAutoFitFontSize(ResolutionHelper.ToInchesFromPixel(partRect.Size, prms.DrawingContext.Resolution));
                    TextDrawingParameters textParams = new TextDrawingParameters(dymoText, partRect.Size, prms.SpaceBrush, null);
                    dc.DrawTextInternal(textParams);

                    prms.DrawingContext.Restore();
                }
            }
        }

        /// <summary>
        /// Renders a barcode.
        /// </summary>
        /// <param name="prms">Barcode rendering parameters</param>
        public void RenderBarcode(BarcodeDrawingParameters prms)
        {
            this._prms = prms;
            // Must be set before DrawBarcode, because the engine calls the static handlers that
            // read it during that call.
            _currentPrms = prms;
            
            BarcodeEngine barcodeEngine = new BarcodeEngine();
            barcodeEngine.DrawBarcode(prms, prms.Size, _drawBarRef, _drawSpaceRef);

            DrawBarcodeText(prms, barcodeEngine);
        }
    }
}
