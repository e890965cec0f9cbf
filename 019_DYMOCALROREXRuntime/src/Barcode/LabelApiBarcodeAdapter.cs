/*
 * Translates the runtime's barcode settings into LabelAPI drawing parameters and maps LabelAPI
 * results back. The public Convert turns a BarcodeDrawingParameters value and a layout size in
 * 96-per-inch WPF units into device pixels at the target resolution. It converts each enum through
 * the private same-name switch overloads and attaches a WpfDrawingContext only when a render
 * context is supplied. ToLayoutSize reverses the size scaling, and ConvertBack maps LabelAPI
 * barcode errors to the common error enum. Every enum mapping throws ArgumentOutOfRangeException
 * for a value it does not list.
 */
using DYMO.Common;
using DYMO.CALROREX.Runtime.WpfDrawingContext;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Windows;
using System.Windows.Media;
using BarcodeError = DYMO.Common.BarcodeError;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Drawing.Color;
using Size = System.Windows.Size;

namespace DYMO.CALROREX.Runtime.Barcode;

internal static class LabelApiBarcodeAdapter
{
  /// <summary>
  /// Maps each runtime barcode type to the LabelAPI type of the same name; None is rejected
  /// explicitly, so parameters without a barcode type fail here rather than reaching LabelAPI.
  /// </summary>
  private static EBarcodeType Convert(BarcodeType barcodeType)
  {
    return barcodeType switch
    {
      BarcodeType.Code128 => EBarcodeType.Code128,
      BarcodeType.UpcA => EBarcodeType.UpcA,
      BarcodeType.UpcE => EBarcodeType.UpcE,
      BarcodeType.Gs1_128 => EBarcodeType.Gs1_128,
      BarcodeType.Ean13 => EBarcodeType.Ean13,
      BarcodeType.Ean128 => EBarcodeType.Ean128,
      BarcodeType.Ean14 => EBarcodeType.Ean14,
      BarcodeType.Ean8 => EBarcodeType.Ean8,
      BarcodeType.Interleaved2Of5 => EBarcodeType.Interleaved2Of5,
      BarcodeType.Code3Of9 => EBarcodeType.Code3Of9,
      BarcodeType.Postnet => EBarcodeType.Postnet,
      BarcodeType.Pdf417 => EBarcodeType.Pdf417,
      BarcodeType.QrCode => EBarcodeType.QrCode,
      BarcodeType.Code39 => EBarcodeType.Code39,
      BarcodeType.Codabar => EBarcodeType.Codabar,
      BarcodeType.Code39Extended => EBarcodeType.Code39Extended,
      BarcodeType.PolarisPharmacode => EBarcodeType.PolarisPharmacode,
      BarcodeType.UpcSupp2 => EBarcodeType.UpcSupp2,
      BarcodeType.UpcSupp5 => EBarcodeType.UpcSupp5,
      BarcodeType.Ean13Supp2 => EBarcodeType.Ean13Supp2,
      BarcodeType.Ean13Supp5 => EBarcodeType.Ean13Supp5,
      BarcodeType.Int2Of5Mod10 => EBarcodeType.Int2Of5Mod10,
      BarcodeType.Code3Of9Mod43 => EBarcodeType.Code3Of9Mod43,
      BarcodeType.None => throw new ArgumentOutOfRangeException(nameof(barcodeType), barcodeType, null),
      _ => throw new ArgumentOutOfRangeException(nameof(barcodeType), barcodeType, null)
    };
  }

  /// <summary>
  /// Same-name mapping of the size preset, including Custom and Grid; unlisted values throw.
  /// </summary>
  private static EBarcodeSize Convert(BarcodeSize barcodeSize)
  {
    return barcodeSize switch
    {
      BarcodeSize.Small => EBarcodeSize.Small,
      BarcodeSize.Medium => EBarcodeSize.Medium,
      BarcodeSize.Large => EBarcodeSize.Large,
      BarcodeSize.Custom => EBarcodeSize.Custom,
      BarcodeSize.Grid => EBarcodeSize.Grid,
      _ => throw new ArgumentOutOfRangeException(nameof(barcodeSize), barcodeSize, null)
    };
  }

  /// <summary>
  /// Only None, Bottom and Top are accepted; any other position value throws.
  /// </summary>
  private static EHRTPosition Convert(HumanReadablePosition humanReadablePosition)
  {
    return humanReadablePosition switch
    {
      HumanReadablePosition.None => EHRTPosition.None,
      HumanReadablePosition.Bottom => EHRTPosition.Bottom,
      HumanReadablePosition.Top => EHRTPosition.Top,
      _ => throw new ArgumentOutOfRangeException(nameof(humanReadablePosition), humanReadablePosition, null)
    };
  }

  /// <summary>
  /// Covers horizontal alignment only, because the caller fixes vertical alignment to Middle.
  /// </summary>
  private static EHorizAlignment Convert(Alignment alignment)
  {
    return alignment switch
    {
      Alignment.Left => EHorizAlignment.Left,
      Alignment.Center => EHorizAlignment.Center,
      Alignment.Right => EHorizAlignment.Right,
      _ => throw new ArgumentOutOfRangeException(nameof(alignment), alignment, null)
    };
  }

