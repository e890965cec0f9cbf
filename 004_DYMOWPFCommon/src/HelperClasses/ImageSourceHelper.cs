/*
 * Builds WPF BitmapImage objects from pack resources, file paths or other URIs, and compares
 * images by encoding each one as BMP bytes through the ToBytes extension, which CompareImageSource
 * relies on.
 */
#region Usings

using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using DYMO.Common;

#endregion

namespace DYMO.WPFCommon.HelperClasses
{
    public static class ImageSourceHelper
    {
        public static System.Windows.Media.ImageSource FromResource(string assemblyName, string imageName)
        {
            string path = string.Format("pack://application:,,,/{0};component//{1}", assemblyName, imageName);
            BitmapImage img = new BitmapImage();
            img.BeginInit();
            img.UriSource = new Uri(path);
            img.EndInit();
            return img;
        }

        public static bool CompareImageSource(BitmapImage image1, BitmapImage image2)
        {
            // A null on either side counts as different, even when both are null.
            if (image1 == null || image2 == null)
                return false;
            return image1.ToBytes().SequenceEqual(image2.ToBytes());
        }

        public static byte[] ToBytes(this BitmapImage image)
        {
            // This empty array is the result for a null image and for any exception while
            // encoding, so callers get zero bytes rather than an error.
            var imageBytes = new byte[] { };
            if (image != null)
            {
                BitmapSource bitmapImage = image;
                try
                {
                    BmpBitmapEncoder bmpEncoder = new BmpBitmapEncoder();
                    bmpEncoder.Frames.Add(BitmapFrame.Create(bitmapImage));
                    using (MemoryStream stream = new MemoryStream())
                    {
                        bmpEncoder.Save(stream);
                        imageBytes = stream.ToArray();
                    }
                    return imageBytes;
                }
                catch (Exception)
                { }
            }
            return imageBytes;
        }

        /// <summary>
        /// Creates new image based on ImageUri
        /// </summary>
        /// <param name="imageUri">Url path</param>
        /// <returns>BitmapImage</returns>
        public static System.Windows.Media.ImageSource CreateBitmapImage(Uri imageUri)
        {
            if (imageUri == null)
                throw new ArgumentNullException(Tools.GetMemberName(() => imageUri));

            BitmapImage image = new BitmapImage();

            if (imageUri.IsFile)
            {
                using (var fs = File.OpenRead(imageUri.LocalPath))
                {
                    image.BeginInit();
                    image.StreamSource = fs;
                    // OnLoad makes EndInit read the whole stream into memory, so the image stays
                    // usable after the using block closes the file, and the file is not kept open.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.EndInit();
                }
            }
            else
            {
                image.BeginInit();
                image.UriSource = imageUri;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.EndInit();
            }

            return image;
        }
    }
}
