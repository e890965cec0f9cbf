/*
 * Renders label content with SkiaSharp onto one SKCanvas held for the context's lifetime. Most
 * drawing methods wrap their work in a DrawHelper, which saves the canvas, shifts it by Offset,
 * compensates for a 90 or 270 degree Rotation, clips to the object's box and restores the canvas
 * when disposed. Rotate records the rotation that DrawHelper reads, and Restore sets it back to
 * Rotation0, so callers bracket rotated drawing with Save and Restore. Text is first measured into
 * per-line command lists and only then aligned and drawn. The Task-returning methods finish their
 * work before returning a completed task.
 */
using System.Threading.Tasks;
namespace DYMO.LabelAPI
{
    using DYMO.CrossPlatform.Common;
    using DYMO.CrossPlatform.Common.ServiceLocator;
    using DYMO.LabelAPI.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Reflection;
    using System.IO;

    using SkiaSharp;

    public class SkiaDrawingContext : IDrawingContext
    {
        /// <summary>
        /// Base64-encoded image that DrawLabelShapePath decodes and tiles behind the label shape
        /// when the label background color is fully transparent.
        /// </summary>
        private const string TRANSPARENT_BG_IMAGE = "iVBORw0KGgoAAAANSUhEUgAAACgAAAAoCAYAAACM/rhtAAAAAXNSR0IArs4c6QAAAHVJREFUWAnt07ENwCAMRFGTGbz/gvYOkJL+O1KK7wqKs9DTsapqx+Bk5uC2iGd02wfLfCBFVVBBKkDzdlBBKkDzdlBBKkDzdlBBKkDza79Dl9z57r6v+OwnoYQKKkgFaN4OKkgFaN4OKkgFaN4OKkgFaP73HTwexAsLyXOpYQAAAABJRU5ErkJggg==";
        /// <summary>
        /// Applied to the fill, stroke and text paints; DrawShapeRaw also requires
        /// prms.IsAntialiased.
        /// </summary>
        protected bool _antiAlias;
        /// <summary>
        /// One canvas shared by every method and by DrawHelper, so transforms and clips left by one
        /// call carry over to the next unless restored.
        /// </summary>
        protected SKCanvas _canvas;

        public SkiaDrawingContext(SKCanvas canvas, IResolution res, bool antiAlias, bool screenDC)
        {
            _canvas = canvas;
            _antiAlias = antiAlias;
            Resolution = res;
            IsScreenDC = screenDC;
            Offset = new DYMOPoint();
        }

        public IResolution Resolution { get; private set; }

        public DYMOPoint Offset { get; protected set; }

        /// <summary>
        /// Holds only the rotation last passed to Rotate, not the sum of rotations on the canvas;
        /// DrawHelper reads it to swap width and height.
        /// </summary>
        public ERotation Rotation { get; protected set; }

        public bool IsScreenDC { get; protected set; }

        /// <summary>
        /// Copies every barcode parameter except Size, which becomes the rotation-adjusted size,
        /// and hands the copy to an IBarcodeRenderer created through the service locator; it draws
        /// while DrawHelper's translation and clip are in effect.
        /// </summary>
        public void DrawBarcode(BarcodeDrawingParameters prms)
        {
            using (var drawHelper = new DrawHelper(this, prms.Size))
            {
                var newPrms = new BarcodeDrawingParameters(drawHelper.GetAdjustedSize(),
                                                            prms.HorizontalAlignment,
                                                            prms.VerticalAlignment,
                                                            prms.BarcodeType,
                                                            prms.BarcodeSize,
                                                            prms.TextPosition,
                                                            prms.Data,
                                                            prms.FontInfo,
                                                            prms.BarBrush, 
                                                            prms.SpaceBrush,
                                                            prms.DrawingContext, 
                                                            prms.ResolutionHint,
                                                            prms.IsScreenDC);
                var barcodeDrawer = ServiceLocator.Instance.CreateTypeFromInterface<IBarcodeRenderer>();
                barcodeDrawer.RenderBarcode(newPrms);
            }
        }

