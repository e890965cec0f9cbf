/*
 * Defines the rendering types of the label library. These are a surface resolution, a
 * SkiaSharp-backed bitmap, parameter bags for images and lines, and the drawing-context and bitmap
 * interfaces that label objects render through. The file also holds colour matrices for images and
 * a RenderInfo that tells a render pass where and how to draw. The parameter classes, Resolution
 * and RenderInfo only carry values; DYMOBitmap is the one type here with behaviour, rotating and
 * disposing the SKBitmap it holds.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI
{
    /// <summary> An element that a path can take (lines, arcs, rectangles). </summary>
    public interface IPathElement
    {
    }

    /// <summary> Resolution of a drawing surface: dots per inch, scale and downscale. </summary>
    public class Resolution : Interfaces.IResolution
    {
        /// <summary>
        /// Defaults to 96 DPI, scale 1 and downscale 1; Downscale has no constructor argument and
        /// changes only through its setter.
        /// </summary>
        public Resolution() : this(96)
        {
        }

        public Resolution(float dpi) : this(dpi, 1)
        {
        }

        public Resolution(float dpi, float scale)
        {
            DPI = dpi;
            Scale = scale;
            Downscale = 1;
        }

        public float DPI { get; set; }
        public float Scale { get; set; }
        public float Downscale { get; set; }
    }

    /// <summary> A rendered label bitmap: owns the wrapped SKBitmap. </summary>
    public class DYMOBitmap : Interfaces.IDYMOBitmap
    {
        public DYMOBitmap(SKBitmap skBmp)
        {
            // A null bitmap is refused with ArgumentException, and Rotate only ever assigns a new
            // bitmap, so SkiaBitmap is never null after construction.
            SkiaBitmap = skBmp ?? throw new ArgumentException("skBmp cannot be null");
        }

        public SKBitmap SkiaBitmap { get; private set; }
        private byte[] _bytes;
        /// <summary>
        /// Bytes is fetched from SkiaBitmap on first read and cached; Rotate clears the cache so
        /// the next read comes from the rotated bitmap.
        /// </summary>
        public byte[] Bytes => _bytes ?? (_bytes = SkiaBitmap.Bytes);
        public int Width => SkiaBitmap.Width;
        public int Height => SkiaBitmap.Height;
        public int BytesPerPixel => SkiaBitmap.BytesPerPixel;
        public int BytesPerRow => SkiaBitmap.RowBytes;

        /// <summary> Turns the bitmap 90 degrees clockwise. </summary>
        public void Rotate()
        {
            // Width and height swap, so a 300x100 source gives a 100x300 bitmap. Translating by
            // the old Height before the 90 degree turn brings the image back into view: source
            // point (x, y) lands at (100 - y, x).
            var skBmp = new SKBitmap(Height, Width);
            using (var canvas = new SKCanvas(skBmp))
            {
                // Any pixel the rotated image does not cover stays white.
                canvas.Clear(SKColors.White);
                canvas.Translate(Height, 0);
                canvas.RotateDegrees(90);
                canvas.DrawBitmap(SkiaBitmap, new SKPoint(0, 0));
            }
            // The previous SKBitmap is disposed only after it has been drawn into the new one, and
            // the cached bytes are dropped so Bytes is rebuilt from the rotated bitmap.
            SkiaBitmap.Dispose();
            SkiaBitmap = skBmp;
            _bytes = null;
        }

        public void Dispose()
        {
            // Rotate already disposes each bitmap it replaces, so only the current one needs
            // releasing here.
            SkiaBitmap?.Dispose();
        }
    }

    public class ImageDrawingParameters
    {
        public ImageDrawingParameters(DYMOSize size, EScaleMode scaleMode, EHorizAlignment horizontalAlignment, EVertAlignment verticalAlignment, float[] colorMatrix)
        {
            Size = size;
            ScaleMode = scaleMode;
            HorizontalAlignment = horizontalAlignment;
            VerticalAlignment = verticalAlignment;
            ColorMatrix = colorMatrix;
        }

        public DYMOSize Size { get; set; }
        public EScaleMode ScaleMode { get; set; }
        public EHorizAlignment HorizontalAlignment { get; set; }
        public EVertAlignment VerticalAlignment { get; set; }
        public float[] ColorMatrix { get; set; }
    }

    public class LineDrawingParameters
    {
        public LineDrawingParameters(ELineType lineType, IDYMOBrush lineBrush, float lineThickness, DYMOSize size, EDashPattern dashPattern)
        {
            LineType = lineType;
            LineBrush = lineBrush;
            LineThickness = lineThickness;
            Size = size;
            DashPattern = dashPattern;
        }

        public ELineType LineType { get; set; }
        public IDYMOBrush LineBrush { get; set; }
        public float LineThickness { get; set; }
        public DYMOSize Size { get; set; }
        public EDashPattern DashPattern { get; set; }
    }
}

namespace DYMO.LabelAPI.Interfaces
{
    /// <summary>
    /// A surface label objects draw on. The members the barcode encoders await return a Task.
    /// </summary>
    public interface IDrawingContext
    {
        IResolution Resolution { get; }
        bool IsScreenDC { get; }
        DYMOPoint Offset { get; }
        ERotation Rotation { get; }

        void DrawBarcode(BarcodeDrawingParameters prms);
        void DrawCircularText(CircularTextDrawingParameters prms);
        void DrawImage(byte[] bytes, ImageDrawingParameters prms);
        void DrawLabelShapePath(IPath path, IDYMOBrush fillBrush, ILabel<ILayoutManager> label);
        void DrawLine(LineDrawingParameters prms);
        Task DrawShape(ShapeDrawingParameters prms);
        Task DrawShapeRaw(ShapeDrawingParameters prms);
        Task DrawText(TextDrawingParameters prms);
        Task Rotate(ERotation rotate);
        Task Rotate(ERotation rotate, float centerX, float centerY);
        Task Translate(float x, float y);
        Task Save();
        Task Restore();
    }

    public interface IDYMOBitmap : IDisposable
    {
        byte[] Bytes { get; }
        int Width { get; }
        int Height { get; }
        int BytesPerPixel { get; }
        int BytesPerRow { get; }
        void Rotate();
    }

    public interface IBitmapFactory
    {
        IDYMOBitmap CreateTrimmed(ILabel<ILayoutManager> label, IResolution resolution, bool isMirrored, bool antiAlias = false, int? sizeOverride = null);
        IDYMOBitmap CreateWithOffsets(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored, bool antiAlias);
    }

    public interface ITextMeasurer
    {
        float MeasureText(TextSpan span, float fontSize);
        float MeasureText(TextSpan span, IResolution resolution);
        float GetTextSpacing(TextSpan span, float fontSize);
    }

    public interface IDrawCommand
    {
        void Draw(IDrawingContext drawingContext, IDYMOBrush fillBrush, ILabel<ILayoutManager> label);
    }

    public interface IColorizable
    {
        float[] ColorMatrix { get; set; }
    }

    /// <summary> 5x4 colour matrices (SkiaSharp layout) applied to images by label colour. </summary>
    public static class DYMOColorFilters
    {
        /// <summary>
        /// Each row gives one output channel (R, G, B, then A) as four channel weights plus an
        /// offset; the identity leaves every pixel unchanged.
        /// </summary>
        public static readonly float[] IDENTITY =
        {
            1, 0, 0, 0, 0,
            0, 1, 0, 0, 0,
            0, 0, 1, 0, 0,
            0, 0, 0, 1, 0
        };

        /// <summary>
        /// Each colour row computes 0.299 R + 0.587 G + 0.114 B. Pure red becomes gray 0.299 in all
        /// three channels, white stays 1 because the weights sum to 1, and alpha passes through.
        /// </summary>
        public static readonly float[] GRAYSCALE =
        {
            0.299f, 0.587f, 0.114f, 0, 0,
            0.299f, 0.587f, 0.114f, 0, 0,
            0.299f, 0.587f, 0.114f, 0, 0,
            0, 0, 0, 1, 0
        };
    }

    public class RenderInfo : IRenderInfo
    {
        /// <summary>
        /// The short form draws label objects and uses a default-constructed DYMOPoint as the
        /// render offset.
        /// </summary>
        public RenderInfo(IDrawingContext drawingContext, bool useDrawCommands, bool drawToBitmap)
            : this(drawingContext, useDrawCommands, drawToBitmap, true, new DYMOPoint())
        {
        }

        public RenderInfo(IDrawingContext drawingContext, bool useDrawCommands, bool drawToBitmap, bool drawLabelObjects, DYMOPoint renderOffset)
        {
            DrawingContext = drawingContext;
            UseDrawCommands = useDrawCommands;
            DrawToBitmap = drawToBitmap;
            DrawLabelObjects = drawLabelObjects;
            RenderOffset = renderOffset;
        }

        public DYMOPoint RenderOffset { get; private set; }
        public IDrawingContext DrawingContext { get; private set; }
        public bool UseDrawCommands { get; private set; }
        public bool DrawToBitmap { get; private set; }
        public bool DrawLabelObjects { get; private set; }
    }
}
