/*
 * Renders label text and rectangular shapes onto a WPF DrawingContext through the IDrawingContext
 * contract. Translate, Rotate and Clip only change a private current state (a matrix plus a clip
 * geometry), and Save/Restore keep copies of that state on a stack. Drawing happens inside
 * RenderStateContext, which pushes the downscale, the transform and the clip onto the WPF context
 * and pops them again in reverse order. DrawText and DrawShape run inside a LabelContext that
 * saves the state, offsets it, clips it to the object and restores it when disposed. Text is split
 * into lines of WpfTextCommand objects, placed by alignment or by the optional HRT zone, and then
 * executed. WpfHelper supplies the brush, typeface and alignment conversions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
namespace DYMO.CALROREX.Runtime.WpfDrawingContext
{
    internal partial class WpfDrawingContext : IDrawingContext
    {
        /// <summary>
        /// Save pushes a copy of _current here and Restore pops it back, so every Save must be
        /// matched by exactly one Restore.
        /// </summary>
        private readonly Stack<RenderState> _stateStack = new();
        private readonly FlowDirection _flowDirection;
        /// <summary>
        /// Uniform scale pushed under every drawing. Values divided by it turn output pixels into
        /// drawing units: with a downscale of 2, 1f / _downscale is 0.5 units, which becomes 1
        /// pixel after scaling.
        /// </summary>
        private readonly float _downscale;
        /// <summary>
        /// When set, each text is placed within a zone of this height.
        /// Null disables the adjustment.
        /// </summary>
        private readonly double? _hrtZoneHeight;

        /// <summary>
        /// Output-pixel nudges for HRT text, divided by _downscale where they are used: a lift for
        /// a zone at the top and a downward shift for a zone at the bottom.
        /// </summary>
        private const float HrtTextLiftTop = 1f;
        private const float HrtTextShiftBottom = 2f;

        private readonly DrawingContext _drawingContext;
        /// <summary>
        /// The transform and clip that the next drawing will use. RenderState is a struct, so
        /// assigning it copies the matrix and the clip reference.
        /// </summary>
        private RenderState _current = new RenderState
        {
            Transform = Matrix.Identity,
            Clip = null,
        };

        public IResolution Resolution { get; }
        public DYMOPoint Offset { get; }
        public ERotation Rotation { get; }
        public bool IsScreenDC { get; }

        public WpfDrawingContext(DrawingContext drawingContext, IResolution resolution, FlowDirection flowDirection, bool isScreenDc, double? hrtZoneHeight = null)
        {
            _flowDirection = flowDirection;
            _drawingContext = drawingContext;
            Resolution = resolution;
            IsScreenDC = isScreenDc;
            Offset = new DYMOPoint();
            // A zero or negative downscale becomes 1, so the later divisions and the
            // ScaleTransform always get a positive factor.
            _downscale = resolution.Downscale > 0 ? resolution.Downscale : 1f;
            _hrtZoneHeight = hrtZoneHeight;
        }

        /// <summary>
        /// The size is swapped for 90 and 270 degree rotation before drawing. The translation and
        /// clip set up by LabelContext, and the block translation added by DrawTextInternal, are
        /// all undone when the using block ends. The work is synchronous and returns a completed
        /// task.
        /// </summary>
        public Task DrawText(TextDrawingParameters prms)
        {
            // Start render context
            using (new LabelContext(this, prms.Size))
            {
                var adjustedLabelObjSize = GetAdjustedSize(prms.Size);

                DrawTextInternal(new TextDrawingParameters(prms.FormattedText, adjustedLabelObjSize, prms.BackgroundBrush, prms.RectParam));
            }

            return Task.CompletedTask;
        }

        public Task DrawShape(ShapeDrawingParameters prms)
        {
            // For aliased shapes, this is one output pixel of padding on the left and right.
            // Antialiased shapes get none.
            var lineHorizontalOffset = prms.IsAntialiased ? 0 : 1f / _downscale;
            // Translate adds directly to OffsetY, so an offset below half a unit means the shape
            // sits at the top of its parent.
            var lineAtTop = _current.Transform.OffsetY < 0.5;

            // For aliased shapes, this is how far the HRT zone reaches beyond the shape's height.
            var lineVerticalOffset = prms.IsAntialiased ? 0 : GetHrtZoneExtra(prms.Size.Height);

            // Example with downscale 1, zone 40, height 30, aliased: at the top, h=1, v=10, top=1
            // and bottom=10; at the bottom, top=10 and bottom=1. Antialiased shapes get 0 for
            // both.
            var extraTopExtent = lineHorizontalOffset > 0 && lineAtTop ? lineHorizontalOffset : lineVerticalOffset;
            var extraHeightExtent = lineHorizontalOffset > 0 ? lineAtTop ? lineVerticalOffset : lineHorizontalOffset : 0;

            // The clip is sized to the enlarged shape. Clips are pushed after the full transform
            // at draw time, so this rectangle lines up with the shifted rectangle drawn below.
            using var labelContext = new LabelContext(this, prms.Size, new Rect(0, 0, prms.Size.Width + 2 * lineHorizontalOffset, prms.Size.Height + extraTopExtent + extraHeightExtent));

            prms.Size = GetAdjustedSize(prms.Size);

            if (lineHorizontalOffset > 0)
            {
                // Shifts the origin left by the padding and up by the top extension, so the
                // enlarged rectangle spans above and below the original. At the top, it reaches 1
                // pixel up and 10 down; at the bottom, 10 up and 1 down.
                Translate(-lineHorizontalOffset, (lineAtTop ? -extraTopExtent : -lineVerticalOffset));
                prms.Size = new DYMOSize(prms.Size.Width + 2 * lineHorizontalOffset, prms.Size.Height + extraTopExtent + extraHeightExtent);
            }

            // Antialiased shapes are snapped with guidelines, and the others are drawn with
            // aliased edges.
            DrawShapeCore(prms, !prms.IsAntialiased);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Skips LabelContext, the Offset translation, the rotation size swap and the padding, and
        /// draws with guideline snapping under whatever state is current.
        /// </summary>
        public Task DrawShapeRaw(ShapeDrawingParameters prms) =>
            DrawShapeCore(prms, aliased: false);

        private Task DrawShapeCore(ShapeDrawingParameters prms, bool aliased)
        {
            var thicknessPixel = ResolutionHelper.ToPixelFromPoint(prms.LineThickness, Resolution);
            // Rounds the width to an even number of pixels so that half of it is a whole pixel.
            // Midpoints round to even: 3 px gives round(1.5)=2 and so 4, while 5 px gives
            // round(2.5)=2 and so also 4.
            thicknessPixel = (float)(System.Math.Round(thicknessPixel / 2) * 2);

            var rect = new Rect(0, 0, prms.Size.Width, prms.Size.Height);

            float lineHalfWidth = -thicknessPixel / 2;
            // The stroke is centred on the geometry's edge, so shrinking by half its width keeps
            // the whole outline inside the size. For example, 100x30 with a 4 px pen becomes
            // (2,2,96,26).
            rect.Inflate(lineHalfWidth, lineHalfWidth);

            // Only DYMOSolidColorBrush is accepted, and any other brush type throws on the cast.
            // Channels run from 0 to 1 and are scaled to bytes with truncation, so 1.0 gives 255
            // and 0.5 gives 127.
            var fillColor = ((DYMOSolidColorBrush)prms.FillBrush).Color;
            var fillBrush = new SolidColorBrush(Color.FromArgb(
                (byte)(fillColor.A * 255), (byte)(fillColor.R * 255), (byte)(fillColor.G * 255), (byte)(fillColor.B * 255)));

            var lineColor = ((DYMOSolidColorBrush)prms.LineBrush).Color;
            var pen = new Pen(new SolidColorBrush(Color.FromArgb(
                (byte)(lineColor.A * 255), (byte)(lineColor.R * 255), (byte)(lineColor.G * 255), (byte)(lineColor.B * 255))), thicknessPixel)
            {
                DashStyle = ToDashStyle(prms.DashPattern, thicknessPixel),
            };

            // Downscale, transform and clip apply to both branches below and are popped when the
            // block ends.
            using (new RenderStateContext(_drawingContext, _current, _downscale))
            {
                var outlined = new RectangleGeometry(rect);

                if (!aliased)
                {
                    // Align the shape to the device pixel grid
                    _drawingContext.PushGuidelineSet(new GuidelineSet(
                        new[] { -_current.Transform.OffsetX },
                        new[] { -_current.Transform.OffsetY }));
                    _drawingContext.DrawGeometry(fillBrush, pen, outlined);
                    // Removes only the guideline set, which keeps the pops done by
                    // RenderStateContext balanced.
                    _drawingContext.Pop();
                }
                else
                {
                    var outlineGroup = new DrawingGroup();
                    // Aliased edge mode on the group turns off antialiasing for everything drawn
                    // inside it, without affecting the main context.
                    System.Windows.Media.RenderOptions.SetEdgeMode(outlineGroup, System.Windows.Media.EdgeMode.Aliased);
                    using (var gc = outlineGroup.Open())
                    {
                        gc.DrawGeometry(fillBrush, pen, outlined);
                    }
                    _drawingContext.DrawDrawing(outlineGroup);
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// WPF dash entries are multiples of the pen thickness, so Dash {2,1} with a 4 px pen gives
        /// 8 px dashes and 4 px gaps. Entries alternate between dash and gap, starting with a dash.
        /// </summary>
        public static DashStyle ToDashStyle(EDashPattern pattern, float thickness)
        {
            float[] pt;
            switch (pattern)
            {
            case EDashPattern.Dot:
                pt = new[] { 1f, 1f };
                break;
            case EDashPattern.Dash:
                pt = new[] { 2f, 1f };
                break;
            case EDashPattern.LongDash:
                pt = new[] { 5f, 2f };
                break;
            case EDashPattern.DashDotDot:
                pt = new[] { 2f, 1f, 10f, 1f };
                break;
            case EDashPattern.DashLongDash:
                pt = new[] { 10f, 1f, 2f, 1f, 2f, 1f };
                break;
            case EDashPattern.TrainTracks:
                pt = new[] { 3f, 2f };
                break;
            case EDashPattern.DashDot:
                pt = new[] { 2f, 1f, 5f, 1f };
                break;

            case EDashPattern.Solid:
            default:
                pt = new float[2];
                break;
            }

            // An offset of 0 starts the pattern at the beginning of each path.
            return new DashStyle(pt.Select(x => (double)x).ToArray(), 0);
        }

        /// <summary>
        /// Changes only the stored matrix, and nothing reaches WPF until a RenderStateContext is
        /// opened. Matrix.Translate appends, so x and y are added straight to OffsetX/OffsetY
        /// whatever the earlier rotation or scale.
        /// </summary>
        public Task Translate(float x, float y)
        {
            var matrix = _current.Transform;

            matrix.Translate(x, y);

            _current.Transform = matrix;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Appends a rotation about the origin, which also turns any translation already in the
        /// matrix.
        /// </summary>
        public Task Rotate(ERotation rotate)
        {
            var matrix = _current.Transform;
            matrix.Rotate(GetDegrees(rotate));
            _current.Transform = matrix;
            return Task.CompletedTask;
        }

        public Task Rotate(ERotation rotate, float centerX, float centerY)
        {
            var matrix = _current.Transform;
            matrix.Rotate(GetDegrees(rotate));
            _current.Transform = matrix;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each clip is intersected with the existing one, so nested contexts can only shrink the
        /// visible area. The geometry is read in the coordinate space of the transform current at
        /// draw time, not at this call.
        /// </summary>
        private void Clip(Rect rect)
        {
            var rectGeometry = new RectangleGeometry(rect);
            _current.Clip = _current.Clip != null
                ? Geometry.Combine(_current.Clip, rectGeometry, GeometryCombineMode.Intersect, null)
                : rectGeometry;
        }

        private void Scale(double sx, double sy)
        {
            var matrix = _current.Transform;
            matrix.Scale(sx, sy);
            _current.Transform = matrix;
        }

        /// <summary>
        /// 90 and 270 degree rotations swap the axes, so 100x30 becomes 30x100. Other rotations
        /// return the size unchanged.
        /// </summary>
        private DYMOSize GetAdjustedSize(DYMOSize lblObjSize)
        {
            var isSwapWidthHeight = Rotation == ERotation.Rotate90Degrees || Rotation == ERotation.Rotate270Degrees;

            return isSwapWidthHeight ? new DYMOSize(lblObjSize.Height, lblObjSize.Width) : lblObjSize;
        }

        private static float GetDegrees(ERotation rotate)
        {
            switch (rotate)
            {
            case ERotation.Rotate0Degrees:
                return 0;

            case ERotation.Rotate90Degrees:
                return 90;

            case ERotation.Rotate180Degrees:
                return 180;

            case ERotation.Rotate270Degrees:
                return 270;
            }
            // Any value outside the four listed rotations throws.
            throw new ArgumentException("Unsupported rotation value");
        }

        public Task Save()
        {
            // The stored copy gets its own clone of the clip geometry. Transform is a value type
            // and is copied by assignment.
            _stateStack.Push(new RenderState
            {
                Transform = _current.Transform,
                Clip = _current.Clip?.Clone(),
            });
            return Task.CompletedTask;
        }

        public Task Restore()
        {
            // Replaces the whole current state, dropping any translation or clip added since the
            // matching Save. An unmatched Restore throws because the stack is empty.
            _current = _stateStack.Pop();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Scopes one label object. The constructor saves and then moves and clips the state, and
        /// Dispose restores it, so nothing leaks into the next object.
        /// </summary>
        private class LabelContext : IDisposable
        {
            private readonly WpfDrawingContext _dc;

            public LabelContext(WpfDrawingContext dc, DYMOSize lblObjSize, Rect? clipRect = null)
            {
                _dc = dc;
                // Save must come first so that the translations and clip below are all undone by
                // Dispose.
                _dc.Save();

                _dc.Translate(_dc.Offset.X, _dc.Offset.Y);

                if (dc.Rotation == ERotation.Rotate90Degrees || dc.Rotation == ERotation.Rotate270Degrees)
                {
                    // Keeps the swapped box centred where the original was. For 100x30 at 90
                    // degrees, this translates by (50-15, 15-50) = (35, -35).
                    _dc.Translate((float)lblObjSize.Width / 2 - (float)lblObjSize.Height / 2, (float)lblObjSize.Height / 2 - (float)lblObjSize.Width / 2);
                }

                var adjustedLabelObjSize = _dc.GetAdjustedSize(lblObjSize);
                _dc.Clip(clipRect ?? new Rect(0, 0, adjustedLabelObjSize.Width, adjustedLabelObjSize.Height));
            }

            public void Dispose() => _dc.Restore();
        }

        /// <summary>
        /// Pushes only the parts that are present: scale first (outermost), then the matrix, then
        /// the clip. Dispose pops the same set in reverse, so the push and pop counts always match.
        /// </summary>
        private class RenderStateContext : IDisposable
        {
            private readonly DrawingContext _dc;
            private readonly bool _hasTransform;
            private readonly bool _hasClip;
            private readonly bool _hasDownscale;

            public RenderStateContext(DrawingContext dc, RenderState state, float downscale)
            {
                _dc = dc;
                _hasTransform = !state.Transform.IsIdentity;
                _hasClip = state.Clip != null;
                // A factor within 1e-5 of 1 counts as no scaling, so 1.000001 pushes nothing.
                _hasDownscale = System.Math.Abs(downscale - 1f) > 1e-5;

                if (_hasDownscale)
                {
                    dc.PushTransform(new ScaleTransform(downscale, downscale));
                }

                if (_hasTransform)
                {
                    dc.PushTransform(new MatrixTransform(state.Transform));
                }

                if (_hasClip)
                {
                    dc.PushClip(state.Clip);
                }
            }

            public void Dispose()
            {
                if (_hasClip)
                {
                    _dc.Pop();
                }

                if (_hasTransform)
                {
                    _dc.Pop();
                }

                if (_hasDownscale)
                {
                    _dc.Pop();
                }
            }
        }

        private struct RenderState
        {
            public Matrix Transform;
            public Geometry Clip;
        }

        /// <summary>
        /// The background is drawn first under the current state, so it appears even when the text
        /// is empty. The pen has zero thickness, so no border is visible. The text is then cloned,
        /// laid out into lines, positioned, and drawn line by line.
        /// </summary>
        protected virtual void DrawTextInternal(TextDrawingParameters prms)
        {
            DYMOFormattedText formattedText;
            var rect = new DYMORect(prms.Size);
            var backGroundBrush = WpfHelper.Convert(prms.BackgroundBrush);

            const float textBorderThickness = 0f;
            var textbordercolor = DYMOColor.Black;
            var pen = new Pen(new SolidColorBrush(Color.FromArgb(
                (byte)(textbordercolor.A * 255), (byte)(textbordercolor.R * 255), (byte)(textbordercolor.G * 255), (byte)(textbordercolor.B * 255))), textBorderThickness);

            using (new RenderStateContext(_drawingContext, _current, _downscale))
            {
                if (prms.RectParam?.RectIsRound ?? false)
                {
                    _drawingContext.DrawRoundedRectangle(backGroundBrush, pen, new Rect(rect.X, rect.Y, rect.Size.Width, rect.Size.Height), prms.RectParam.XRadius, prms.RectParam.YRadius);
                }
                else
                {
                    _drawingContext.DrawRectangle(backGroundBrush, pen, new Rect(rect.X, rect.Y, rect.Size.Width, rect.Size.Height));
                }
            }

            if (prms.FormattedText.AllTextSpans.Count == 0)
            {
                return;
            }

            // Invisible block
            if (!prms.FormattedText.AllTextSpans.Where(p => !string.IsNullOrEmpty(p.Text)).Any())
            {
                return;
            }

            // Works on a clone so that the vertical conversion, the FitMode change and the
            // auto-fit size do not alter the caller's text.
            formattedText = (DYMOFormattedText)prms.FormattedText.Clone();

            if (formattedText.IsVertical)
            {
                WpfHelper.MakeVertical(formattedText);
            }

            // Auto-fitting is disabled when a text zone is used
            if (_hrtZoneHeight.HasValue)
            {
                formattedText.FitMode = ETextFitMode.None;
            }

            // The label size is given in inches, and the fitted size comes back in points and is
            // converted to pixels next.
            formattedText.UpdateAutoFitFontSize(ResolutionHelper.ToInchesFromPixel(prms.Size, Resolution));

            var autoFitSize = ResolutionHelper.ToPixelFromPoint(formattedText.AutoFitSizePoints, Resolution);

            (var allLines, var maxWidthOfTextLines, var formattedTextHeight) = SplitTextIntoLines(1, formattedText, autoFitSize);

            // With a text zone, text wider than the bounds is measured again
            // with the font scaled down to fit the width
            if (_hrtZoneHeight.HasValue && maxWidthOfTextLines > prms.Size.Width
                && prms.Size.Width > 0)
            {
                (allLines, maxWidthOfTextLines, formattedTextHeight) =
                    SplitTextIntoLines(prms.Size.Width / maxWidthOfTextLines, formattedText, autoFitSize);
            }

            // Shifts the whole block inside the label. Each line is then aligned inside the
            // block's widest width.
            var x = WpfHelper.GetHorizontalAlignOffsetOfLineSpan(formattedText, prms.Size.Width, maxWidthOfTextLines);

            // With a text zone the text is placed within the zone,
            // otherwise by the vertical alignment
            var y = _hrtZoneHeight.HasValue
                ? GetHrtTextOffset(prms.Size.Height, formattedTextHeight)
                : WpfHelper.GetVerticalAlignOffsetOfLineSpan(formattedText, prms.Size.Height, formattedTextHeight);

            // Stays in _current for the rest of this label and is removed when DrawText's
            // LabelContext restores.
            Translate(x, y);

            foreach (var line in allLines)
            {
                // A line narrower than the block gets its own offset, for example (250-200)/2 = 25
                // when centred.
                var lineOffset = WpfHelper.GetHorizontalAlignOffsetOfLineSpan(formattedText, maxWidthOfTextLines, line.LineWidth);

                Translate(lineOffset, 0);

                using (new RenderStateContext(_drawingContext, _current, _downscale))
                {
                    foreach (var command in line.Commands)
                    {
                        command.Execute(_drawingContext);
                    }
                }

                // Undoes the line offset so that lines do not add up their offsets.
                Translate(-lineOffset, 0);
            }
        }

        // ------------- HRT text-zone sizing -------------

        private float GetHrtZonePixels() => _hrtZoneHeight.HasValue ? (float)(_hrtZoneHeight.Value / _downscale) : 0;

        // How much taller the HRT zone is than the library zone
        // (0 when HRT is off / the library zone is already that tall).
        private float GetHrtZoneExtra(float libraryZoneHeight) => System.Math.Max(0, GetHrtZonePixels() - libraryZoneHeight);

        /// <summary>
        /// Centres the text in the zone, then nudges it by position. With downscale 1, zone 40,
        /// height 30 and text 20: extra=10 and center=10, so the top gives 9 and the bottom gives
        /// 10-10+2 = 2.
        /// </summary>
        private float GetHrtTextOffset(float libraryZoneHeight, float textHeight)
        {
            var extra = GetHrtZoneExtra(libraryZoneHeight);
            var center = (GetHrtZonePixels() - textHeight) / 2;

            if (_current.Transform.OffsetY < 0.5)
            {
                // top: lift the text slightly
                return center - HrtTextLiftTop / _downscale;
            }
            // bottom: move the text up by the extra zone height and shift it down slightly
            return center - extra + HrtTextShiftBottom / _downscale;
        }

        /// <summary>
        /// The tallest span sets the line height, with each font size scaled by fontScale. A line
        /// with no spans counts as 0.
        /// </summary>
        private float GetMaxHeightForLine(LineTextSpan line, float fontScale = 1)
        {
            if (line.TextSpans.Any())
            {
                return (float)line.TextSpans.Max(span =>
                    GetLineHeight(span, ResolutionHelper.ToPixelFromPoint(span.FontInformation.FontSize, Resolution) * fontScale));
            }
            return 0;
        }

        private double GetLineHeight(TextSpan span)
        {
            return GetLineHeight(span, ResolutionHelper.ToPixelFromPoint(span.FontInformation.FontSize, Resolution));
        }

        private double GetLineHeight(TextSpan span, float fontSize)
        {
            var formattedText = WpfHelper.GetFormattedText(span, fontSize, Resolution.DPI, _flowDirection);

            // Falls back to the measured Height when no explicit line height is set (LineHeight is
            // 0).
            return formattedText.LineHeight != 0
                       ? formattedText.LineHeight
                       : formattedText.Height;
        }


        /// <summary>
        /// Splits the text into lines of drawing commands.
        /// </summary>
        /// <param name="fontScale">Specify size to be downsized, 1 is default</param>
        /// <param name="formattedText">Text to split</param>
        /// <param name="autoFitSize">Font size used when the text is auto-fitted</param>
        /// <returns>List of lines with commands</returns>
        private (List<WpfTextLine> List, float WidthOfWidestLine, float TotalFormattedTextHeight)
            SplitTextIntoLines(float fontScale, DYMOFormattedText formattedText, float autoFitSize = 0)
        {
            // Each input line can split into several output lines. Heights are summed over all of
            // them, and the widest one is tracked.
            var lines = new List<WpfTextLine>();
            float formattedTextHeight = 0;
            float maxWidthOfTextLines = 0;

            foreach (var lineTextSpan in formattedText.LineTextSpans)
            {
                foreach (var lline in lineTextSpan.SplitIntoLines(false))
                {
                    var line = new WpfTextLine();

                    if (lline.TextSpans.Count == 0)
                    {
                        // Lines without spans are skipped entirely, so they add neither height nor
                        // a WpfTextLine.
                        continue;
                    }

                    float lineWidthOfWidestLine = 0;

                    if (formattedText.FitMode == ETextFitMode.AutoFit)
                    {
                        // In AutoFit mode, only the first span at the fitted size sets the line
                        // height.
                        formattedTextHeight += (float)GetLineHeight(lline.FirstSpan, autoFitSize);
                    }
                    else
                    {
                        formattedTextHeight += GetMaxHeightForLine(lline, fontScale);
                    }

                    var spans = (IEnumerable<TextSpan>)lline.TextSpans;
                    if (Thread.CurrentThread.CurrentUICulture.Name == "ar")
                    {
                        // This is a very bad hack needed because the WFP is incapable of displaying RTL strings
                        spans = spans.Reverse();
                    }
                    foreach (var span in spans)
                    {
                        // AutoFit uses the single fitted size for every span and ignores
                        // fontScale.
                        var fontSize = formattedText.FitMode == ETextFitMode.AutoFit
                                           ? autoFitSize
                                           : ResolutionHelper.ToPixelFromPoint(span.FontInformation.FontSize, Resolution) * fontScale;


                        var formattedText2 = WpfHelper.GetFormattedText(span, fontSize, Resolution.DPI, _flowDirection);
                        // The width includes trailing spaces, so a space at the end of a span
                        // still pushes the next span right.
                        var width = (float)formattedText2.WidthIncludingTrailingWhitespace;
                        var height = 0;

                        if (span.FontInformation.IsUnderline)
                        {
                            formattedText2.SetTextDecorations(TextDecorations.Underline);
                        }

                        // Each span is placed at the running width of the spans before it. For
                        // widths 40 and 25, the commands sit at x=0 and x=40, and LineWidth ends
                        // at 65.
                        var command = new WpfTextCommand(formattedText2, lineWidthOfWidestLine, height);

                        line.Commands.Add(command);

                        lineWidthOfWidestLine += width;

                        line.LineWidth = lineWidthOfWidestLine;
                    }

                    lines.Add(line);
                    maxWidthOfTextLines = System.Math.Max(maxWidthOfTextLines, lineWidthOfWidestLine);
                }
            }

            return (lines, maxWidthOfTextLines, formattedTextHeight);
        }
    }

    public static class WpfHelper
    {
        /// <summary>
        /// Builds a WPF FormattedText for one span using the current culture, Ideal formatting, the
        /// span's typeface and brush, and the given size.
        /// </summary>
        public static FormattedText GetFormattedText(TextSpan span, float fontSize, double dpi, FlowDirection flowDirection)
        {
            return new FormattedText(span.Text, CultureInfo.CurrentCulture, flowDirection, GeTypeface(span), fontSize, Convert(span.FontInformation.FontBrush), new NumberSubstitution(), TextFormattingMode.Ideal, dpi);
        }

        /// <summary>
        /// Only bold/normal weight and italic/normal style are mapped, and the stretch is always
        /// normal.
        /// </summary>
        private static Typeface GeTypeface(TextSpan span)
        {
            FontFamily fontFamily = new FontFamily(span.FontInformation.FontName);
            FontWeight fontWeight = span.FontInformation.IsBold ? FontWeights.Bold : FontWeights.Normal;
            FontStyle fontStyle = span.FontInformation.IsItalic ? FontStyles.Italic : FontStyles.Normal;
            return new Typeface(fontFamily, fontStyle, fontWeight, FontStretches.Normal);
        }

        /// <summary>
        /// Only solid brushes are accepted. Channels from 0 to 1 are scaled to bytes with
        /// truncation.
        /// </summary>
        public static Brush Convert(IDYMOBrush brush)
        {
            var color = ((DYMOSolidColorBrush)brush).Color;
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                (byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255)));
        }

        /// <summary>
        /// Rebuilds the line list in place. Every new line takes the font of the first span, so
        /// per-span formatting is lost.
        /// </summary>
        public static void MakeVertical(DYMOFormattedText formattedText)
        {
            if (formattedText.LineTextSpans == null || formattedText.LineTextSpans.Count == 0)
            {
                return;
            }

            // The text and font must be read before the Clear below, which empties the spans they
            // come from.
            var text = formattedText.ToString();
            var fontInfo = formattedText.FirstLineTextSpans.FirstSpan.FontInformation;

            formattedText.LineTextSpans.Clear();

            if (!formattedText.IsVertical)
            {
                // In the non-vertical branch, every line break is removed and the text becomes one
                // single line.
                while (text.Contains(LineTextSpan.CRLF))
                {
                    text = text.Remove(text.IndexOf(LineTextSpan.CRLF, System.StringComparison.Ordinal), LineTextSpan.CRLF.Length);
                }

                formattedText.LineTextSpans.Add(new LineTextSpan(text, fontInfo));
                return;
            }

            // Removes line breaks and surrogate code units, so characters outside the BMP are
            // dropped rather than split into halves.
            var withoutLineBreaks = Regex.Replace(text, @"[\r\n\p{Cs}]", "");
            if (withoutLineBreaks.Length > 0)
            {
                for (int i = 0; i < withoutLineBreaks.Length; i++)
                {
                    // Each remaining UTF-16 character becomes its own line, so "AB\r\nC" yields
                    // the lines "A", "B" and "C".
                    formattedText.LineTextSpans.Add(new LineTextSpan(withoutLineBreaks.Substring(i, 1), fontInfo));
                }
            }
            else
            {
                // Keeps one empty line so that the list is never left empty.
                formattedText.LineTextSpans.Add(new LineTextSpan("", fontInfo));
            }
        }

        /// <summary>
        /// With a bound of 100 and a text width of 60, Center gives 20 and Right gives 40. Any
        /// other alignment gives 0. The result is negative when the text is wider than the bound.
        /// </summary>
        internal static float GetHorizontalAlignOffsetOfLineSpan(DYMOFormattedText formattedText, float boundWidth, float textWidth)
        {
            return formattedText.HorizontalAlignment switch
            {
                EHorizAlignment.Center => (float)(((double)boundWidth - textWidth) / 2),
                EHorizAlignment.Right => boundWidth - textWidth,
                _ => 0
            };
        }

        /// <summary>
        /// Same scheme vertically: Middle splits the free height in half, Bottom uses all of it,
        /// and any other alignment gives 0.
        /// </summary>
        public static float GetVerticalAlignOffsetOfLineSpan(DYMOFormattedText formattedText, float boundHeight, float formattedTextHeight)
        {
            return formattedText.VerticalAlignment switch
            {
                EVertAlignment.Middle => (float)(((double)boundHeight - formattedTextHeight) / 2),
                EVertAlignment.Bottom => boundHeight - formattedTextHeight,
                _ => 0
            };
        }
    }
}