        public void DrawImage(byte[] bytes, ImageDrawingParameters prms)
        {
            // Errors are logged rather than thrown: drawing failures by the inner handlers and a
            // NullReferenceException anywhere in the method by the outer one, so a bad image
            // leaves this object undrawn and the call returns normally.
            try
            {
                using (var drawHelper = new DrawHelper(this, prms.Size))
                {
                    var size = drawHelper.GetAdjustedSize();

                    using (var img = SKImage.FromEncodedData(SKData.CreateCopy(bytes)))
                    {
                        var newSize = size;
                        var offset = new DYMOPoint();
                        // Uniform fits the image to the box and aligns it, and None keeps the
                        // image's own pixel size and aligns it. Any other mode keeps the zero
                        // offset and the full box, so the image is stretched to fill it.
                        if (prms.ScaleMode == EScaleMode.Uniform)
                        {
                            newSize = size.ScaleSizeToFit(new DYMOSize(img.Width, img.Height));
                            offset = AlignmentHelpers.AdjustForAlignments(prms.HorizontalAlignment, prms.VerticalAlignment, size, newSize);
                        }
                        else if (prms.ScaleMode == EScaleMode.None)
                        {
                            newSize = new DYMOSize(img.Width, img.Height);
                            offset = AlignmentHelpers.AdjustForAlignments(prms.HorizontalAlignment, prms.VerticalAlignment, size, newSize);
                        }

                        using (var paint = new SKPaint())
                        {
                            paint.FilterQuality = SKFilterQuality.High;
                            // The caller's color matrix and the grayscale matrix are composed into
                            // one filter for this draw.
                            paint.ColorFilter = SKColorFilter.CreateCompose(SKColorFilter.CreateColorMatrix(prms.ColorMatrix), SKColorFilter.CreateColorMatrix(DYMOColorFilters.GRAYSCALE));
                            var rect = new DYMORect(offset, newSize);
                            try
                            {
                                _canvas.DrawImage(img, rect.ToSKRect(), paint);
                            }
                            // Sometimes random NullReferenceException’s were occurring in the SKImage.FromEncodedData(SKData.CreateCopy(bytes))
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
                DYMOLog.Error(ex);
            }
        }

        /// <summary>
        /// Fills the label outline with fillBrush and optionally draws an embedded overlay image;
        /// it does nothing unless path is a SkiaPath. All drawing happens between Save and Restore,
        /// so the rotation set for portrait die-cut labels ends with this call.
        /// </summary>
        public void DrawLabelShapePath(IPath path, IDYMOBrush fillBrush, ILabel<ILayoutManager> label)
        {
            var skPath = path as SkiaPath;
            if (skPath != null)
            {
                var fillPaint = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = fillBrush.ToSKColor(),
                    IsAntialias = _antiAlias
                };

                // draw background image
                if (label.LabelInfo.BackgroundColor.A == 0.0f)
                {
                    var tileRect = new DYMORect(new DYMOSize(40f, 40f));
                    var tileSKRect = tileRect.ToSKRect();
                    var recorder = new SKPictureRecorder();
                    var canvas = recorder.BeginRecording(tileSKRect);
                    canvas.DrawImage(SKImage.FromBitmap(SKBitmap.Decode(Convert.FromBase64String(TRANSPARENT_BG_IMAGE))),
                        new SKRect(0, 0, 40f, 40f));
                    var pattern = SKImageFilter.CreatePicture(recorder.EndRecording());
                    var bgRect = ResolutionHelper.ToPixelFromInches(new DYMORect(label.LabelSize), Resolution).ToSKRect();
                    // For die-cut labels turned away from their default orientation the tile
                    // area's sides are swapped, e.g. 600 by 200 pixels becomes 200 by 600.
                    if (label.LabelInfo is IDieCutLabelInfo && label.Orientation != label.PaperInfo.DefaultOrientation)
                    {
                        bgRect = new SKRect(0, 0, bgRect.Height, bgRect.Width);
                    }
                    var filter = SKImageFilter.CreateTile(tileSKRect, bgRect, pattern);
                    fillPaint.ImageFilter = filter;
                }

                Save();

                var size = ResolutionHelper.ToPixelFromInches(label.LabelSize, Resolution);

                // Portrait die-cut labels are drawn through a 90 degree rotation about the point
                // (height, width) plus a downward shift by the width; Rotate also sets Rotation to
                // Rotation90 until the Restore at the end.
                if (label.LabelInfo is IDieCutLabelInfo && label.Orientation == ELabelOrientation.Portrait)
                {
                    Rotate(ERotation.Rotation90, size.Height, size.Width);
                    Translate(0, size.Width);
                }

                _canvas.DrawPath(skPath.GetNativePath() as SKPath, fillPaint);

                // draw die-cut overlay image if available
                if (!string.IsNullOrEmpty(label.LabelInfo.BackgroundImage))
                {
                    string imgName;
                    if (Resolution.DPI < 100f)
                    {
                        imgName = label.LabelInfo.BackgroundImage + ".png";
                    }
                    else
                    {
                        imgName = label.LabelInfo.BackgroundImage + "@2x.png";
                    }

                    using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("DYMO.LabelAPI.Resources.Images." + imgName))
                    using (var ms = new MemoryStream())
                    {
                        stream.CopyTo(ms);
                        var img = SKImage.FromEncodedData(SKData.CreateCopy(ms.ToArray()));

                        var bgRect = ResolutionHelper.ToPixelFromInches(new DYMORect(label.LabelSize), Resolution).ToSKRect();
                        var offset = ResolutionHelper.ToPixelFromInches(label.LabelSize, Resolution);

                        // The overlay is turned 180 degrees about the label's center. In portrait
                        // the center uses swapped dimensions and the destination rect is
                        // transposed, so 0,0,W,H becomes 0,0,H,W.
                        if (label.Orientation == ELabelOrientation.Landscape)
                        {
                            Rotate(ERotation.Rotation180, offset.Width / 2, offset.Height / 2);
                        }
                        else
                        {
                            Rotate(ERotation.Rotation180, offset.Height / 2, offset.Width / 2);
                            bgRect = new SKRect(bgRect.Top, bgRect.Left, bgRect.Height, bgRect.Width);
                        }
                        _canvas.DrawImage(img, bgRect);
                    }
                }

                Restore();
            }
        }

        public void DrawLine(LineDrawingParameters prms)
        {
            if (prms.Size.Width < 1 || prms.Size.Height < 1) // avoids NaN problem "System.MissingMethodException: Cannot dynamically create an instance of type 'System.NaN'. Reason: No parameterless constructor defined"
            {
                DYMOLog.Info(string.Format("Line props Width:{0}, Height:{1}", prms.Size.Width, prms.Size.Height));
                return;
            }

            // layout and draw line along its center from Left/Top corner to Right/Bottom corner
            using (var drawHelper = new DrawHelper(this, prms.Size))
            {
                // Thickness is given in points and converted to pixels; the dash pattern is scaled
                // from that pixel thickness.
                float thickness = ResolutionHelper.ToPixelFromPoint(prms.LineThickness, Resolution);

                var linePaint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = prms.LineBrush.ToSKColor(),
                    StrokeWidth = thickness,
                    PathEffect = prms.DashPattern.ToSKPathEffect(thickness),
                    IsAntialias = _antiAlias
                };

                DYMORect rect = new DYMORect(drawHelper.GetAdjustedSize());
                DYMOPoint start;
                DYMOPoint end;

                // Horizontal and Vertical run between the midpoints of opposite edges.
                // ForwardDiagonal goes from bottom-left up to top-right, and BackwardDiagonal from
                // top-left down to bottom-right. Unknown types draw a zero-length line at the
                // origin.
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
                    default:
                        start = new DYMOPoint();
                        end = new DYMOPoint();
                        break;
                }

                _canvas.DrawLine(start.X, start.Y, end.X, end.Y, linePaint);
            }
        }

