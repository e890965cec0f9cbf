/*
 * Base class for filters that turn color raster lines into 1-bit lines; the constructor rejects BW
 * input and any output other than BW. The helpers treat the numeric value of the input
 * EImageFormat as its bytes per pixel, reduce pixels to grayscale, and write single bits in either
 * of two bit orders. BasePrinterDriver calls ProcessLine only when IsProcessLineSupported returns
 * true.
 */
using System;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  abstract class HalftoneFilter
  {
    private readonly EImageFormat _inputImageType;
    private readonly EImageFormat _outputImageType;
    private EBitOrder _bitOrder;

    virtual public bool IsProcessLineSupported
    {
      get { return false; }
    }

    public abstract byte[] ProcessLine(byte[] inputLine);

    public HalftoneFilter(EImageFormat inputImageType, EImageFormat outputImageType, EBitOrder bitOrder)
    {
      if (inputImageType == EImageFormat.itBW)
        throw new ArgumentException(String.Format("Invalid input image type: ${0}", inputImageType));

      if (outputImageType != EImageFormat.itBW)
        throw new ArgumentException(String.Format("Invalid output image type: ${0}", outputImageType));

      _inputImageType = inputImageType;
      _outputImageType = outputImageType;
      _bitOrder = bitOrder;
    }

    /// <summary>
    /// Pure white, pure black and equal-channel grays pass through unchanged. Other colors use
    /// per-mille weights 299, 587 and 114, with each term truncated; for example, (100, 150, 200)
    /// gives 29 + 88 + 22 = 139.
    /// </summary>
    protected byte RGBToGrayscale(byte r, byte g, byte b) 
    {
      if (r == 255 && g == 255 && b == 255)
        return 255;
      if (r == 0 && g == 0 && b == 0)
        return 0;

      if (r == g && g == b)
        return r;

      int gray = ((int)r * 299 / 1000) + ((int)g * 587 / 1000) + ((int)b * 114 / 1000);
      return gray > 255 ? (byte)255 : (byte)gray;
    }

    /// <summary>
    /// With HighestBitHighestPixel, pixel 0 is bit 0x80 of byte 0 and pixel 9 is mask 0x40 of byte
    /// 1. With LowestBitLowestPixel, pixel 9 is mask 0x02 of byte 1. Any other bit order throws,
    /// and so does a value other than 0 or 1.
    /// </summary>
    protected void SetPixelBW(byte[] buffer, int pixelNum, int pixelValue)
    {
      if (pixelValue < 0 || pixelValue > 1)
        throw new ArgumentException("pixelValue must be either 0 or 1");

      if (_bitOrder == EBitOrder.HighestBitHighestPixel)
      {
        if (pixelValue == 1)
        {
          buffer[pixelNum / 8] |= (byte)(0x80 >> (pixelNum % 8));
        }
        else
        {
          buffer[pixelNum / 8] &= (byte)~(0x80 >> (pixelNum % 8));
        }
      }
      else if (_bitOrder == EBitOrder.LowestBitLowestPixel)
      {
        if (pixelValue == 1)
        {
          buffer[pixelNum / 8] |= (byte)(1 << (pixelNum % 8));
        }
        else
        {
          buffer[pixelNum / 8] &= (byte)~(1 << (pixelNum % 8));
        }        
      }
      else
        throw new ArgumentException(String.Format("Invalid bit order: {0}", _bitOrder));
    }
    
    protected void ExtractRGB(byte[] inputLine, int pixelNum, out byte r, out byte g, out byte b)
    {
      int bytesPerPixel = (int)_inputImageType;
      // In XRGB the first byte of each pixel is skipped, so red is read at offset 1.
      int pixelIndex = (_inputImageType == EImageFormat.itXRGB) ? 1 : 0;
      r = inputLine[bytesPerPixel * pixelNum + pixelIndex];
      g = inputLine[bytesPerPixel * pixelNum + pixelIndex + 1];
      b = inputLine[bytesPerPixel * pixelNum + pixelIndex + 2];
    }

    /// <summary>
    /// Returns 1 when any channel of the pixel is nonzero, and 0 only for pure black.
    /// </summary>
    protected int ExtractRGB(byte[] inputLine, int pixelNum)
    {
      int bytesPerPixel = (int)_inputImageType;
      int pixelIndex = (_inputImageType == EImageFormat.itXRGB) ? 1 : 0;
      int rgb = (inputLine[bytesPerPixel * pixelNum + pixelIndex] << 16 | 
                 inputLine[bytesPerPixel * pixelNum + pixelIndex + 1] << 8 |
                 inputLine[bytesPerPixel * pixelNum + pixelIndex + 2]);
      return (rgb > 0) ?  1 : 0;
    }

    protected int CalcImageWidth(byte[] inputLine)
    {
      int bytesPerPixel = (int)_inputImageType;
      // Integer division drops trailing bytes that do not make up a whole pixel.
      return inputLine.Length / bytesPerPixel;
    }
    protected int CalcBufferSize(int imageWidth)
    {
      int bytesPerPixel = (int)_inputImageType;
      return imageWidth * bytesPerPixel;
    }

    protected int CalcOutputBufferSize(int imageWidth)
    {
      if (_outputImageType == EImageFormat.itBW)
      {
        // Rounds up to whole bytes; for example, 100 pixels need 13 bytes.
        return (imageWidth % 8 == 0) ? imageWidth / 8 : (imageWidth / 8) + 1;
      }
      else
        throw new ArgumentException(String.Format("Invalid image type: {0}", _inputImageType));
    }

  }
}
