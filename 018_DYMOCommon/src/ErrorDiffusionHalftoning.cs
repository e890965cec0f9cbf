/*
 * Turns any image into a 1-bit-per-pixel bitmap by Floyd–Steinberg error diffusion. Process
 * redraws the source into a 24-bit temporary bitmap, locks both bitmaps and walks rows from top to
 * bottom. For each row, AssemblyGrayLine fills _grayLine with 0–255 gray values, ApplyErrors adds
 * the error carried down from the previous row, and ComputeOutputPixelsAndNewErrors thresholds
 * each pixel while pushing its error right within _grayLine and down into _errors. The two
 * width-sized arrays are reused across rows, so rows must be handled in order.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace DYMO.Common
{
    public class ErrorDiffusionHalftoning
    {
        private readonly Image _imageToHalftone;
        private readonly int[] _grayLine;
        private readonly int[] _errors;

        private int _width;
        private int _height;
        private int _srcStride;
        private int _resultStride;

        public ErrorDiffusionHalftoning(Image imageToHalftone)
        {
            _imageToHalftone = imageToHalftone;
            if (_imageToHalftone == null)
            {
                // With a null image the arrays stay unallocated, and Process returns null before
                // touching them.
                return;
            }

            _grayLine = new int[imageToHalftone.Width];
            _errors = new int[imageToHalftone.Width];
        }

        public Image Process()
        {
            if (_imageToHalftone == null)
            {
                return null;
            }

            // An image that is already 1 bpp is returned as the same instance, not copied.
            if (_imageToHalftone.PixelFormat == PixelFormat.Format1bppIndexed)
            {
                return _imageToHalftone;
            }

            _width = _imageToHalftone.Width;
            _height = _imageToHalftone.Height;

            Bitmap result = new Bitmap(_width, _height, PixelFormat.Format1bppIndexed);
            // Drawing into a 24bpp bitmap turns any source format into 3 bytes per pixel, which
            // AssemblyGrayLine relies on when it steps by 3.
            Bitmap tmpImg = new Bitmap(_width, _height, PixelFormat.Format24bppRgb);

            using (Graphics gr = Graphics.FromImage(tmpImg))
            {
                gr.DrawImage(_imageToHalftone, 0, 0, _width, _height);
            }

            BitmapData sourceData = tmpImg.LockBits(new Rectangle(0, 0, tmpImg.Width, _height), ImageLockMode.ReadOnly, tmpImg.PixelFormat);
            BitmapData destData = result.LockBits(new Rectangle(0, 0, result.Width, _height), ImageLockMode.ReadWrite, result.PixelFormat);
            // Strides can include row padding, so rows are addressed through the stride rather
            // than width × bytes per pixel.
            _srcStride = sourceData.Stride;
            _resultStride = destData.Stride;

            for (int i = 0; i < _height; i++)
            {
                ProcessLine(i, sourceData, destData);
            }

            result.UnlockBits(destData);
            tmpImg.UnlockBits(sourceData);

            return result;
        }

        private void ProcessLine(int lineNo, BitmapData sourceData, BitmapData destData)
        {
            AssemblyGrayLine(lineNo, sourceData);
            ApplyErrors();
            ComputeOutputPixelsAndNewErrors(lineNo, destData);
        }

        private unsafe void ComputeOutputPixelsAndNewErrors(int lineNo, BitmapData destData)
        {
            // destination data
            byte* destPointer = (byte*)destData.Scan0.ToPointer() + lineNo * _resultStride;
            for (int x = 0; x < _width; x++)
            {
                // Gray below 128 gives bit 0; otherwise bit 1, and the error is gray − 255.
                // Worked: gray 127 gives bit 0 and error 127, which sends 55 to the right
                // neighbour (7/16) and 23, 39 and 7 down-left, down and down-right.
                int newpixel = (_grayLine[x] < 128) ? 0 : 1;
                int quant_error = _grayLine[x] - newpixel * 255;
                if (newpixel != 0)
                {
                    *(destPointer + x / 8) |= (byte)(1 << (7 - (x % 8)));
                }
                else
                {
                    *(destPointer + x / 8) &= (byte)~(1 << (7 - (x % 8)));
                }

                // Bits are packed most significant first: pixel x goes to byte x / 8, bit 7 − x %
                // 8. The first pixel has no down-left neighbour, and the last has no right or
                // down-right neighbour.
                if (x > 0)
                {
                    _errors[x - 1] += (quant_error * 3) / 16;
                }

                _errors[x] += (quant_error * 5) / 16;

                if (x < _width - 1)
                {
                    _errors[x + 1] += quant_error / 16;
                    // Pixels already exactly 0 or 255 take no diffused error, so solid black or
                    // white areas stay solid. Such pixels also produce zero error themselves.
                    if (_grayLine[x + 1] != 0 && _grayLine[x + 1] != 255)
                    {
                        quant_error = (quant_error * 7) / 16;
                        if (quant_error + _grayLine[x + 1] >= 255)
                        {
                            _grayLine[x + 1] = 255;
                        }
                        else if (quant_error + _grayLine[x + 1] <= 0)
                        {
                            _grayLine[x + 1] = 0;
                        }
                        else
                        {
                            _grayLine[x + 1] += quant_error;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the carried error to the row, clamping to 0–255, then zeroes each slot so _errors
        /// holds only this row's contributions to the next.
        /// </summary>
        private void ApplyErrors()
        {
            for (int i = 0; i < _width; i++)
            {
                if (_grayLine[i] != 0 && _grayLine[i] != 255)
                {
                    if (_errors[i] + _grayLine[i] >= 255)
                    {
                        _grayLine[i] = 255;
                    }
                    else if (_errors[i] + _grayLine[i] <= 0)
                    {
                        _grayLine[i] = 0;
                    }
                    else
                    {
                        _grayLine[i] += _errors[i];
                    }
                }

                _errors[i] = 0;
            }
        }

        /// <summary>
        /// Pure white and pure black are taken as is. Other pixels are weighted 0.299, 0.587 and
        /// 0.114 on the bytes at offsets +2, +1 and +0. Each term is truncated separately, so mid
        /// gray 128,128,128 gives 38 + 75 + 14 = 127.
        /// </summary>
        private unsafe void AssemblyGrayLine(int lineNo, BitmapData d)
        {
            byte* sourcePointer = (byte*)d.Scan0.ToPointer() + _srcStride * lineNo;
            for (int x = 0, i = 0; x < _width; x++, i += 3)
            {
                byte blue = *(sourcePointer + (i + 2));
                byte green = *(sourcePointer + (i + 1));
                byte red = *(sourcePointer + i);
                if (blue == 255 && green == 255 && red == 255)
                {
                    _grayLine[x] = 255;
                }
                else if (blue == 0 && green == 0 && red == 0)
                {
                    _grayLine[x] = 0;
                }
                else
                {
                    int grayvalue = (299 * blue) / 1000 + (587 * green) / 1000 + (114 * red) / 1000;
                    _grayLine[x] = grayvalue;
                }
            }
        }
    }
}
