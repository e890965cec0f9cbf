/*
 * Wraps a caller's byte array and dimensions as a bitmap with a fixed layout of 4 bytes per pixel,
 * so a 100-pixel-wide row spans 400 bytes; Dispose and Rotate change nothing.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Public
{
    /// <summary>
    /// Holds raw bitmap bytes together with the bitmap dimensions
    /// </summary>
    public class DymoBitmapDto : IDYMOBitmap
    {
        byte[] _bytes;
        int _width;
        int _height;

        public DymoBitmapDto(byte[] bytes, int width, int height)
        {
            _bytes = bytes;
            _width = width;
            _height = height;
        }

        public byte[] Bytes => _bytes;

        public int Width => _width;

        public int Height => _height;

        public int BytesPerPixel => 4;

        public int BytesPerRow => 4 * _width;

        public void Dispose()
        {
        }

        public void Rotate()
        {
        }
    }
}
