using System;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace DYMO.WPFCommon.AttachedProperties
{
    /// <summary>
    /// Resolves application resources from the DYMO.WPFCommon.dll (from an icon set directory).
    /// <remarks>"pack:// URI application resource URIs are composed of two parts: a path to a compiled resource file called "part", and a path to a file within the resource file itself."</remarks>
    /// <remarks>http://msdn.microsoft.com/en-us/library/aa970069(v=vs.110).aspx</remarks>
    /// </summary>
    public class IconExtension : MarkupExtension
    {
        private string source;

        public string Source
        {
            get { return this.source; }
            // The prefix is stored with the value, so Source returns the full pack URI; assign a
            // path that starts with "/", such as "/Icons/a.ico".
            set { this.source = "pack://application:,,," + value; }
        }

        public int Size { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var decoder = BitmapDecoder.Create(new Uri(this.Source),
                BitmapCreateOptions.DelayCreation, BitmapCacheOption.Default);
            // Matching is exact on frame width. More than one frame with this width makes
            // SingleOrDefault throw, and no match leaves null for the fallback below.
            var image = decoder.Frames.SingleOrDefault(f => f.Width == this.Size);

            if (image == null)
            {
                // fall back to the smallest icon
                image = decoder.Frames.OrderBy(f => f.Width).First();
            }

            return image;
        }

        public IconExtension(string source, int size)
        {
            this.Source = source;
            this.Size = size;
        }

        public IconExtension()
        {
        }
    }
}
