/*
 * Wraps a SkiaSharp bitmap behind IDYMOBitmap, passing size and row-layout queries through to
 * whichever bitmap is current and caching its pixel bytes. Rotate replaces the wrapped bitmap with
 * a turned copy and clears the cache, so Bytes and the size properties then describe the new
 * bitmap. Dispose releases the current bitmap and drops the cache.
 */
using System;
using DYMO.LabelAPI.Interfaces;
using SkiaSharp;

namespace DYMO.LabelAPI.Skia
{
    public class SkiaDYMOBitmap: IDYMOBitmap
    {
        public SkiaDYMOBitmap(SKBitmap skBmp)
        {
            if(skBmp==null)
                throw new ArgumentException("skBmp cannot be null");
            
            _skiaBitmap = skBmp;
        }
        
        private byte[] _bytes; 
        public byte[] Bytes
        {
            // The pixel bytes are cached on first read and refreshed after Rotate.
            get { return _bytes = _bytes??_skiaBitmap.Bytes; }
        }

        public int Width
        {
            get { return _skiaBitmap.Width; }
        }

        public int Height
        {
            get { return _skiaBitmap.Height; }
        }

        public int BytesPerPixel
        {
            get { return _skiaBitmap.BytesPerPixel; }
        }

        public int BytesPerRow
        {
            get { return _skiaBitmap.RowBytes; }
        }

        private SKBitmap _skiaBitmap;

        public SKBitmap SkiaBitmap
        {
            get { return _skiaBitmap; }
        }

        public void Rotate()
        {
            // The copy swaps width and height. Translating by the old height and then turning 90
            // degrees maps source pixel (x, y) to (Height - y, x), a clockwise quarter turn, so a
            // 100x40 bitmap becomes 40x100.
            var skBmp = new SKBitmap(Height,Width);
            using (var canvas = new SKCanvas(skBmp))
            {
                canvas.Clear(SKColors.White);
                canvas.Translate(Height, 0);
                canvas.RotateDegrees(90);
                canvas.DrawBitmap(_skiaBitmap, new SKPoint(0,0));
            }
            _bytes = null;
            
            _skiaBitmap = skBmp;
        }

        public void Dispose()
        {
            _skiaBitmap?.Dispose();
            _bytes = null;
        }
    }
}
