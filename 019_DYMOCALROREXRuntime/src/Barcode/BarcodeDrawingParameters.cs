/*
 * Carries the settings for one barcode as a mutable value type: symbology, text, size preset,
 * colors, alignment, human-readable text placement, fonts, paddings and quiet zones.
 * LabelApiBarcodeAdapter.Convert reads it, together with a layout size and a resolution, to build
 * LabelAPI drawing parameters.
 */
using DYMO.Common;
using System.Drawing;
using System.Windows;

namespace DYMO.CALROREX.Runtime.Barcode;

internal struct BarcodeDrawingParameters
{
  public BarcodeType BarcodeType { get; set; }
  public string BarcodeText { get; set; }
  public BarcodeSize BarcodeSize { get; set; }
  public Color BackColor { get; set; }
  public Color TextColor { get; set; }
  public int BarcodeEcLevel { get; set; }
  public bool IsTransparent { get; set; }
  public HumanReadablePosition HumanReadablePosition { get; set; }
  public Alignment Alignment { get; set; }
  public HrtEmbedding HrTextEmbedding { get; set; }
  public HumanReadablePosition HrTextPosition { get; set; }
  public Rect HrTextPadding { get; set; }
  public Rect HrTextCheckSumPadding { get; set; }
  public FontInfo HrTextFont { get; set; }
  public FontInfo HrTextCheckSumFont { get; set; }
  public Thickness QuietZonesPadding { get; set; }
} 
