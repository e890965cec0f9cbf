/*
 * Holds the validation and drawing pipeline that the barcode types here share. Rules live in one
 * ordered list: the constructor seeds an empty-data check and a length check, and subclass
 * constructors append their own through AddValidationRule. Draw validates the data and throws on
 * the first failure. It then lets the subclass render the bars through DrawBarcode, and overlays
 * human-readable text from GetTextParts when a text position is set.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Barcode;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Barcode
{
    internal abstract class BaseBarcode : IBarcode
    {
        public abstract int MaxLength { get; }

        /// <summary>
        /// Rules are tried in insertion order. Base constructors run first, so rules from more
        /// basic classes are checked before subclass rules.
        /// </summary>
        private List<BaseValidationRule> _validationRules = new List<BaseValidationRule>();

        public BaseBarcode()
        {
            _validationRules.Add(new EmptyValidationRule());
            // MaxLength is read inside the base constructor, so an override must not depend on
            // state that a derived constructor body sets.
            _validationRules.Add(new MaxLengthValidationRule(MaxLength));
        }

        /// <summary>
        /// Stops at the first failing rule, so data that breaks several rules reports only the
        /// earliest one.
        /// </summary>
        public BarcodeError Validate(string data)
        {
            foreach (BaseValidationRule validationRule in _validationRules)
            {
                BarcodeError error = validationRule.Validate(data);
                if (error != BarcodeError.None)
                {
                    return error;
                }
            }

            return BarcodeError.None;
        }

        public async Task Draw(BarcodeDrawingParameters prms)
        {
            BarcodeError error = Validate(prms.Data);

            if (error != BarcodeError.None)
            {
                throw new DYMOBarcodeException(error);
            }

            await DrawBarcode(prms);

            if (prms.TextPosition != EHRTPosition.None)
            {
                // The text is drawn after the bars, so the background of the text strip covers the
                // bars beneath it.
                await DrawText(prms);
            }
        }

        public abstract Task<DYMOSize> GetDesiredSize(BarcodeDrawingParameters prms);

        public abstract Task<IEnumerable<BarcodeTextPart>> GetTextParts(BarcodeDrawingParameters prms);

        protected abstract float MinUnitWidthInches { get; }

        protected abstract float MaxUnitWidthInches { get; }

        protected void AddValidationRule(BaseValidationRule rule)
        {
            _validationRules.Add(rule);
        }

        protected abstract Task DrawBarcode(BarcodeDrawingParameters prms);

        /// <summary>
        /// Priority order: a screen context gets a default Resolution, then comes the drawing
        /// context's resolution, then the hint, and otherwise a default Resolution.
        /// </summary>
        protected IResolution GetDeviceResolution(BarcodeDrawingParameters bdp)
        {
            if (bdp.IsScreenDC)
            {
                return new Resolution();
            }
            else if (bdp.DrawingContext != null)
            {
                return bdp.DrawingContext.Resolution;
            }
            else if (bdp.ResolutionHint != null)
            {
                return bdp.ResolutionHint;
            }

            return new Resolution();
        }

        /// <summary>
        /// Null or empty text measures 0. Otherwise only the first text span is measured.
        /// </summary>
        protected async Task<float> MeasureText(BarcodeDrawingParameters bdp, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }

            DYMOFormattedText iecText = new DYMOFormattedText(text, bdp.FontInfo,
                                            bdp.HorizontalAlignment, EVertAlignment.Top);

            IResolution resolution = GetDeviceResolution(bdp);
            ITextMeasurer measurer = ServiceLocator.Instance.CreateTypeFromInterface<ITextMeasurer>();
            return measurer.MeasureText(iecText.AllTextSpans[0], resolution);
        }

        /// <summary>
        /// Renders the human readable text according to the barcode type and the job.
        /// </summary>
        private async Task DrawText(BarcodeDrawingParameters prms)
        {
            var textParts = await GetTextParts(prms);

            if (textParts != null)
            {
                foreach (var textPart in textParts)
                {
                    await DrawTextInternal(textPart.X, textPart.Width, textPart.Text, prms);
                }
            }
        }

        private async Task DrawTextInternal(float x, float width, string text, BarcodeDrawingParameters prms)
        {
            float fontHeightPixels = ResolutionHelper.ToPixelFromPoint(prms.FontInfo.FontSize, GetDeviceResolution(prms));

            // A bottom strip ends at the lower edge: with a height of 120 and a 30-pixel font, y
            // is 90.
            float y = (prms.TextPosition == EHRTPosition.Top ? 0 : prms.Size.Height - fontHeightPixels);

            var rectBackground = new DYMORect(x, y, width, fontHeightPixels);

            var hrText = new DYMOFormattedText(text, prms.FontInfo.FontName,
                              prms.FontInfo.FontSize, (DYMOBrush)prms.BarBrush,
                              EHorizAlignment.Left, EVertAlignment.Top);
            // The span takes the job's full font information, and the text is then centred both
            // ways inside the strip.
            hrText.AllTextSpans.First().FontInformation = prms.FontInfo;
            hrText.HorizontalAlignment = EHorizAlignment.Center;
            hrText.VerticalAlignment = EVertAlignment.Middle;

            // Save and Restore keep the translation from shifting later drawing, and the finally
            // block restores even when drawing throws.
            await prms.DrawingContext.Save();
            try
            {
                await prms.DrawingContext.Translate(rectBackground.X, rectBackground.Y);

                await prms.DrawingContext.DrawShape(new ShapeDrawingParameters(EShapeType.Rectangle,
                                                                prms.SpaceBrush, Brushes.Transparent,
                                                                0, new DYMOSize(width, fontHeightPixels),
                                                                EDashPattern.SolidLine)
                {
                    IsAntialiased = false
                });

                // Force autofit
                var z = ResolutionHelper.ToInchesFromPixel(rectBackground.Size, prms.DrawingContext.Resolution);
                // Converting the strip size to inches lets the font size be fitted to the strip
                // before drawing.
                hrText.UpdateAutoFitFontSize(z);

                TextDrawingParameters tdp = new TextDrawingParameters(hrText, rectBackground.Size, prms.SpaceBrush);
                await prms.DrawingContext.DrawText(tdp);
            }
            finally
            {
                await prms.DrawingContext.Restore();
            }
        }
    }
}