  /// <summary>
  /// Returns null for a null font so the caller can pass it straight through. The size is read as
  /// WPF units at 96 per inch and turned into points at 72 per inch, so 16 becomes 16 / 96 * 72 =
  /// 12 pt. The font's brush takes the label's text color, not a color of its own.
  /// </summary>
  private static LabelAPI.FontInfo Convert(Runtime.FontInfo fontInfo, Color textColor)
  {
    if (fontInfo == null)
      return null;
    return new LabelAPI.FontInfo(
      fontInfo.Name,
      (float)fontInfo.Size / 96f * 72,
      new DYMOSolidColorBrush(ConvertBack(textColor)),
      fontInfo.IsBold,
      fontInfo.IsItalic,
      fontInfo.IsUnderline);
  }

  /// <summary>
  /// Maps each LabelAPI error to the common member of the same name, including InvalidError and
  /// Code39ExtendedEncodingPassed; an error value missing from this list throws instead of being
  /// reported.
  /// </summary>
  public static BarcodeError ConvertBack(DYMO.LabelAPI.BarcodeError barcodeError)
  {
    return barcodeError switch
    {
      DYMO.LabelAPI.BarcodeError.None => BarcodeError.None,
      DYMO.LabelAPI.BarcodeError.EmptyBarcodeText => BarcodeError.EmptyBarcodeText,
      DYMO.LabelAPI.BarcodeError.InvalidHeight => BarcodeError.InvalidHeight,
      DYMO.LabelAPI.BarcodeError.InvalidWidth => BarcodeError.InvalidWidth,
      DYMO.LabelAPI.BarcodeError.SingleCharacterBarcode => BarcodeError.SingleCharacterBarcode,
      DYMO.LabelAPI.BarcodeError.InvalidBarcodeCharacter => BarcodeError.InvalidBarcodeCharacter,
      DYMO.LabelAPI.BarcodeError.InvalidHeightInUncWithCompositeBarcode =>
        BarcodeError.InvalidHeightInUncWithCompositeBarcode,
      DYMO.LabelAPI.BarcodeError.InvalidSeparatorPosition => BarcodeError.InvalidSeparatorPosition,
      DYMO.LabelAPI.BarcodeError.InvalidCharacterFoundInText => BarcodeError.InvalidCharacterFoundInText,
      DYMO.LabelAPI.BarcodeError.InvalidUCCCompositeWithLinearBarcodeWidth =>
        BarcodeError.InvalidUCCCompositeWithLinearBarcodeWidth,
      DYMO.LabelAPI.BarcodeError.InvalidError => BarcodeError.InvalidError,
      DYMO.LabelAPI.BarcodeError.InvalidBarcodeCharacterForCheckSumDigits => BarcodeError.InvalidBarcodeCharacterForCheckSumDigits,
      DYMO.LabelAPI.BarcodeError.BarcodeCharacterLengthTooLongForCheckSumDigits => BarcodeError.BarcodeCharacterLengthTooLongForCheckSumDigits,
      DYMO.LabelAPI.BarcodeError.BarcodeTextLengthExceedsLimit => BarcodeError.BarcodeTextLengthExceedsLimit,
      DYMO.LabelAPI.BarcodeError.Code39ExtendedEncodingFailed => BarcodeError.Code39ExtendedEncodingFailed,
      DYMO.LabelAPI.BarcodeError.InvalidBarcodeText => BarcodeError.InvalidBarcodeText,
      DYMO.LabelAPI.BarcodeError.BarcodeTextEmptyAfterShrink => BarcodeError.BarcodeTextEmptyAfterShrink,
      DYMO.LabelAPI.BarcodeError.Code39ExtendedEncodingPassed => BarcodeError.Code39ExtendedEncodingPassed,
      DYMO.LabelAPI.BarcodeError.InvalidSquareSize => BarcodeError.InvalidSquareSize,
      DYMO.LabelAPI.BarcodeError.InvalidSymbolCount => BarcodeError.InvalidSymbolCount,
      DYMO.LabelAPI.BarcodeError.AztecSymbolSizeNotAvailable => BarcodeError.AztecSymbolSizeNotAvailable,
      DYMO.LabelAPI.BarcodeError.InvalidCheckDigit => BarcodeError.InvalidCheckDigit,
      DYMO.LabelAPI.BarcodeError.InvalidTextLength => BarcodeError.InvalidTextLength,
      DYMO.LabelAPI.BarcodeError.InvalidEcLevel => BarcodeError.InvalidEcLevel,
      DYMO.LabelAPI.BarcodeError.DataTooLongForSymbol => BarcodeError.DataTooLongForSymbol,
      DYMO.LabelAPI.BarcodeError.InvalidApplicationIdentifier => BarcodeError.InvalidApplicationIdentifier,
      DYMO.LabelAPI.BarcodeError.InvalidQuietZone => BarcodeError.InvalidQuietZone,
      DYMO.LabelAPI.BarcodeError.InvalidSymbolSize => BarcodeError.InvalidSymbolSize,
      DYMO.LabelAPI.BarcodeError.InvalidFirstCharacter => BarcodeError.InvalidFirstCharacter,
      _ => throw new ArgumentOutOfRangeException(nameof(barcodeError), barcodeError, null)
    };
  }