        /// <summary>
        /// Overwrites prms.Size with the rotation-adjusted size before drawing, so the caller's
        /// parameters object is changed by this call.
        /// </summary>
        public Task DrawShape(ShapeDrawingParameters prms)
        {
            // layout and draw shape so it fits into bounding box (rectangle or ellipse to cover the area)
            using (var drawHelper = new DrawHelper(this, prms.Size))
            {
                prms.Size = drawHelper.GetAdjustedSize();
                DrawShapeRaw(prms);
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Unlike DrawShape, passes a new parameters object and leaves prms unchanged; the box is
        /// the rotation-adjusted size.
        /// </summary>
        public Task DrawText(TextDrawingParameters prms)
        {
            //layout text in bounding box
            using (var drawHelper = new DrawHelper(this, prms.Size))
            {
                var adjustedSize = drawHelper.GetAdjustedSize();
                DrawTextInternal(new TextDrawingParameters(prms.FormattedText, adjustedSize, prms.BackgroundBrush));
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Draws the whole text along an arc inside the object's box using only the first span's
        /// font, shifted off the path by half that font's spacing.
        /// </summary>
        public void DrawCircularText(CircularTextDrawingParameters prms)
        {
            using (var drawHelper = new DrawHelper(this, prms.Size))
            {
                using (var path = GetPathForTextCurve(prms.CurveType, drawHelper.GetAdjustedSize()))
                {
                    using (var paint = prms.FormattedText.FirstLineTextSpans.FirstSpan.GetFontPaint(Resolution, _antiAlias))
                    {
                        paint.MeasureTextExt(prms.FormattedText.ToString());
                        var baseline = paint.FontSpacing;
                        _canvas.DrawTextOnPath(prms.FormattedText.ToString(), path, 0, baseline/2 ,  paint);
                    }
                }
            }
        }

        public Task Rotate(ERotation rotate)
        {
            Rotate(rotate, 0, 0);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Rotates about (centerX, centerY); with y pointing down, positive degrees turn clockwise,
        /// so Rotation90 maps the x axis onto the downward y axis.
        /// </summary>
        public Task Rotate(ERotation rotate, float centerX, float centerY)
        {
            Rotation = rotate;
            float degrees = DrawHelper.GetDegrees(rotate);

            _canvas.RotateDegrees(degrees, centerX, centerY);
            return Task.CompletedTask;
        }

        public Task Translate(float x, float y)
        {
            _canvas.Translate(x, y);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Saves the canvas matrix and clip only; Rotation is not saved, and Restore resets it to
        /// Rotation0 rather than to its value at Save time.
        /// </summary>
        public Task Save()
        {
            _canvas.Save();
            return Task.CompletedTask;
        }

        public Task Restore()
        {
            _canvas.Restore();
            // after each restore we need to lift possible change of coordinates caused by Rotate() as it is the same instance of canvas
            // issue test case: design EVAL-750509 Supertape Lite Template.dymo: first object is 180 degree rotated text, then Barcode objects which need coordinates adjusted back
            // similarly for "Translate" method
            Rotation = ERotation.Rotation0;
            return Task.CompletedTask;
        }

        public Task DrawShapeRaw(ShapeDrawingParameters prms)
        {
            // inflate the rectangle by 2 * the half width of the line to account for the
            // line width that's drawn outside of the rectangle above the specified geometry
            // we need to even it out in the other direction as well
            float pixelThickness = ResolutionHelper.ToPixelFromPoint(prms.LineThickness, Resolution);
            // Rounds the stroke to an even pixel count so half of it is whole. Math.Round rounds
            // halves to even: 3.2 px gives 4, 5 px gives Round(2.5)=2 and thus 4, and 1 px gives
            // 0, which Skia draws as a hairline.
            pixelThickness = (float)(System.Math.Round(pixelThickness / 2) * 2);

            var strokePaint = new SKPaint
            {
                Style = SKPaintStyle.Stroke,
                Color = prms.LineBrush.ToSKColor(),
                StrokeWidth = pixelThickness,
                PathEffect =  prms.DashPattern.ToSKPathEffect(pixelThickness),
                IsAntialias = prms.IsAntialiased && _antiAlias
            };

            var fillPaint = new SKPaint
            {
                Style = SKPaintStyle.Fill,
                Color = prms.FillBrush.ToSKColor(),
                IsAntialias = prms.IsAntialiased && _antiAlias
            };

            var r = new DYMORect(prms.Size).ToSKRect();
            // Shrinks the rect by half the stroke on every side so the stroke stays inside the
            // box, e.g. a 4 px stroke on a 100 by 50 box gives a path rect from (2,2) to (98,48).
            var inf = strokePaint.StrokeWidth / -2.0f;
            r.Inflate(inf, inf);

            // get shape geometry
            var path = prms.GetPath(r);
            // A null geometry draws nothing; otherwise the fill is always drawn and the outline
            // only when LineThickness is positive.
            if (path != null)
            {
                _canvas.DrawPath(path, fillPaint);
                if (prms.LineThickness > 0)
                {
                    _canvas.DrawPath(path, strokePaint);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Paints the background over the whole box and stops there if there are no spans or every
        /// span's text is empty. Otherwise it measures each line into commands and draws them
        /// aligned in the box. It draws from the canvas origin, so callers set up translation and
        /// clipping first, as DrawText does through DrawHelper.
        /// </summary>
        internal virtual void DrawTextInternal(TextDrawingParameters prms)
        {
            var rect = new DYMORect(prms.Size);

            var backgroundPaint = new SKPaint
            {
                Color = prms.BackgroundBrush.ToSKColor(),
                Style = SKPaintStyle.Fill,
                IsAntialias = _antiAlias
            };
            _canvas.DrawRect(rect.ToSKRect(), backgroundPaint);

            if (!prms.FormattedText.AllTextSpans.Any())
            {
                return;
            }

            if (prms.FormattedText.AllTextSpans.Where(p => !string.IsNullOrEmpty(p.Text)).Count() == 0)
            {
                return;
            }

            // MakeVertical and UpdateAutoFitFontSize act on this clone rather than on
            // prms.FormattedText.
            var formatted = prms.FormattedText.Clone() as DYMOFormattedText;

            if (formatted.IsVertical)
            {
                formatted.MakeVertical();
            }

            // The autofit size is computed against the box converted back from pixels to inches.
            formatted.UpdateAutoFitFontSize(ResolutionHelper.ToInchesFromPixel(prms.Size, Resolution));

            var lines = new List<SkiaTextLine>();

            // Running height of the lines so far; each line's baseline is taken from it after that
            // line's own height is added.
            var totalLinesHeight = 0.0f;
            //  line maximum width including start and end position adjustments (e.g. " test text example " have width 520 and not 513px)
            var maximumLineWidth = 0.0f;
            var autoFitSizePx = ResolutionHelper.ToPixelFromPoint(formatted.AutoFitSizePoints, Resolution);

            foreach (var p in formatted.LineTextSpans)
            {
                foreach (var line in p.SplitIntoLines(false))
                {
                    var result = new SkiaTextLine();
                    if (line.TextSpans.Count > 0)
                    {
                        var totalWidth = 0.0f;
                        if (formatted.FitMode == ETextFitMode.AlwaysFit)
                        {
                            // use autofitted font for entire line
                            using (var paint = line.FirstSpan.GetFontPaint(autoFitSizePx, _antiAlias))
                            {
                                totalLinesHeight += paint.FontSpacing;
                            }
                        }
                        else
                        {
                            // we should use each font size which is larger than autofit size at least
                            totalLinesHeight += GetMaxHeightForLine(line);
                        }

                        IEnumerable<TextSpan> spans = line.TextSpans;
                        // When the UI culture name is exactly "ar", each line's spans are placed
                        // in reverse order, so the last span starts at x = 0; a name such as
                        // "ar-SA" does not match.
                        if (Thread.CurrentThread.CurrentUICulture.Name == "ar")
                        {
                            spans = spans.Reverse();
                        }

                        foreach (var span in spans)
                        {
                            var fontSize = (formatted.FitMode == ETextFitMode.AlwaysFit) ?
                                autoFitSizePx :
                                ResolutionHelper.ToPixelFromPoint(span.FontInformation.FontSize, Resolution);

                            var paint = span.GetFontPaint(fontSize, _antiAlias);
                            var bounds = default(SKRect);

                            // requires text just one line long, no NewLine characters
                            var textWidth = paint.MeasureTextExt(span.Text, ref bounds);

                            // y = 0 is top in Skia, but bottom in WPF where (y=0,x=0) is bottom left
                            var y = totalLinesHeight - paint.FontMetrics.Leading - paint.FontMetrics.Descent;

                            result.Commands.Add(new SkiaTextCommand(span.Text, totalWidth, y, paint));

                            if (span.FontInformation.IsUnderline)
                            {
                                // The underline uses a copy of the text paint with the font's
                                // underline thickness, offset from the baseline by the font's
                                // underline position and spanning the span's measured width.
                                SKPaint linePaint = paint.Clone();
                                linePaint.StrokeWidth = paint.FontMetrics.UnderlineThickness.Value;
                                float linePos = paint.FontMetrics.UnderlinePosition.Value;
                                result.Commands.Add(new SkiaLineCommand(totalWidth, y + linePos, totalWidth + textWidth, y + linePos, linePaint));
                            }

                            // The next span starts where this one ended, so LineWidth ends as the
                            // full width of the line.
                            totalWidth += textWidth;

                            result.LineWidth = totalWidth;
                        }
                        lines.Add(result);
                        maximumLineWidth = Math.Max(maximumLineWidth, totalWidth);
                    }
                }
            }

            // alignment
            var xOffs = formatted.GetHorizontalAlignOffsetOfLineSpan(prms.Size.Width, maximumLineWidth);
            var yOffs = formatted.GetVerticalAlignOffsetOfLineSpan(prms.Size.Height, totalLinesHeight);

            _canvas.Translate(xOffs, yOffs);
            foreach (var line in lines)
            {
                // Each line is then offset within the widest line's width, and the shift is
                // reversed after the line so per-line offsets do not add up.
                var lineXOffs = formatted.GetHorizontalAlignOffsetOfLineSpan(maximumLineWidth, line.LineWidth);
                _canvas.Translate(lineXOffs, 0f);
                foreach (var cmd in line.Commands)
                {
                    cmd.Execute(_canvas);
                }
                _canvas.Translate(-lineXOffs, 0f);
            }
        }

        /// <summary>
        /// Largest font spacing among the line's spans at their own sizes; 0 for a line without
        /// spans.
        /// </summary>
        private float GetMaxHeightForLine(LineTextSpan line)
        {
            var result = 0.0f;
            foreach (var span in line.TextSpans)
            {
                using (var paint = span.GetFontPaint(Resolution, _antiAlias))
                {
                    result = Math.Max(result, paint.FontSpacing);
                }
            }
            return result;
        }

        /// <summary>
        /// Builds an arc on the ellipse inscribed in the box, starting at its left-most point (180
        /// degrees). With y pointing down, TopArc sweeps clockwise over the top to the right,
        /// BottomArc sweeps the other way under the bottom, and FullCircle goes all the way round.
        /// Other types throw.
        /// </summary>
        private SKPath GetPathForTextCurve(ECurvedTextType curveType, DYMOSize size)
        {
            var path = new SKPath();
            var r = new DYMORect(size).ToSKRect();

            switch (curveType)
            {
                case ECurvedTextType.TopArc:
                    path.AddArc(r, 180, 180);
                    break;
                case ECurvedTextType.BottomArc:
                    path.AddArc(r, 180, -180);
                    break;
                case ECurvedTextType.FullCircle:
                    path.AddArc(r, 180, 360);
                    break;
                default:
                    throw new ArgumentException($"Curve type {curveType.ToString()} not supported");
            }
            return path;
        }

        /// <summary>
        /// One measured line: its commands in drawing order, positioned from x = 0, and its total
        /// width, used for per-line alignment.
        /// </summary>
        internal class SkiaTextLine
        {
            public float LineWidth { get; set; }

            public List<ISkiaCommand> Commands = new List<ISkiaCommand>();
        }

        /// <summary>
        /// Draws one span's text with its left end at X and its baseline at Y; Dispose releases the
        /// paint it holds.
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
        /// Draws one underline segment with its own cloned paint, separate from the text command's
        /// paint.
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

        /// <summary>
        /// Scopes one object's drawing. The constructor saves the canvas, applies Offset and
        /// rotation compensation and clips to the box, and Dispose restores the canvas, so it
        /// belongs in a using block around the draw.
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
                if (dc.Rotation == ERotation.Rotation90 || 
                    dc.Rotation == ERotation.Rotation270)
                {
                    // For 90 or 270 degrees the box is shifted by half the difference of its
                    // sides, e.g. a 200 by 100 object moves by (50, -50), centering the swapped
                    // 100 by 200 box on the original one.
                    _dc._canvas.Translate(lblObjSize.Width / 2 - lblObjSize.Height / 2, lblObjSize.Height / 2 - lblObjSize.Width / 2);
                }

                var adjSize = GetAdjustedSize();
                // Clips to the adjusted box so nothing drawn for this object spills outside it;
                // the clip ends with the Restore in Dispose.
                _dc._canvas.ClipRect(new SKRect(0, 0, adjSize.Width, adjSize.Height), SKClipOperation.Intersect);
           }

            public void Dispose()
            {
                _dc._canvas.Restore();
            }

            /// <summary>
            /// Swaps width and height for 90 and 270 degrees, e.g. 200 by 100 becomes 100 by 200;
            /// other rotations keep the size.
            /// </summary>
            public DYMOSize GetAdjustedSize()
            {
                var result = _lblObjSize;

                if (_dc.Rotation == ERotation.Rotation90 ||
                    _dc.Rotation == ERotation.Rotation270)
                {
                    result = new DYMOSize(result.Height, result.Width);
                }
                return result;
            }

            /// <summary>
            /// Maps the rotation enum to degrees; an undefined value throws ArgumentException.
            /// </summary>
            internal static float GetDegrees(ERotation rotate)
            {
                var result = 0.0f;
                switch (rotate)
                {
                    case ERotation.Rotation0:
                        result = 0.0f;
                        break;
                    case ERotation.Rotation90:
                        result = 90.0f;
                        break;
                    case ERotation.Rotation180:
                        result = 180.0f;
                        break;
                    case ERotation.Rotation270:
                        result = 270.0f;
                        break;
                    default:
                        throw new ArgumentException("Unsupport rotation value");
                }

                return result;
            }
        }

        /// <summary>
        /// Drawing step recorded while text is measured and executed against the canvas once
        /// alignment is known.
        /// </summary>
        internal interface ISkiaCommand
        {
            void Execute(SKCanvas canvas);
        }
    }
}
