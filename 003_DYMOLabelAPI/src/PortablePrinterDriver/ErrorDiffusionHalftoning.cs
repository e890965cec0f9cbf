/*
 * Turns each color raster line into 1-bit pixels by error diffusion. Each pixel is rounded to
 * black or white at 128. Its rounding error goes 7/16 to the right neighbor on the same line, and
 * 3/16, 5/16 and 1/16 to the pixels below-left, below and below-right, which _error holds for the
 * next call. The width taken from the first line and the _error row persist across calls, so one
 * instance serves one image fed line by line from top to bottom. Pure 0 and 255 pixels never
 * receive diffused error.
 */
namespace DYMO.LabelAPI.PortablePrinterDriver
{
  class ErrorDiffusionHalftoning : HalftoneFilter
  {
    #region Members

    int? _imageWidth;
    int[] _error;
    /// <summary>
    /// When true, output bits are inverted so that 1 marks a dark pixel.
    /// </summary>
    bool _usePrinterColorSpace;
    EBitOrder _bitOrder;

    #endregion

    #region Constructor

    public ErrorDiffusionHalftoning(EImageFormat inputImageType, EImageFormat outputImageType, 
      EBitOrder bitOrder, bool usePrinterColorSpace = true): 
      base(inputImageType, outputImageType, bitOrder)
    {
      _usePrinterColorSpace = usePrinterColorSpace;
      _bitOrder = bitOrder;
    }

    #endregion

    #region Properties

    override public bool IsProcessLineSupported
    {
      get
      {
        return true;
      }
    }

    #endregion

    #region Public Methods

    public override byte[] ProcessLine(byte[] inputLine)
    {
      int pixelVal;
      byte r, g, b;

      if (_imageWidth == null)
      {
        _imageWidth = CalcImageWidth(inputLine);
      }

      byte[] outputLine = new byte[CalcOutputBufferSize((int)_imageWidth)];
      if (_error == null)
      {
        _error = new int[(int)_imageWidth];
      }
      int[] pixelVals = new int[(int)_imageWidth];

      // Calculate greyscale pixels to pixelVals
      for (int i = 0; i < (int)_imageWidth; ++i)
      {
        ExtractRGB(inputLine, i, out r, out g, out b);
        pixelVals[i] = (int)RGBToGrayscale(r, g, b);
      }
      // Calculate image dot matrix
      for (int i = 0; i < (int)_imageWidth; ++i)
      {

        if (!IsBlackOrWhite(pixelVals[i]))
        {
          // Adds the error carried from the line above, clamped to 0..255 by CalcDotValue; the
          // slot is then cleared to collect this line's error for the next line.
          pixelVals[i] = CalcDotValue(pixelVals[i], _error[i]);
        }
        _error[i] = 0;
      }

      // Dithering
      for (int col = 0; col < (int)_imageWidth; ++col)
      {
        // For example, a pixel of 200 prints as 1 with err = 200 - 255 = -55. Its right neighbor
        // of 100 then receives (-55 * 7) / 16 = -24 and becomes 76.
        pixelVal = (pixelVals[col] >= 128) ? 1 : 0;
        int err = pixelVals[col] - (pixelVal * 255); //error line
        if (_usePrinterColorSpace)
        {
          SetPixelBW(outputLine, col, (pixelVal == 1)?0:1);
        }
        else
        {
          SetPixelBW(outputLine, col, pixelVal);
        }
        if (col > 0)
        {
          _error[col - 1] += (err * 3) / 16;
        }
        _error[col] += (err * 5) / 16;
        if (col < (int)_imageWidth - 1)
        {
          _error[col + 1] += err / 16;
          if (!IsBlackOrWhite(pixelVals[col + 1]))
          {
            err = (err * 7) / 16;
            pixelVals[col + 1] = CalcDotValue(pixelVals[col + 1], err);
          }
        }
      }
      return outputLine;
    }

    #endregion

    #region Private Methods

    private bool IsBlackOrWhite(int val)
    {
      return (val == 0) || (val == 255);
    }
    

    private int CalcDotValue(int value, int error)
    {
      if (error + value >= 255)
      {
        return 255;
      }

      if (error + value <= 0)
      {
        return 0;
      }

      return value + error;
 
    }
    #endregion
  }
}
