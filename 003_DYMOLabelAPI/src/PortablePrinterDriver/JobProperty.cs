/*
 * Immutable job settings built by one of two constructors. One takes tape width and cut option and
 * leaves the print settings at fixed defaults. The other takes print quality, media, speed, roll
 * and high-speed support, and fixes tape width at 24 mm and the cut option at coCut. Both set RGB
 * image input.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  public struct JobProperty
  {
    public ETapeWidth TapeWidth { get; }
    public ECutOption CutOptions { get; }
    public EImageFormat ImageType { get; }
    public EPrintQuality PrintQuality { get; }
    public EMediaType MediaType { get; }
    public EPrintSpeed PrintSpeed { get; }
    public EPrintRoll PrintRoll { get; }
    public bool SupportHighSpeed { get; }

    public JobProperty(
      ETapeWidth tapeWidth,
      ECutOption cutOptions)
    {
      TapeWidth = tapeWidth;
      CutOptions = cutOptions;
      ImageType = EImageFormat.itRGB;
      PrintQuality = EPrintQuality.pqText;
      MediaType = EMediaType.mtDefault;
      PrintSpeed = EPrintSpeed.Normal;
      PrintRoll = EPrintRoll.Auto;
      SupportHighSpeed = false;
    }

    public JobProperty(
      EPrintQuality printQuality,
      EMediaType mediaType,
      EPrintSpeed printSpeed,
      EPrintRoll printRoll,
      bool supportHighSpeed)
    {
      TapeWidth = ETapeWidth.tw24mm;
      CutOptions = ECutOption.coCut;
      ImageType = EImageFormat.itRGB;
      PrintQuality = printQuality;
      MediaType = mediaType;
      PrintSpeed = printSpeed;
      PrintRoll = printRoll;
      SupportHighSpeed = supportHighSpeed;
    }
  }
}
