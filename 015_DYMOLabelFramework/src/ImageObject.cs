using System;
using System.Linq;
using DYMO.Label.Framework.Com;

namespace DYMO.Label.Framework
{
    /// <summary>
    /// Warning: This type is for internal use only. It can be used only by DYMO software.
    /// </summary>
    [WrappedType(typeof(CALROREX.Runtime.ImageObject))]
    public class ImageObject : LabelObject, IImageObject
    {
        private readonly CALROREX.Runtime.ImageObject _runtimeImage;
        internal CALROREX.Runtime.ImageObject RuntimeImage { get { return _runtimeImage; } }

        [Common.NoCoverage]
		internal ImageObject(CALROREX.Runtime.ImageObject runtimeImage)
            : base(runtimeImage)
        {
            _runtimeImage = runtimeImage;
        }

        /// <summary>
        /// Initializes a new instance of image object with no name
        /// </summary>
        public ImageObject()
            : base(new CALROREX.Runtime.ImageObject("", (System.Windows.Media.Imaging.BitmapSource)null))
        {
            // Starts with no image. ImagePngData then returns null and ImagePngDataBase64 returns
            // an empty string.
            _runtimeImage = this.RuntimeObject as CALROREX.Runtime.ImageObject;
        }

        private static System.Windows.Media.Imaging.BitmapSource LoadImageFromBase64(string base64String)
        {
            // Malformed Base64 throws FormatException here, before any image decoding starts.
            byte[] bytes = Convert.FromBase64String(base64String);
            return CALROREX.Runtime.ImageObject.LoadImageFromStream(new System.IO.MemoryStream(bytes));
        }

        /// <summary>
        /// Initializes a new instance of image object.
        /// </summary>
        /// <param name="name">Name of the new image object</param>
        /// <param name="imageData">Image data: stream with image data. Expects a stream similar to the one returned by <see cref="System.IO.File.OpenRead"/> function.</param> 
        public ImageObject(string name, System.IO.Stream imageData)
            : base(new CALROREX.Runtime.ImageObject(name, CALROREX.Runtime.ImageObject.LoadImageFromStream(imageData)))
        {
            // The stream was decoded in the base-constructor call; this constructor does not close
            // it.
            _runtimeImage = this.RuntimeObject as CALROREX.Runtime.ImageObject;
        }

        #region IImageObject

        /// <summary>
        ///Gets or sets object rotation mode.
        /// </summary>
        public ObjectRotation Rotation
        {
            get { return (ObjectRotation)this._runtimeImage.Rotation; }
            set { this._runtimeImage.Rotation = (Common.WidgetRotation)value; }
        }

        /// <summary>
        ///Gets or sets image's horizontal alignment.
        /// </summary>
        public HorizontalAlignment HorizontalAlignment
        {
            get { return _runtimeImage.HorizontalAlignment; }
            set { _runtimeImage.HorizontalAlignment = value; }
        }

        /// <summary>
        ///Gets or sets image's vertical alignment.
        /// </summary>
        public VerticalAlignment VerticalAlignment
        {
            get { return _runtimeImage.VerticalAlignment; }
            set { _runtimeImage.VerticalAlignment = value; }
        }

        /// <summary>
        ///Gets or sets image's scaling mode.
        /// </summary>
        public ImageScaleMode ScaleMode
        {
            get { return _runtimeImage.ScaleMode; }
            set { _runtimeImage.ScaleMode = value; }
        }

        /// <summary>
        ///Gets or sets width of the border around the image.
        /// </summary>
        public double BorderWidth
        {
            get { return _runtimeImage.BorderWidth; }
            set { _runtimeImage.BorderWidth = value; }
        }

        /// <summary>
        ///Gets or sets color of the border around the image border.
        /// </summary>
        public IColor BorderColor
        {
            get { return new Color(_runtimeImage.BorderColor); }
            set { _runtimeImage.BorderColor = Color.ToColor(value); }
        }

        /// <summary>
        ///Gets or sets image's data in PNG format.
        /// </summary>
        public byte[] ImagePngData
        {
            get
            {
                var image = _runtimeImage.Image;                
                // The image is encoded to PNG on every read, so repeated reads repeat the work. A
                // missing image gives null.
                return image != null ? CALROREX.Runtime.ImageObject.EncodeAsPng(image) : null;
            }
            set
            {
                // Assigning null clears the image instead of decoding.
                _runtimeImage.Image = value == null ? null : CALROREX.Runtime.ImageObject.LoadImageFromStream(new System.IO.MemoryStream(value));
            }
        }

        /// <summary>
        ///Gets or sets image's image data in PNG format encoded to Base64 string.
        /// </summary>
        public string ImagePngDataBase64
        {
            get
            {
                var value = ImagePngData;
                if (value != null)
                {
                    return Convert.ToBase64String(value);
                }
                else
                {
                    // A missing image is reported as an empty string rather than null.
                    return string.Empty;
                }
            }
            set
            {
                // Null and empty strings both clear the image, matching what the getter returns
                // when there is no image.
                _runtimeImage.Image = string.IsNullOrEmpty(value) ? null : LoadImageFromBase64(value);
            }
        }

        /// <summary>
        ///Loads image for this image object from URI.
        /// </summary>
        /// <param name="uri"> Uri where image is located.</param>
        public void LoadFromUri(string uri)
        {
            // Uses the process-wide proxy from Globals, which SetWebProxy controls.
            _runtimeImage.Image = CALROREX.Runtime.ImageObject.LoadImageFromUri(uri, false, Globals.WebProxy);
        }

        /// <summary>
        ///Loads image for this image object from file.
        /// </summary>
        /// <param name="fileName"> Full file and path name.</param>
        public void LoadFromFile(string fileName)
        {
            _runtimeImage.Image = CALROREX.Runtime.ImageObject.LoadImageFromFile(fileName);
        }
        #endregion        

    }
}