  private static DYMOColor ConvertBack(Color color)
  {
    // Scales each 0–255 channel to 0–1 with alpha passed first; for example R = 128 gives 128 /
    // 255 ≈ 0.502.
    return new DYMOColor(color.A / 255f, color.R / 255f, color.G / 255f, color.B / 255f);
  }

  /// <summary>
  /// The size argument is in WPF layout units and the result is in device pixels. Without
  /// renderParams, or when its RenderDrawingContext is null, LabelAPI receives a null drawing
  /// context.
  /// </summary>
  public static LabelAPI.BarcodeDrawingParameters Convert(BarcodeDrawingParameters barcodeDrawingParameters,
    Size size, DYMO.Common.Resolution resolution, LabelObject.RenderParams renderParams = null)
  {
    var resolutionAdapter = GetResolutionAdapter(resolution);
    // At 300 dpi the scale is 300 / 96 = 3.125, so a 96 × 48 layout size becomes 300 × 150 pixels;
    // at 96 dpi or a non-positive resolution the scale is 1.
    var dpiScale = resolutionAdapter.DPI / 96f;

    // Argument order must match the LabelAPI constructor. Vertical alignment is always Middle, and
    // the zone height from GetHrtZoneHeight goes to the drawing context so it can reserve room for
    // the text.
    return new LabelAPI.BarcodeDrawingParameters(
      new DYMOSize((float)size.Width * dpiScale, (float)size.Height * dpiScale),
      Convert(barcodeDrawingParameters.Alignment),
      EVertAlignment.Middle,
      Convert(barcodeDrawingParameters.BarcodeType),
      Convert(barcodeDrawingParameters.BarcodeSize),
      Convert(barcodeDrawingParameters.HrTextPosition),
      barcodeDrawingParameters.BarcodeText,
      Convert(barcodeDrawingParameters.HrTextFont, barcodeDrawingParameters.TextColor),
      new DYMOSolidColorBrush(ConvertBack(barcodeDrawingParameters.TextColor)),
      new DYMOSolidColorBrush(ConvertBack(barcodeDrawingParameters.BackColor)),
      renderParams?.RenderDrawingContext != null
        ? new WpfDrawingContext.WpfDrawingContext(renderParams.RenderDrawingContext, resolutionAdapter,
          renderParams.FlowDirection, false, GetHrtZoneHeight(barcodeDrawingParameters))
        : null,
      resolutionAdapter,
      false);
  }

  public static Size ToLayoutSize(DYMOSize size, DYMO.Common.Resolution resolution)
  {
    var resolutionAdapter = GetResolutionAdapter(resolution);
    var dpiScale = resolutionAdapter.DPI / 96f;
    // Divides by the same scale Convert multiplies by, so a pixel size from LabelAPI returns to
    // layout units; 300 × 150 at 300 dpi gives 96 × 48.
    return new Size(size.Width / dpiScale, size.Height / dpiScale);
  }

  /// <summary>
  /// Calculates the HRT zone height in WPF DIPs.
  /// </summary>
  private static double? GetHrtZoneHeight(BarcodeDrawingParameters barcodeDrawingParameters)
  {
    // No zone is reserved when the text is hidden or has no font; callers receive null rather than
    // zero.
    if (barcodeDrawingParameters.HrTextPosition == HumanReadablePosition.None
        || barcodeDrawingParameters.HrTextFont == null)
      return null;

    var hrtFont = barcodeDrawingParameters.HrTextFont;
    // A single digit is measured with pixelsPerDip 1.0, so the height stays in DIPs and uses the
    // font size as given, unlike the point conversion used for LabelAPI.
    var formattedText = new FormattedText(
      "0",
      System.Globalization.CultureInfo.InvariantCulture,
      FlowDirection.LeftToRight,
      hrtFont.Typeface,
      hrtFont.Size,
      Brushes.Black,
      1.0);
    // OverhangAfter adds how far ink extends below the line box, or subtracts when it ends above
    // it; Math.Round's default rounds midpoints to even, so 12.5 becomes 12.
    return Math.Round(formattedText.Height + formattedText.OverhangAfter);
  }

  private static ResolutionAdapter GetResolutionAdapter(DYMO.Common.Resolution resolution)
  {
    // Only the horizontal resolution is used. Zero or negative falls back to 96, giving a scale of
    // 1 instead of a division by zero; Downscale is the inverse ratio, 0.32 at 300 dpi.
    var dpi = resolution.X > 0 ? resolution.X : 96;
    return new ResolutionAdapter
    {
      DPI = dpi,
      Scale = 1,
      Downscale = 96f / dpi
    };
  }
}
