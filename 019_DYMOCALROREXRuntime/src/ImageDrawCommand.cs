/*
 * Draws an image into a fixed rectangle, where the rectangle also serves as the command's
 * geometry. Fill is not supported, the dash style is always solid, and Save writes nothing to the
 * composer.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;
    using System.Windows.Media;

    using Common = DYMO.Common;

    public class ImageDrawCommand : IDrawCommand, IEquatable<ImageDrawCommand>
    {
        private ImageSource _imageSource;
        private System.Windows.Rect _rect;

        public Geometry GetGeometry()
        {
            return new RectangleGeometry(_rect);
        }


        public ImageSource ImageSource { get { return _imageSource; } }

        public bool IsFillSupported
        {
            get { return false; }
        }

        public DashStyle DashStyle
        {
            get { return DashStyle.Solid; }
        }

        public void Save(XmlComposer composer)
        {
        }


        public ImageDrawCommand(double x, double y, double width, double height, ImageSource imageSource)
        {
            _imageSource = imageSource;

            // A negative width or height means the image's own size is used for that side, so
            // imageSource must not be null in that case.
            if (width < 0)
                width = _imageSource.Width;

            if (height < 0)
                height = _imageSource.Height;


            _rect = new System.Windows.Rect(x, y, width, height);
        }

        #region IEquatable members

        public bool Equals(ImageDrawCommand other)
        {
            return false;
        }

        #endregion
    }
}
