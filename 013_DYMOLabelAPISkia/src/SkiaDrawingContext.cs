/*
 * Renders label elements (barcodes, images, lines, shapes, plain and curved text, label
 * backgrounds) onto a SkiaSharp canvas given at construction. Most element draws run inside a
 * DrawHelper, which saves the canvas, moves it by Offset, recentres it for quarter turns, clips to
 * the element box and restores on dispose. The Rotation property is shared state: Rotate sets it
 * and turns the canvas, DrawHelper reads it to swap the box's width and height, and Restore clears
 * it. Text is drawn in two passes: spans are first measured into per-line command lists, then the
 * block is aligned and the commands are replayed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Barcode;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Skia;
using SkiaSharp;
using System.Threading.Tasks;
using System.Threading;

namespace DYMO.LabelAPI.Skia
{
    /// <summary>
    /// Element sizes passed in are canvas pixels, as DrawTextInternal converts them to inches with
    /// Resolution. Line thicknesses and font sizes are points, and label sizes are inches; both are
    /// converted to pixels through Resolution.
    /// </summary>
    public class SkiaDrawingContext : IDrawingContext
    {
        /// <summary>
        /// Base64 image that DrawLabelShapePath decodes and repeats in 40x40 tiles when the label
        /// background colour has zero alpha.
        /// </summary>
        private const string TRANSPARENT_BG_IMAGE = "iVBORw0KGgoAAAANSUhEUgAAACgAAAAoCAYAAACM/rhtAAAAAXNSR0IArs4c6QAAAHVJREFUWAnt07ENwCAMRFGTGbz/gvYOkJL+O1KK7wqKs9DTsapqx+Bk5uC2iGd02wfLfCBFVVBBKkDzdlBBKkDzdlBBKkDzdlBBKkDza79Dl9z57r6v+OwnoYQKKkgFaN4OKkgFaN4OKkgFaN4OKkgFaP73HTwexAsLyXOpYQAAAABJRU5ErkJggg==";

        /// <summary>
        /// Feeds IsAntialias on every paint this class builds; DrawShapeRaw also ANDs it with the
        /// shape's own flag.
        /// </summary>
        protected bool _antiAlias;
        /// <summary>
        /// Target of every draw, Save, Restore, Translate and Rotate here; this class never
        /// disposes it.
        /// </summary>
        protected SKCanvas _canvas;

        private ICustomConsumableHelper _customConsumableHelper;
        public ICustomConsumableHelper CustomConsumableHelper
        {
            // Resolved through the service locator on first read and reused afterwards; supplies
            // the background image file suffix and the list of custom image files.
            get { return _customConsumableHelper ?? (_customConsumableHelper = DYMO.CrossPlatform.Common.ServiceLocator.ServiceLocator.Instance.CreateTypeFromInterface<ICustomConsumableHelper>()); }
        }

        public SkiaDrawingContext(SKCanvas canvas, IResolution res, bool antiAlias, bool screenDC) 
        {
            _canvas = canvas;
            _antiAlias = antiAlias;
            Resolution = res;
            IsScreenDC = screenDC;
            Offset = new DYMOPoint();
        }

        public IResolution Resolution { get; private set; }

        /// <summary>
        /// DrawHelper applies this as the first translation of each element draw; the constructor
        /// starts it at a default point and only derived classes can change it.
        /// </summary>
        public DYMOPoint Offset { get; protected set; }

        /// <summary>
        /// Read by DrawHelper to decide whether to swap the element box; set by Rotate and reset by
        /// Restore.
        /// </summary>
        public ERotation Rotation { get; protected set; }

        public bool IsScreenDC { get; protected set; }

        public void DrawBarcode(BarcodeDrawingParameters prms)
        {
            using (var drawHelper = new DrawHelper(this, prms.Size))
            {
                // Only Size changes, to the adjusted size; a 200x50 barcode box under Rotation90
                // becomes 50x200. The barcode draws while DrawHelper's translation and clip are
                // still active.
                var adjustedPrms = new BarcodeDrawingParameters(drawHelper.GetAdjustedSize(), prms.HorizontalAlignment, prms.VerticalAlignment, prms.BarcodeType, prms.BarcodeSize, prms.TextPosition, prms.Data, prms.FontInfo, prms.BarBrush, prms.SpaceBrush, prms.DrawingContext, prms.ResolutionHint, prms.IsScreenDC);

                BarcodeFactory.GetBarcode(adjustedPrms.BarcodeType).Draw(adjustedPrms);
            }
        }

        public Task<object> GetNativeImageData(byte[] bytes)
        {
            // Copies the bytes into SKData so DrawImage can later decode them; the task is already
            // completed.
            return Task.FromResult((object)SKData.CreateCopy(bytes));
        }

        /// <summary>
        /// Raw bytes go to the object overload, which decodes either a byte[] or an SKData; any
        /// other type fails at the cast.
        /// </summary>
        void IDrawingContext.DrawImage(byte[] bytes, ImageDrawingParameters prms) => DrawImage(bytes, prms);

        public void DrawImage(object nativeData, ImageDrawingParameters prms)
        {
            try
            {
                using (var drawHelper = new DrawHelper(this, prms.Size))
                {
                    // The box size after any quarter-turn swap; the image is placed within it.
                    var size = drawHelper.GetAdjustedSize();

                    // Get the image
                    using (var img = nativeData is byte[] ? SKImage.FromEncodedData((byte[])nativeData) : SKImage.FromEncodedData((SKData)nativeData))
                    {
                        // Any scale mode other than Uniform or None keeps these defaults, so the
                        // image is stretched over the whole box from its origin.
                        var resizedSize = size;
                        var offset = new DYMOPoint();

                        if (prms.ScaleMode == EScaleMode.Uniform)
                        {

                            // Uniform mode takes the size ScaleSizeToFit derives from the box and
                            // the image's pixel size, then aligns that size within the box.
                            resizedSize = size.ScaleSizeToFit(new DYMOSize(img.Width, img.Height));

                            offset = AlignmentHelpers.AdjustForAlignments(prms.HorizontalAlignment, prms.VerticalAlignment, size, resizedSize);
                        }
                        else if (prms.ScaleMode == EScaleMode.None)
                        {
                            //Adjust to image size
                            resizedSize = new DYMOSize(img.Width, img.Height);

                            offset = AlignmentHelpers.AdjustForAlignments(prms.HorizontalAlignment, prms.VerticalAlignment, size, resizedSize);
                        }

                        using (var paint = new SKPaint())
                        {
                            paint.FilterQuality = SKFilterQuality.High;
                            // Compose applies its second filter first, so the image is turned to
                            // grayscale and then the caller's colour matrix is applied to the gray
                            // result.
                            paint.ColorFilter = SKColorFilter.CreateCompose(SKColorFilter.CreateColorMatrix(prms.ColorMatrix), SKColorFilter.CreateColorMatrix(DYMOColorFilters.GRAYSCALE));

                            var rc = new DYMORect(offset, resizedSize);
                            try
                            {
                                // Errors from the draw itself are logged and swallowed, so the
                                // caller continues with the next element.
                                _canvas.DrawImage(img, rc.ToSKRect(), paint);
                            }
                            catch (AccessViolationException ex)
                            {
                                DYMOLog.Error(ex);
                            }
                            catch (Exception ex)
                            {
                                DYMOLog.Error(ex);
                            }
                        }
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                // An image that fails to decode comes back null and throws here when its Width is
                // read in Uniform or None mode; it is logged, nothing is drawn and the using
                // blocks still restore the canvas.
                DYMOLog.Error(ex);
            }
        }

        /// <summary>
        /// Fills the label outline with the brush colour, optionally through a tiled image filter,
        /// and then draws the optional background image. There is no DrawHelper here, so Offset and
        /// clipping are not applied. A null path, or one whose native form is not an SKPath, draws
        /// nothing.
        /// </summary>
        public void DrawLabelShapePath(IPath path, IDYMOBrush fillBrush, ILabel<ILayoutManager> label)
        {
            var native = path?.GetNativePath() as SKPath;

            if (native != null)
            {
                using (var backgroundPaint = new SKPaint()
                {
                    Style = SKPaintStyle.Fill,
                    Color = fillBrush.ToSKColor(),
                    IsAntialias = _antiAlias
                })
                {
                    // A fully transparent background gets the embedded tile pattern instead of a
                    // plain fill.
                    if (label.LabelInfo.BackgroundColor.A == 0)
                    {
                        // One tile is 40x40 canvas pixels.
                        var tileBounds = new DYMORect(new DYMOSize(40, 40)).ToSKRect();
                        // create the image shader
                        var recorder = new SKPictureRecorder();
                        {
                            var canvas = recorder.BeginRecording(tileBounds);
                            // The embedded image is decoded and stretched over the whole 40x40
                            // tile.
                            canvas.DrawImage(SKImage.FromBitmap(SKBitmap.Decode(Convert.FromBase64String(TRANSPARENT_BG_IMAGE))), new SKRect(0f, 0f, 40f, 40f), null);
                        }
                        var picture = recorder.EndRecording();

                        // create the picture filter
                        var pictureFilter = SKImageFilter.CreatePicture(picture);
                        // The tile area covers the whole label in pixels, computed from its size
                        // in inches at the current resolution.
                        var cropRect = ResolutionHelper.ToPixelFromInches(new DYMORect(label.LabelSize), Resolution).ToSKRect();
                        // Die-cut labels that are not in their paper's default orientation get the
                        // area's width and height swapped, so it matches the turned label.
                        if (label.LabelInfo is IDieCutLabelInfo && label.Orientation != label.PaperInfo.DefaultOrientation)
                        {
                            cropRect = new SKRect(0f, 0f, cropRect.Height, cropRect.Width);
                        }

                        // The fill is rendered through this filter, which repeats the recorded
                        // tile across cropRect.
                        var monoFilter = SKImageFilter.CreateTile(tileBounds, cropRect, pictureFilter);

                        backgroundPaint.ImageFilter = monoFilter;
                    }

                    // Save here pairs with the Restore at the end of the method. Restore also
                    // resets Rotation to Rotation0.
                    Save();
                    var newSize = ResolutionHelper.ToPixelFromInches(label.LabelSize, Resolution);
                    // Landscape die-cut labels are drawn with a quarter turn plus a shift. Both
                    // are undone by the Restore at the end, and Rotation becomes Rotation90 until
                    // then.
                    if (label.LabelInfo is IDieCutLabelInfo && label.Orientation == ELabelOrientation.Landscape)
                    {
                        Rotate(ERotation.Rotation90, newSize.Height, newSize.Width);
                        Translate(0, newSize.Width);
                    }
                    // The path is drawn in the possibly rotated frame, using the tiling filter if
                    // one was set above.
                    _canvas.DrawPath(native, backgroundPaint);

                    if (!string.IsNullOrEmpty(label.LabelInfo.BackgroundImage))
                    {
                        // Base name plus the helper's suffix, with @2x inserted at 100 DPI or
                        // more; base name X at 300 DPI gives X@2x followed by the suffix.
                        var backgroundImageName = Resolution.DPI < 100
                            ? label.LabelInfo.BackgroundImage + CustomConsumableHelper.LOGO_PNG
                            : label.LabelInfo.BackgroundImage + "@2x" + CustomConsumableHelper.LOGO_PNG;
                        
                        // The embedded image is looked up first, in the images resource namespace
                        // of the assembly that defines IResolution.
                        using (var stream = typeof(IResolution).GetTypeInfo().Assembly.GetManifestResourceStream("DYMO.LabelAPI.Resources.Images." + backgroundImageName))
                        {
                            // No embedded resource: the first custom image path ending with the
                            // same name is used. A null list or no match means no background
                            // image.
                            if (stream == null)
                            {
                                var customImages = CustomConsumableHelper.GetCustomConsumableImages();
                                var imagePath = customImages?.FirstOrDefault(fileName => fileName.EndsWith(backgroundImageName));
                                if (!string.IsNullOrEmpty(imagePath))
                                {
                                    using (var memStream = new MemoryStream(File.ReadAllBytes(imagePath)))
                                    {
                                        LoadBackgroundImage(memStream, label);
                                    }
                                }
                            }
                            else
                            {
                                // The resource is copied into memory; LoadBackgroundImage rewinds
                                // the stream itself before decoding.
                                using (var memStream = new MemoryStream())
                                {
                                    stream?.CopyTo(memStream);
                                    stream?.Flush();

                                    LoadBackgroundImage(memStream, label);
                                }
                            }

                        }
                    }
                    Restore();
                }
            }
        }

        /// <summary>
        /// Decodes the stream from its start and stretches the image over the label, turned 180
        /// degrees about the label centre. An undecodable image returns quietly. The turn sets
        /// Rotation to Rotation180 and stays on the canvas until the caller's Restore.
        /// </summary>
        private void LoadBackgroundImage(MemoryStream memStream, ILabel<ILayoutManager> label)
        {
            memStream.Position = 0;
            var img = SKImage.FromEncodedData(memStream);
            if (img == null)
            {
                return;
            }
            var rect = ResolutionHelper.ToPixelFromInches(new DYMORect(label.LabelSize), Resolution).ToSKRect();
            var newSize = ResolutionHelper.ToPixelFromInches(label.LabelSize, Resolution);
            if (label.Orientation == ELabelOrientation.Portrait)
            {
                // Portrait labels turn about (width / 2, height / 2).
                Rotate(ERotation.Rotation180, newSize.Width / 2, newSize.Height / 2);
            }
            else
            {
                // Landscape labels use swapped centre coordinates.
                Rotate(ERotation.Rotation180, newSize.Height / 2, newSize.Width / 2);
                // SKRect takes left, top, right, bottom: left and top stay, right becomes Height
                // and bottom becomes Width, which swaps the dimensions of a rect that starts at
                // the origin.
                rect = new SKRect(rect.Top, rect.Left, rect.Height, rect.Width);
            }
            _canvas.DrawImage(img, rect, null);
        }

        public void DrawLine(LineDrawingParameters prms)
        {
            // Both box dimensions must be at least one pixel, so even a horizontal line needs a
            // nonzero height; smaller boxes are only logged.
            if (prms.Size.Width < 1 || prms.Size.Height < 1)
            {
                DYMOLog.Info(string.Format("Line props Width:{0}, Height:{1}", prms.Size.Width, prms.Size.Height));
                return;
            }

            using (var drawHelper = new DrawHelper(this, prms.Size))
            {
                // Thickness in points becomes a stroke width in pixels, which also scales the dash
                // pattern.
                var penWidth = ResolutionHelper.ToPixelFromPoint(prms.LineThickness, Resolution);

                using (var paint = new SKPaint()
                {
                    Style = SKPaintStyle.Stroke,
                    Color = prms.LineBrush.ToSKColor(),
                    StrokeWidth = penWidth,
                    PathEffect = prms.DashPattern.ToSKPathEffect(penWidth),
                    IsAntialias = _antiAlias,
                })
                {
                    // The end points come from the adjusted box, so a line turned a quarter
                    // follows the swapped box.
                    var rect = new DYMORect(drawHelper.GetAdjustedSize());
                    DYMOPoint start; DYMOPoint end;
                    switch (prms.LineType)
                    {
                        case ELineType.Horizontal:
                            start = rect.LeftCenter;
                            end = rect.RightCenter;
                            break;
                        case ELineType.Vertical:
                            start = rect.TopCenter;
                            end = rect.BottomCenter;
                            break;
                        case ELineType.ForwardDiagonal:
                            start = rect.BottomLeft;
                            end = rect.TopRight;
                            break;
                        case ELineType.BackwardDiagonal:
                            start = rect.TopLeft;
                            end = rect.BottomRight;
                            break;
                        // Unknown line types give a zero-length line at the box origin.
                        default:
                            start = new DYMOPoint();
                            end = new DYMOPoint();
                            break;
                    }

                    _canvas.DrawLine(start.X, start.Y, end.X, end.Y, paint);
                }
            }
        }

        public Task DrawShape(ShapeDrawingParameters prms)
        {
            using (var drawHelper = new DrawHelper(this, prms.Size))
            {
                // The caller's parameters object keeps the swapped size after this call.
                prms.Size = drawHelper.GetAdjustedSize();
                DrawShapeRaw(prms);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Draws the shape at the current canvas origin with no Offset, clip or size swap, filling
        /// first and then stroking over the fill.
        /// </summary>
        public Task DrawShapeRaw(ShapeDrawingParameters prms)
        {
            var penWidth = ResolutionHelper.ToPixelFromPoint(prms.LineThickness, Resolution);
            // Round to an even number so that half of the pen width falls on each side of the drawing area
            penWidth = (float)(Math.Round(penWidth / 2) * 2);

            using (var linePaint = new SKPaint()
            {
                Style = SKPaintStyle.Stroke,
                Color = prms.LineBrush.ToSKColor(),
                StrokeWidth = penWidth,
                PathEffect = prms.DashPattern.ToSKPathEffect(penWidth),
                IsAntialias = prms.IsAntialiased && _antiAlias,
            })
            using (var backgroundPaint = new SKPaint()
            {
                Style = SKPaintStyle.Fill,
                Color = prms.FillBrush.ToSKColor(),
                IsAntialias = prms.IsAntialiased && _antiAlias
            })
            {
                // Insetting by half the pen keeps the centred stroke inside the box: a 100x50 box
                // with a 4 px pen becomes (2, 2, 98, 48), and the stroke then reaches 0 and 100.
                var rect = new DYMORect(prms.Size).ToSKRect();
                var offset = linePaint.StrokeWidth / -2;
                rect.Inflate(offset, offset);

                var path = prms.GetPath(rect);

                // A null path from GetPath draws nothing.
                if (path != null)
                {
                    _canvas.DrawPath(path, backgroundPaint);
                    // Tested on the thickness in points before rounding, so a thin positive
                    // thickness still strokes, possibly as a hairline.
                    if (prms.LineThickness > 0)
                    {
                        _canvas.DrawPath(path, linePaint);
                    }
                }
            }
            return Task.CompletedTask;
        }

        public Task DrawText(TextDrawingParameters prms)
        {
            using (var drawHelper = new DrawHelper(this, prms.Size))
            {
                var size = drawHelper.GetAdjustedSize();

                // Only the text, adjusted size, background brush and rect parameters are passed
                // on; the draw happens inside the helper's translation and clip.
                DrawTextInternal(new TextDrawingParameters(prms.FormattedText, size, prms.BackgroundBrush, prms.RectParam));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Draws the whole text along an arc inscribed in the adjusted box, using the first span's
        /// font for every character. The vertical offset of half the font spacing moves the text
        /// off the path line.
        /// </summary>
        public void DrawCircularText(CircularTextDrawingParameters prms)
        {
            using (var drawHelper = new DrawHelper(this, prms.Size))
            using (var path = GetPathForTextCurve(prms.CurveType, drawHelper.GetAdjustedSize()))
            using (var paint = prms.FormattedText.FirstLineTextSpans.FirstSpan.GetFontPaint(Resolution, _antiAlias))
            {
                paint.MeasureTextExt(prms.FormattedText.ToString());
                var item = paint.FontSpacing;

                _canvas.DrawTextOnPath(prms.FormattedText.ToString(), path, 0, item / 2f, paint);
            }
        }

        public Task Rotate(ERotation rotate)
        {
            // Turns about the current canvas origin.
            return Rotate(rotate, 0, 0);
        }

        public Task Rotate(ERotation rotate, float centerX, float centerY)
        {
            // Rotation is recorded before the canvas turns; the turn composes with any transform
            // already on the canvas.
            Rotation = rotate;
            var angle = DrawHelper.GetDegrees(rotate);
            _canvas.RotateDegrees(angle, centerX, centerY);
            return Task.CompletedTask;
        }

        public Task Translate(float x, float y)
        {
            // Moves the canvas origin only; Offset is not changed.
            _canvas.Translate(x, y);
            return Task.CompletedTask;
        }

        public Task Save()
        {
            _canvas.Save();
            return Task.CompletedTask;
        }

        public Task Restore()
        {
            // Rotation is not part of the canvas save stack, so it always drops to Rotation0 here,
            // whatever it was when Save was called.
            _canvas.Restore();
            Rotation = ERotation.Rotation0;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Paints the background, then lays text out in two passes: it measures every span into
        /// per-line commands while summing line heights and tracking the widest line, then aligns
        /// the block in the box and replays the commands line by line. The canvas translations it
        /// adds are not undone here; DrawText's helper restores them.
        /// </summary>
        protected virtual void DrawTextInternal(TextDrawingParameters prms)
        {
            var wholeRectF = new DYMORect(prms.Size);

            using (var backgroundPaint = new SKPaint()
            {
                Color = prms.BackgroundBrush.ToSKColor(),
                Style = SKPaintStyle.Fill,
                IsAntialias = _antiAlias
            })
            {
                // A rect with RectIsRound set gets rounded corners using its radii; a missing rect
                // or a false flag gives a plain rectangle.
                if (prms.RectParam?.RectIsRound ?? false)
                {
                    _canvas.DrawRoundRect(wholeRectF.ToSKRect(), prms.RectParam.XRadius, prms.RectParam.YRadius, backgroundPaint);
                }
                else
                {
                    _canvas.DrawRect(wholeRectF.ToSKRect(), backgroundPaint);
                }
            }

            // The background is painted even when there are no spans or every span is empty.
            if (prms.FormattedText.AllTextSpans.Count == 0)
                return;
            if (prms.FormattedText.AllTextSpans.Where(p => !string.IsNullOrEmpty(p.Text)).Count() == 0)
                return;

            // Work happens on a clone, so the vertical conversion and auto-fit size do not change
            // the caller's text.
            var formattedText = prms.FormattedText.Clone() as DYMOFormattedText;

            if (formattedText.IsVertical)
                formattedText.MakeVertical();

            // The auto-fit size is computed from the box in inches.
            formattedText.UpdateAutoFitFontSize(ResolutionHelper.ToInchesFromPixel(prms.Size, Resolution));

            var skiaLines = new List<SkiaTextLine>();

            var maxHeight = 0f;
            var maxWidth = 0f;
            var adjustedFontSize = ResolutionHelper.ToPixelFromPoint(formattedText.AutoFitSizePoints, Resolution);

            foreach (var tspan in formattedText.LineTextSpans)
            {
                foreach (var line in tspan.SplitIntoLines(false))
                {
                    var skiaLine = new SkiaTextLine();

                    // Lines without spans add no height and no command list.
                    if (line.TextSpans.Count == 0)
                        continue;

                    var lineWidth = 0f;

                    // AlwaysFit mode uses the single auto-fit size for every span. Other modes use each
                    // span's own point size, and a line's height is the largest spacing in it.
                    if (formattedText.FitMode == ETextFitMode.AlwaysFit)
                    {
                        using (var paint = line.FirstSpan.GetFontPaint(adjustedFontSize, _antiAlias))
                        {
                            maxHeight += paint.FontSpacing;
                        }
                    }
                    else
                    {
                        // Height is the largest font spacing among this line's spans.
                        maxHeight += GetMaxHeightForLine(line);
                    }

                    IEnumerable<TextSpan> spans = line.TextSpans;
                    // Only a UI culture named exactly ar reverses span order, laying spans out
                    // right to left; the characters inside each span keep their order.
                    if (Thread.CurrentThread.CurrentUICulture.Name == "ar")
                    {
                        spans = spans.Reverse();
                    }
                    foreach (var span in spans)
                    {
                        var fontSize = formattedText.FitMode == ETextFitMode.AlwaysFit
                            ? adjustedFontSize
                            : ResolutionHelper.ToPixelFromPoint(span.FontInformation.FontSize, Resolution);
                        // This paint is kept by the text command for the second pass.
                        var fontPaint = span.GetFontPaint(fontSize, _antiAlias);

                        SKRect rect = new SKRect();
                        var textWidth = fontPaint.MeasureTextExt(span.Text, ref rect);
                        // The baseline sits at the bottom of this line, since maxHeight already
                        // includes it, minus leading and descent: a first line with spacing 40,
                        // leading 2 and descent 8 has its baseline at 30.
                        var textY = maxHeight - fontPaint.FontMetrics.Leading - fontPaint.FontMetrics.Descent;

                        skiaLine.Commands.Add(new SkiaTextCommand(span.Text, lineWidth, textY, fontPaint));

                        // Underlines reuse a cloned paint, drawn at the baseline plus the font's
                        // underline position, across the span's advance. A font without these
                        // metrics throws at .Value.
                        if (span.FontInformation.IsUnderline)
                        {
                            var p = fontPaint.Clone();
                            p.StrokeWidth = fontPaint.FontMetrics.UnderlineThickness.Value;
                            var pos = fontPaint.FontMetrics.UnderlinePosition.Value;
                            skiaLine.Commands.Add(new SkiaLineCommand(lineWidth, textY + pos, lineWidth + textWidth, textY + pos, p));
                        }

                        // The running advance is where the next span starts, and it becomes the
                        // line's final width.
                        lineWidth += textWidth;
                        skiaLine.LineWidth = lineWidth;
                    }
                    skiaLines.Add(skiaLine);
                    maxWidth = Math.Max(maxWidth, lineWidth);
                }
            }

            // Block offsets within the box come from the widest line and the total height.
            var x = formattedText.GetHorizontalAlignOffsetOfLineSpan(prms.Size.Width, maxWidth);
            var y = formattedText.GetVerticalAlignOffsetOfLineSpan(prms.Size.Height, maxHeight);

            _canvas.Translate(x, y);

            foreach (var line in skiaLines)
            {
                // Each line is aligned within the widest line's width. The shift is undone
                // afterwards, so every line starts from the block origin; y needs no shift because
                // commands hold their own baseline.
                var lineX = formattedText.GetHorizontalAlignOffsetOfLineSpan(maxWidth, line.LineWidth);
                _canvas.Translate(lineX, 0);

                foreach (var cmd in line.Commands)
                {
                    cmd.Execute(_canvas);
                }
                _canvas.Translate(-lineX, 0);
            }
        }

        /// <summary>
        /// Returns the largest font spacing among the line's spans, or 0 when it has none,
        /// disposing each measuring paint.
        /// </summary>
        private float GetMaxHeightForLine(LineTextSpan line)
        {
            var height = 0f;
            
            foreach (var span in line.TextSpans)
            {
                using (var paint = span.GetFontPaint(Resolution, _antiAlias))
                {
                    height = Math.Max(height, paint.FontSpacing);
                }
            }

            return height;
        }

        /// <summary>
        /// Builds an arc on the oval inscribed in the box, starting at its leftmost point (180
        /// degrees). On a y-down canvas a positive sweep runs clockwise over the top and a negative
        /// one under the bottom, so text reads left to right along both half arcs. Other curve
        /// types throw. The caller disposes the path.
        /// </summary>
        private SKPath GetPathForTextCurve(ECurvedTextType curveType, DYMOSize size)
        {
            var path = new SKPath();
            var rect = new DYMORect(size).ToSKRect();
            switch (curveType)
            {
                case ECurvedTextType.TopArc:
                    path.AddArc(rect, 180, 180);
                    break;
                case ECurvedTextType.BottomArc:
                    path.AddArc(rect, 180, -180);
                    break;
                case ECurvedTextType.FullCircle:
                    path.AddArc(rect, 180, 360);
                    break;
                default:
                    throw new ArgumentException(string.Format("Curve type {0} not supported", curveType.ToString()));
            }

            return path;
        }

        #region Draw helpers

        /// <summary>
        /// Scopes one element draw: the constructor saves the canvas, moves it by Offset, recentres
        /// it for quarter turns and clips to the adjusted box; Dispose restores all of that. It
        /// must be disposed to keep Save and Restore paired.
        /// </summary>
        private class DrawHelper : IDisposable
        {
            private SkiaDrawingContext _dc;
            private DYMOSize _lblObjSize;

            public DrawHelper(SkiaDrawingContext dc, DYMOSize lblObjSize)
            {
                _dc = dc;
                _lblObjSize = lblObjSize;
                _dc._canvas.Save();
                _dc._canvas.Translate(_dc.Offset.ToSKPoint());

                // Handle 90 and 270 rotations
                if (dc.Rotation == ERotation.Rotation90 || dc.Rotation == ERotation.Rotation270)
                {
                    // The shift keeps the swapped box on the original centre in the current frame:
                    // a 200x50 box shifts by (75, -75), and the 50x200 box from (75, -75) to (125,
                    // 125) still centres on (100, 25).
                    _dc._canvas.Translate(lblObjSize.Width / 2f - lblObjSize.Height / 2f, lblObjSize.Height / 2f - lblObjSize.Width / 2f);
                }

                var adjustedSize = GetAdjustedSize();
                // Intersect only shrinks any existing clip; the false argument turns off
                // anti-aliasing on the clip edge.
                _dc._canvas.ClipRect(new SKRect(0, 0, adjustedSize.Width, adjustedSize.Height), SKClipOperation.Intersect, false);
            }

            public void Dispose()
            {
                _dc._canvas.Restore();
            }

            /// <summary>
            /// Reads Rotation on each call, so the result follows later Rotate or Restore calls.
            /// </summary>
            public DYMOSize GetAdjustedSize()
            {
                DYMOSize size = _lblObjSize;
                if (_dc.Rotation == ERotation.Rotation90 || _dc.Rotation == ERotation.Rotation270)
                {
                    size = new DYMOSize(size.Height, size.Width);
                }

                return size;
            }

            /// <summary>
            /// Maps each rotation to degrees for RotateDegrees, which turns clockwise on Skia's
            /// y-down canvas; any other value throws.
            /// </summary>
            internal static float GetDegrees(ERotation rotate)
            {
                float angle = 0;
                switch (rotate)
                {
                    case ERotation.Rotation0:
                        angle = 0;
                        break;
                    case ERotation.Rotation90:
                        angle = 90;
                        break;
                    case ERotation.Rotation180:
                        angle = 180;
                        break;
                    case ERotation.Rotation270:
                        angle = 270;
                        break;
                    default:
                        throw new ArgumentException("Unsupport rotation value");
                }

                return angle;
            }
        }

        #endregion

        #region cached stuff

        /// <summary>
        /// One recorded drawing step, replayed in DrawTextInternal's second pass once alignment
        /// offsets are known.
        /// </summary>
        internal interface ISkiaCommand
        {
            void Execute(SKCanvas canvas);
        }

        /// <summary>
        /// LineWidth is the summed advance of the line's spans. Commands are kept in draw order,
        /// with x relative to the line start and y relative to the top of the text block.
        /// </summary>
        internal class SkiaTextLine
        {
            public float LineWidth { get; set; }

            public List<ISkiaCommand> Commands = new List<ISkiaCommand>();
        }

        /// <summary>
        /// Draws text with its baseline at Y; Dispose releases the paint it holds.
        /// </summary>
        internal class SkiaTextCommand : ISkiaCommand, IDisposable
        {
            public string Text { get; private set; }
            public float X { get; private set; }
            public float Y { get; private set; }
            public SKPaint Paint { get; private set; }

            public SkiaTextCommand(string text, float x, float y, SKPaint paint)
            {
                Text = text;
                X = x;
                Y = y;
                Paint = paint;
            }

            public void Execute(SKCanvas canvas)
            {
                canvas.DrawText(Text, X, Y, Paint);
            }

            public void Dispose()
            {
                Paint.Dispose();
            }
        }

        /// <summary>
        /// Draws one underline segment with its own cloned paint, released on Dispose.
        /// </summary>
        internal class SkiaLineCommand : ISkiaCommand, IDisposable
        {
            public float X0 { get; private set; }
            public float Y0 { get; private set; }
            public float X1 { get; private set; }
            public float Y1 { get; private set; }
            public SKPaint Paint { get; private set; }

            public SkiaLineCommand(float x0, float y0, float x1, float y1, SKPaint paint)
            {
                X0 = x0;
                Y0 = y0;
                X1 = x1;
                Y1 = y1;
                Paint = paint;
            }

            public void Execute(SKCanvas canvas)
            {
                canvas.DrawLine(X0, Y0, X1, Y1, Paint);
            }

            public void Dispose()
            {
                Paint.Dispose();
            }
        }
        #endregion
    }
}
