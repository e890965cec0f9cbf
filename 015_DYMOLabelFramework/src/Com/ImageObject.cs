/*
 * Wraps a framework image object for COM clients, forwarding properties and the two load methods
 * to it. The internal constructor wraps an existing framework image, and the public parameterless
 * one creates a new one. Either way the same instance goes to the base LabelObject constructor.
 * Image data can be set as raw bytes, as a Base64 string, or loaded from a URI or file, all
 * handled by the framework object.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com
{
    [ComVisible(true)]
    [WrappedType(typeof(DYMO.Label.Framework.ImageObject))]
    [Guid("BBDD71F2-702E-49f7-9B3F-B4709CE7281F")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ImageObject : LabelObject, IImageObject
    {
        private readonly DYMO.Label.Framework.ImageObject _frameworkImage;

        internal ImageObject(DYMO.Label.Framework.ImageObject frameworkImage) 
            : base(frameworkImage)
        {
            _frameworkImage = frameworkImage;
        }

        /// <summary>
        /// Parameterless for COM creation; the typed field comes back from FrameworkObject with as,
        /// so it is null if that object is not a framework ImageObject.
        /// </summary>
        public ImageObject()
            : base(new DYMO.Label.Framework.ImageObject())
        {
            _frameworkImage = FrameworkObject as DYMO.Label.Framework.ImageObject;
        }

        public ObjectRotation Rotation
        {
            get { return _frameworkImage.Rotation; }
            set { _frameworkImage.Rotation = value; }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            get { return _frameworkImage.HorizontalAlignment; }
            set { _frameworkImage.HorizontalAlignment = value; }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return _frameworkImage.VerticalAlignment; }
            set { _frameworkImage.VerticalAlignment = value; }
        }

        public ImageScaleMode ScaleMode
        {
            get { return _frameworkImage.ScaleMode; }
            set { _frameworkImage.ScaleMode = value; }
        }

        public double BorderWidth
        {
            get { return _frameworkImage.BorderWidth; }
            set { _frameworkImage.BorderWidth = value; }
        }

        public IColor BorderColor
        {
            get { return _frameworkImage.BorderColor; }
            set { _frameworkImage.BorderColor = value; }
        }

        /// <summary>
        /// ImagePngData and ImagePngDataBase64 are separate forwards; this wrapper keeps no copy of
        /// the image bytes.
        /// </summary>
        public byte[] ImagePngData
        {
            get { return _frameworkImage.ImagePngData; }
            set { _frameworkImage.ImagePngData = value; }
        }

        public string ImagePngDataBase64
        {
            get { return _frameworkImage.ImagePngDataBase64; }
            set { _frameworkImage.ImagePngDataBase64 = value; }
        }

        /// <summary>
        /// The uri and fileName strings are passed through unchanged; loading and any failure
        /// happen in the framework object.
        /// </summary>
        public void LoadFromUri(string uri)
        {
            _frameworkImage.LoadFromUri(uri);
        }

        public void LoadFromFile(string fileName)
        {
            _frameworkImage.LoadFromFile(fileName);
        }

    }
}
