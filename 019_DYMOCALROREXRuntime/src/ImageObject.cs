/*
 * Holds a label's image, either as a bitmap embedded in the object or as a location string, loads
 * it on demand, saves it to XML and renders it with border, scaling, alignment and tinting. An
 * image arrives through SetImage (a direct bitmap, base64 PNG text or embedded XML data) or
 * through a location that GetImage resolves via LoadImage and the static LoadImageFromUri,
 * LoadImageFromFile and LoadImageFromStream helpers. A failed load is recorded in _lastError so
 * that it is not retried. Rendering goes through RenderOnePart, which sizes the image with
 * CalcImageRenderSize and places it with CalcImageRenderLocation, then through
 * RenderImageWithBorder and RenderImage. RenderImage keeps a foreground-tinted copy in
 * _cachedSource, which the image-changing setters and ClearImageCache discard.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Xml.Serialization;
    using Media = System.Windows.Media;
    using Media3D = System.Windows.Media.Media3D;
    using Shaders = System.Windows.Media.Effects;
    using Input = System.Windows.Input;
    using Controls = System.Windows.Controls;
    using Documents = System.Windows.Documents;
    using Colors = System.Windows.Media.Colors;
    using Shapes = System.Windows.Shapes;
    using Animation = System.Windows.Media.Animation;

    using Common = DYMO.Common;

    /// <summary>
    /// Markup ImageObject
    /// </summary>
    [SerializationName("ImageObject")]
    public class ImageObject : LabelObject, IEquatable<ImageObject>
	{
		/// <summary>
		/// These element names are shared by the XmlRetriever constructor and Serialize so that
		/// reading and writing agree, and most of them are also the names passed to
		/// OnPropertyChanged.
		/// </summary>
		private const string ImageTag = "Image";
		private const string ImageLocationTag = "ImageLocation";
		private const string ScaleModeTag = "ScaleMode";
		private const string BorderWidthTag = "BorderWidth";
		private const string BorderColorTag = "BorderColor";
		private const string HorizontalAlignmentTag = "HorizontalAlignment";
		private const string VerticalAlignmentTag = "VerticalAlignment";


		/// <summary>
		/// The location is empty whenever the image was supplied directly, and Serialize uses that
		/// to decide between embedding the bitmap and writing the location.
		/// </summary>
		private string _imageLocation = string.Empty;
		/// <summary>
		/// A frozen bitmap, or null when no image is set or not yet loaded; GetImage fills it
		/// lazily from _imageLocation.
		/// </summary>
		private Media.Imaging.BitmapSource _image;
		/// <summary>
		/// A tinted copy produced by RenderImage for on-screen drawing; null means it must be
		/// rebuilt on the next render.
		/// </summary>
		private Media.ImageSource _cachedSource;
		private ScaleMode _scaleMode = ScaleMode.Uniform;
		/// <summary>
		/// A non-empty value stops GetImage from reloading, so a failing location is attempted only
		/// once until the error is cleared.
		/// </summary>
		private string _lastError = string.Empty;
		/// <summary>
		/// Held in pixels; Serialize writes it through Utils.ToTwips and the XML constructor reads
		/// it back through Utils.ToPixels.
		/// </summary>
		private double _borderWidth = 0.0;
		private Media.Color _borderColor = Colors.Black;

		// Align
		private Common.Alignment _horizAlignment = Common.Alignment.Left;
		private Common.VertAlignment _vertAlignment = Common.VertAlignment.Top;
		private string _noimagetext = string.Empty;

		/// <summary>
		/// When false, on-screen rendering tints the image with the foreground color through
		/// Colorscale; when true, the source bitmap is drawn unchanged.
		/// </summary>
		[XmlIgnore]
        public bool ShowColor = false;


		private ImageObject()
			: base(string.Empty)
		{
		}

		public ImageObject(string name, Media.Imaging.BitmapSource image)
			: base(name)
		{
            SetImage(image);
		}

        /// <summary>
        /// Stores a frozen bitmap, taking a frozen copy when the caller's bitmap is still mutable.
        /// It also clears the location and the last error, so a directly set image becomes the one
        /// that is embedded on save and GetImage never tries to reload it.
        /// </summary>
        private void SetImage(Media.Imaging.BitmapSource image)
        {
            Media.Imaging.BitmapSource frozenImage = null;
            if (image != null)
            {
                if (image.IsFrozen)
                {
                    frozenImage = image;
                }
                else
                {
                    frozenImage = image.GetCurrentValueAsFrozen() as Media.Imaging.BitmapSource;
                }
            }
            _image = frozenImage;
            _imageLocation = string.Empty;
            _lastError = string.Empty;
        }
        /// <summary>
        /// Only the location is stored here; the image is loaded on first access through GetImage.
        /// </summary>
        public ImageObject(string name, string imageLocation): base(name)
		{
			_imageLocation = imageLocation;
		}

        protected ImageObject(string name, Media.Color backgroundColor, Media.Color foregroundColor,
                              string linkedWidgetName, bool isVariable, bool isMirrored)
            : base(name, backgroundColor, foregroundColor, linkedWidgetName, isVariable, isMirrored)
        {
        }

        /// <summary>
        /// An embedded Image element takes priority over the location. A location is loaded right
        /// away only when nothing was embedded, and a failed load leaves _image null with
        /// _lastError set.
        /// </summary>
        public ImageObject(XmlRetriever xmlRetriever)
            : base(xmlRetriever)
        {
           
            if (xmlRetriever.Root[ImageTag] != null)
            {
                _image = xmlRetriever.AsBitmapSource(ImageTag);
            }

            _imageLocation = xmlRetriever.AsString(ImageLocationTag, string.Empty);

            if (_image == null && !string.IsNullOrEmpty(_imageLocation))
            {
                _image = LoadImage(_imageLocation);
            }

            _scaleMode = xmlRetriever.AsEnum<ScaleMode>(ScaleModeTag);
            _borderWidth = Utils.ToPixels(xmlRetriever.AsDouble(BorderWidthTag));
            _borderColor = xmlRetriever.AsColor(BorderColorTag);

            _horizAlignment = xmlRetriever.AsEnum<Common.Alignment>(HorizontalAlignmentTag);
            _vertAlignment = xmlRetriever.AsEnum<Common.VertAlignment>(VerticalAlignmentTag);
        }

        public override void Serialize(XmlComposer xmlComposer)
		{
            base.Serialize(xmlComposer);
			// The bitmap is embedded only when there is no location; otherwise the location string
			// is written, which is an empty string when there is neither a location nor an image.
			if (string.IsNullOrEmpty(_imageLocation) && _image!=null)
			{
                xmlComposer.Add(ImageTag, _image);
			}
			else
			{
				xmlComposer.Add(ImageLocationTag, _imageLocation);
			}

            
			xmlComposer.Add(ScaleModeTag, _scaleMode.ToString());
			xmlComposer.Add(BorderWidthTag, Utils.ToTwips(_borderWidth));
			xmlComposer.Add(BorderColorTag, _borderColor);

            xmlComposer.Add(HorizontalAlignmentTag, _horizAlignment.ToString());
            xmlComposer.Add(VerticalAlignmentTag, _vertAlignment.ToString());
        }

		#region IDataObject implementation
		[XmlIgnore]
        public override object Data 
		{ 
			get { return Image; }
			// A value that is not a BitmapSource is ignored and the current image is kept, yet the
			// change notification is still raised.
			set 
			{ 
				Media.Imaging.BitmapSource bmp = value as Media.Imaging.BitmapSource;
				if (bmp != null)
					Image = bmp;
				
				OnPropertyChanged("Data");
			}
		}
		#endregion

        [XmlIgnore] 
        public bool IsImageLoaded
        {
            get
            {
                return _image != null;
            }
        }

        [XmlIgnore]
        public Media.Imaging.BitmapSource Image
		{
            get { return GetImage(); }
			set
			{
                // The tint cache is dropped after the new image is stored, so the next RenderImage
                // rebuilds the tinted copy from the new bitmap.
                SetImage(value);
                OnPropertyChanged(ImageTag);
                _cachedSource = null;
			}
		}

		/// <summary>
		/// The Order values on these XmlSerializer-facing properties fix the element sequence as
		/// Image, ScaleMode, BorderWidth, BorderColor, HorizontalAlignment and then
		/// VerticalAlignment.
		/// </summary>
		[XmlElement(ElementName = "Image", 
			Order = 0)]
		public XmlImage XmlImage
		{
			get { return new XmlImage{ Source = Image }; }
			set
			{
				Image = value.Source;
				OnPropertyChanged("XmlImage");
			}
		}

		[XmlAttribute]
		public string ImageReferenceName {get; set;}

		[XmlElement(Order = 1)]
		public ScaleMode ScaleMode
		{
			get { return _scaleMode; }
			set
			{
				_scaleMode = value;
				OnPropertyChanged(ScaleModeTag);
			}
		}

		[XmlElement(Order = 4)]
		public Common.Alignment HorizontalAlignment
		{
			get { return _horizAlignment; }
			set
			{
				_horizAlignment = value;
				OnPropertyChanged(HorizontalAlignmentTag);
			}
		}

		[XmlElement(Order = 5)]
		public Common.VertAlignment VerticalAlignment
		{
			get { return _vertAlignment; }
			set
			{
				_vertAlignment = value;
				OnPropertyChanged(VerticalAlignmentTag);
			}
		}

		[XmlElement(Order = 2)]
		public double BorderWidth
		{
			get { return _borderWidth; }
			set
			{
				_borderWidth = value;
				OnPropertyChanged(BorderWidthTag);
			}
		}

		[XmlIgnore]
		public Media.Color BorderColor
		{
			get { return _borderColor; }
			set
			{
				_borderColor = value;
				OnPropertyChanged(BorderColorTag);
			}
		}

		[XmlElement(ElementName = "BorderColor", 
			Order = 3)]
		public XmlColor XmlBorderColor
		{
			// A serializable wrapper around BorderColor; the setter goes through BorderColor and
			// therefore raises both the BorderColor and XmlBorderColor notifications.
			get { return new XmlColor(BorderColor); }
			set
			{
				BorderColor = value.GetColor();
				OnPropertyChanged("XmlBorderColor");
			}
		}

		[XmlIgnore]
		public string LastError
		{
			get
			{
				return _lastError;
			}
		}

		[XmlIgnore]
		public string ImageLocation
		{
			get { return _imageLocation; }
			set
			{
				// Clearing the error and the image makes the next GetImage call load from the new
				// location, even if the previous location had failed.
				_imageLocation = value;
				ClearLastError();
                ClearImage();
                _cachedSource = null;
                OnPropertyChanged(ImageLocationTag);
			}
		}
        /// <summary>
        /// Returns an empty string for an empty location; otherwise Common.Tools.UriOrFile turns
        /// the location into a URI and its absolute form is returned.
        /// </summary>
        public string GetLocationUri()
        {
            if (_imageLocation!= string.Empty)
            {
                Uri uri = Common.Tools.UriOrFile(_imageLocation);
                return  uri.AbsoluteUri;
            }
            return string.Empty;
        }

        public void ClearImageCache()
        {
           _cachedSource = null;
	    }

        #region Cloneable members
        /// <summary>
        /// Fields are copied directly, so the clone refers to the same frozen bitmap. _cachedSource
        /// is not copied, so the clone builds its own tinted copy on its first render.
        /// </summary>
        protected override LabelObject CloneWidget()
        {
            return new ImageObject(Name, BackgroundColor, ForegroundColor,LinkedObjectName,IsVariable,IsMirrored)
            {
                _image = _image, 
                _imageLocation = _imageLocation, 
                _lastError = _lastError, 
                _scaleMode = _scaleMode, 
                _borderWidth = _borderWidth, 
                _borderColor = _borderColor, 
                _horizAlignment = _horizAlignment, 
                _vertAlignment = _vertAlignment, 
                _noimagetext = _noimagetext,
                ShowColor = this.ShowColor,
                BackgroundColor = this.BackgroundColor,
                ForegroundColor = this.ForegroundColor,
                BorderColor = this.BorderColor,
                ImageReferenceName = this.ImageReferenceName
            };
        }
        #endregion
	    #region IEquatable members
	    /// <summary>
	    /// Image is read on both sides, which can trigger a lazy load from each location. A missing
	    /// image here against a present image on the other side returns false early; the remaining
	    /// pixel comparison is done by Utils.ImageEqualsFast.
	    /// </summary>
	    public bool Equals(ImageObject other)
	    {
	        if (!EqualsBase(other))
	            return false;
            
            if (Image == null && other.Image != null)
                return false;

	        return _scaleMode == other._scaleMode
	               && _borderWidth == other._borderWidth
	               && Utils.ColorEquals(_borderColor, other._borderColor)
	               && _horizAlignment == other._horizAlignment &&
	               _vertAlignment == other._vertAlignment
                   && Utils.ImageEqualsFast(Image ,other.Image);

	    }
        #endregion

        /// <summary>
        /// The pen is limited to half the smaller side and the rectangle is inset by half the pen,
        /// so the stroke stays inside borderRect. For example, a border width of 10 on a 12x40
        /// rectangle gives a pen of 6 and a stroked rectangle of 6x34 offset by 3 on each side.
        /// </summary>
        private void RenderBorder(Media.DrawingContext dc, System.Windows.Rect borderRect)
		{
			double penWidth = Math.Min(_borderWidth, borderRect.Width / 2);
			penWidth = Math.Min(penWidth, borderRect.Height / 2);

			dc.DrawRectangle(null,
							  new Media.Pen(new Media.SolidColorBrush(_borderColor), penWidth),
							  new System.Windows.Rect(borderRect.X + penWidth / 2, borderRect.Y + penWidth / 2,
											 borderRect.Width - penWidth, borderRect.Height - penWidth));

		}

		protected override void RenderBackground(RenderParams renderParams)
		{
		    base.RenderBackground(renderParams);
		}

        public override void RenderOnePart(RenderParams renderParams)
        {
            Media.Imaging.BitmapSource image = Image;
            if (image == null)
                return;
            
            Media.DrawingContext dc = renderParams.RenderDrawingContext; 
            // The largest render size is the image's own size plus the border on each side; a
            // 100x50 image with a 2-pixel border gives 104x54, which CalcImageRenderSize then fits
            // into the bounds.
            System.Windows.Rect bounds = renderParams.Bounds;

            // image Source is scaled
            // we handle border width
            // calc maximum image render size
            System.Windows.Size maxImageRenderSize = new System.Windows.Size(image.Width + 2 * _borderWidth, image.Height + 2 * _borderWidth);
            // calc actual image size
            System.Windows.Size imageRenderSize = CalcImageRenderSize(maxImageRenderSize, bounds.Size, _scaleMode, _borderWidth);

            // calc image render position: upper-left corner
            System.Windows.Point imageRenderLocation = CalcImageRenderLocation(imageRenderSize, bounds, _horizAlignment, _vertAlignment);

            // flow direction => transform of rendering
            Media.Transform transform = Media.Transform.Identity;
            // For right-to-left flow, drawing is mirrored horizontally by a scale of -1 on x,
            // followed by a translation by the right and top edges of the bounds.
            if (renderParams.FlowDirection == System.Windows.FlowDirection.RightToLeft)
            {
                transform = new Media.TransformGroup
                {
                    Children =
                    {
                        new Media.ScaleTransform(-1, 1),
                        new Media.TranslateTransform(bounds.Right, bounds.Top)
                    }
                };
            }
            // The Pop in the finally block keeps the drawing context's push/pop stack balanced
            // even if image rendering throws.
            dc.PushTransform(transform);
            try
            {
                RenderImageWithBorder(dc, image, new System.Windows.Rect(imageRenderLocation, imageRenderSize), bounds, renderParams.IsPrinting);
            }
            finally
            {
                dc.Pop();
            }
        }

        /// <summary>
        /// The clip keeps border and image inside bounds even when Fill or None produces a
        /// rectangle larger than the bounds. The border is stroked on the full rectangle, and the
        /// image is then drawn in the rectangle shrunk by the border width. If the rectangle is
        /// narrower or shorter than twice the border width, Rect.Inflate turns it into Rect.Empty,
        /// and RenderImage checks for that case.
        /// </summary>
        private void RenderImageWithBorder(Media.DrawingContext dc, Media.Imaging.BitmapSource image, System.Windows.Rect imageRect, System.Windows.Rect bounds, bool isPrinting)
        {
            dc.PushClip(new Media.RectangleGeometry(bounds));
            try
            {
                RenderBorder(dc, imageRect);
                imageRect.Inflate(-_borderWidth, -_borderWidth);

                RenderImage(image, dc, imageRect, isPrinting);
            }
            finally
            {
                dc.Pop();
            }
        }

        // calc image rectangle upper-left corner
        static private System.Windows.Point CalcImageRenderLocation(System.Windows.Size imageSize, System.Windows.Rect bounds,
                                                           Common.Alignment horizAlignment,
                                                           Common.VertAlignment vertAlignment)
        {
            // An alignment value outside the three handled cases leaves that coordinate at 0. For
            // a centered image 60 wide in bounds with X 10 and width 100, X becomes 10 + (100 -
            // 60) / 2 = 30.
            System.Windows.Point pt = new System.Windows.Point();
            switch (horizAlignment)
            {
                case Common.Alignment.Left:
                    pt.X = bounds.X;
                    break;
                case Common.Alignment.Center:
                    pt.X = bounds.X + (bounds.Width - imageSize.Width) / 2;
                    break;
                case Common.Alignment.Right:
                    pt.X = bounds.Right - imageSize.Width;
                    break;
            }

            switch (vertAlignment)
            {
                case Common.VertAlignment.Top:
                    pt.Y = bounds.Y;
                    break;
                case Common.VertAlignment.Center:
                    pt.Y = bounds.Y + (bounds.Height - imageSize.Height) / 2;;
                    break;
                case Common.VertAlignment.Bottom:
                    pt.Y = bounds.Bottom - imageSize.Height;
                    break;
            }
            return pt;
        }

        static private System.Windows.Size CalcImageRenderSize(System.Windows.Size imageSize, System.Windows.Size size, ScaleMode scaleMode,
                                                      double borderWidth)
        {
            // None keeps the image's own size including the border, Fill takes the whole available
            // size, and Uniform keeps the aspect ratio. Any other mode yields a 0x0 size.
            var imageRenderSize = new System.Windows.Size();
            switch (scaleMode)
            {
                case ScaleMode.None:
                    imageRenderSize = imageSize;
                    break;
                case ScaleMode.Fill:
                    imageRenderSize = size;
                    break;
                case ScaleMode.Uniform:
                    imageRenderSize = GetImageSizeForDrawingWithAspectRatio(imageSize, size, borderWidth);
                    break;
            }
            return imageRenderSize;
        }


        /// <summary>
        /// imageSize already includes the border, so the border is taken off both sizes, the aspect
        /// ratio is fitted on the inner sizes, and the border is added back. The wider ratio
        /// decides which side is pinned to the available size.
        /// </summary>
        static private System.Windows.Size GetImageSizeForDrawingWithAspectRatio(System.Windows.Size imageSize, System.Windows.Size size, double borderWidth)
        {
            var innerImageSize = new System.Windows.Size(imageSize.Width - 2 * borderWidth, imageSize.Height - 2 * borderWidth);
            var innerSize = new System.Windows.Size(Math.Max(0, size.Width - 2 * borderWidth), Math.Max(0, size.Height - 2 * borderWidth));
            
            // Example: a 200x100 image with a 2-pixel border arrives as 204x104 and the available
            // size is 104x104. The inner sizes are 200x100 and 100x100, 2 > 1, so the result is
            // 104 wide and 100*100/200 + 4 = 54 high.
            if (innerImageSize.Width / innerSize.Width > innerImageSize.Height / innerSize.Height)
            {
                return new System.Windows.Size(size.Width, innerImageSize.Height * innerSize.Width / innerImageSize.Width + 2 * borderWidth);
            }
            else
            {
                return new System.Windows.Size(innerImageSize.Width * innerSize.Height / innerImageSize.Height + 2 * borderWidth, size.Height);
            }
        }

        /// <summary>
        /// Reports the size the image would occupy, or 0x0 without an image. A NaN width or height
        /// in the bounds means that side is unconstrained and is replaced by the image's own size.
        /// </summary>
        protected override System.Windows.Size GetContentSizeOnePart(RenderParams renderParams)
        {
            Media.Imaging.BitmapSource image = Image;
            if (image == null)
                return new System.Windows.Size(0, 0);

            System.Windows.Size maxImageRenderSize = new System.Windows.Size(image.Width + 2 * _borderWidth, image.Height + 2 * _borderWidth);
            var size = renderParams.Bounds;
            if (Double.IsNaN(size.Width))
            {
                size.Width = maxImageRenderSize.Width;
            }
            
            if (Double.IsNaN(size.Height))
            {
                size.Height = maxImageRenderSize.Height;
            }
            
            // For Fill the size is capped at the image's own size, so Fill content is reported no
            // larger than the unscaled image. For example, bounds of 500 by NaN with a 104x54
            // image give 104x54.
            if (_scaleMode == ScaleMode.Fill)
            {
                size.Width = Math.Min(size.Width, maxImageRenderSize.Width);
                size.Height = Math.Min(size.Height, maxImageRenderSize.Height);
            }

            return CalcImageRenderSize(maxImageRenderSize, size.Size, _scaleMode, _borderWidth);
        }

        [Common.NoCoverage]
		[XmlIgnore]
		public override IText TextData
		{
			// The image is exposed as base64-encoded PNG text, or an empty string without an
			// image. Setting null or empty text clears the image; any other text is decoded, and
			// through SetImage this also clears the location.
			get 
			{ 
				Media.Imaging.BitmapSource img = GetImage();
				if (img != null)
                    return new TextData(EncodeAsPngBase64(img));
				return new TextData("");
			}
			set 
			{
                if (value == null || string.IsNullOrEmpty(value.Text))
					SetImage(null);
				else
                    SetImage(DecodeFromPng(value.Text));
				_cachedSource = null;
				OnPropertyChanged("TextData");
			}
		}

		private void ClearLastError()
		{
			_lastError = string.Empty;
		}

		private void SetLastError(string description, Exception e)
		{
            _lastError = description + e.Message;
		}

        private void ClearImage()
        {
            _image = null;
        }

		/// <summary>
		/// The image is loaded lazily from the location only while no error is recorded. An empty
		/// location makes LoadImage return null without an error, so it stays cheap to call
		/// repeatedly.
		/// </summary>
		private Media.Imaging.BitmapSource GetImage()
		{
            if (_image == null && string.IsNullOrEmpty(_lastError))
            {
                _image = LoadImage(_imageLocation);
            }
			return _image;
		}

		/// <summary>
		/// The error is cleared first, so a successful load leaves none. Any exception from
		/// parsing, downloading or decoding is traced and turned into _lastError, and null is
		/// returned.
		/// </summary>
		private Media.Imaging.BitmapSource LoadImage(string location)
		{
            ClearLastError();
			
            if (string.IsNullOrEmpty(location))
				return null;

			Media.Imaging.BitmapImage image = null;
			try
			{
                image = LoadImageFromUri(location);
			}
			catch (Exception ex)
			{
			    Trace.TraceError("ImageObject.LoadImage: Could not load image from '{0}': {1}", 
					location,
                    ExceptionUtils.GetExceptionTraceInfo(ex));
				SetLastError(Strings.ImageObjectCantLoadImage, ex);
			}

			return image;
		}

		/// <summary>
		/// Copies in 4096-byte chunks until Read returns 0 or less, which marks the end of the
		/// source stream.
		/// </summary>
		private static void CopyStream(Stream from, Stream to)
		{
			byte[] buffer = new byte[4096];
			int iCount = 0;
			while (true)
			{
				iCount = from.Read(buffer, 0, 4096);
				if (iCount <= 0)
					return;
				to.Write(buffer, 0, iCount);
			}
		}

        /// <summary>
        /// A location that Common.Tools.UriOrFile can parse is fetched with WebRequest, which also
        /// handles file URIs, and buffered fully into memory before decoding. If parsing throws,
        /// the string is opened directly as a file path. Network and decoding exceptions go back to
        /// the caller.
        /// </summary>
        public static Media.Imaging.BitmapImage LoadImageFromUri(string uri, bool bypassProxy, System.Net.IWebProxy proxy)
        {
            if (string.IsNullOrEmpty(uri))
                return null;

            Uri uriResult = null;
		    try
		    {
		        uriResult = Common.Tools.UriOrFile(uri);
		    }
		    catch (Exception e)
		    {
                Trace.TraceWarning(
                    "ImageObject.LoadImageFromUri(): unable to parse uri: '{0}', load it as file: {1}", 
                    uri,
                    ExceptionUtils.GetExceptionTraceInfo(e));
		    }

		    if (uriResult != null)
		    {
                MemoryStream imageStream = new MemoryStream(); 

                System.Net.WebRequest wreq = System.Net.WebRequest.Create(uriResult);
                // bypassProxy wins and forces a direct connection; otherwise a given proxy
                // replaces the request's default, and a failure to assign it is only traced,
                // leaving the default proxy in place.
                if (bypassProxy)
                {
                    wreq.Proxy = null;
                }
                else if(proxy != null)
                {
                    try
                    {
                        wreq.Proxy = proxy;
                    }
                    catch (Exception e)
                    {
                        Trace.TraceWarning(
                            "ImageObject.LoadImageFromUri(): unable to set request.Proxy for url '{0}': {1}",
                            uriResult,
                            ExceptionUtils.GetExceptionTraceInfo(e));
                    }
                }
                
                using (System.Net.WebResponse wresp = wreq.GetResponse())
                {
                    using (Stream responseStream = wresp.GetResponseStream())
                    {
                        CopyStream(responseStream, imageStream);
                        responseStream.Close();
                    }
                    wresp.Close();
                }
                // CopyStream leaves the buffer positioned at its end, so the position is reset
                // before decoding reads from the start.
                imageStream.Position = 0;

                return LoadImageFromStream(imageStream);
		    }

		    return LoadImageFromFile(uri);
		}

        /// <summary>
        /// Uses the request's default proxy settings.
        /// </summary>
        public static Media.Imaging.BitmapImage LoadImageFromUri(string uri)
        {
            return LoadImageFromUri(uri, false, null);
        }

        /// <summary>
        /// The file is opened read-only with shared read access and closed after decoding, which
        /// works because LoadImageFromStream decodes the whole stream right away.
        /// </summary>
        public static Media.Imaging.BitmapImage LoadImageFromFile(string fileName)
        {
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return LoadImageFromStream(fileStream);
            }
        }

        /// <summary>
        /// Returns null for a null stream; otherwise the decoder accepts any format that
        /// BitmapImage can read.
        /// </summary>
        public static Media.Imaging.BitmapImage LoadImageFromStream(Stream stream)
        {
            if (stream == null)
                return null;

            Media.Imaging.BitmapImage image = new Media.Imaging.BitmapImage();
            image.BeginInit();

            // OnLoad decodes all pixel data during EndInit, so the caller may close the stream
            // afterwards. Freezing makes the bitmap immutable and usable from other threads.
            image.CacheOption = Media.Imaging.BitmapCacheOption.OnLoad;

            image.StreamSource = stream;
            image.EndInit();

			// Freeze the BitmapSource for performance
			image.Freeze();

            return image;
        }

        /// <summary>
        /// Encodes the bitmap as a single-frame PNG and returns its bytes.
        /// </summary>
        public static byte[] EncodeAsPng(Media.Imaging.BitmapSource image)
        {
            var encoder = new Media.Imaging.PngBitmapEncoder();
            encoder.Frames.Add(Media.Imaging.BitmapFrame.Create(image));
            MemoryStream stream = new MemoryStream();
            encoder.Save(stream);
            return stream.ToArray();
        }

        public static string EncodeAsPngBase64(Media.Imaging.BitmapSource image)
        {
            return Convert.ToBase64String(EncodeAsPng(image));
        }

        /// <summary>
        /// Despite the name, these decoders accept any format BitmapImage can read, not only PNG.
        /// The string overload expects base64 text, and Convert.FromBase64String throws on
        /// malformed input.
        /// </summary>
        public static Media.Imaging.BitmapImage DecodeFromPng(byte[] pngData)
        {
            return LoadImageFromStream(new MemoryStream(pngData));
        }

        public static Media.Imaging.BitmapImage DecodeFromPng(string base64PngData)
        {
            return LoadImageFromStream(new MemoryStream(Convert.FromBase64String(base64PngData)));
        }

        /// <summary>
        /// Crops a single pixel and reads its bytes in blue, green, red, alpha order, which assumes
        /// a 32-bit pixel format with that byte layout.
        /// </summary>
        private static Media.Color GetPixel(Media.Imaging.BitmapSource bitmap, int x, int y)
        {
            Media.Imaging.CroppedBitmap onePixelImage;
            byte[] pixels;
            onePixelImage = new Media.Imaging.CroppedBitmap(bitmap, new System.Windows.Int32Rect(x, y, 1, 1));
            pixels = new byte[bitmap.Format.BitsPerPixel / 8];
            onePixelImage.CopyPixels(pixels, bitmap.Format.BitsPerPixel / 8, 0);
            
           return Media.Color.FromArgb(pixels[3], pixels[2], pixels[1], pixels[0]);
        }

        /// <summary>
        /// Transparency is judged from the alpha value of the top-left pixel alone.
        /// </summary>
        private static bool IsImageTransparent(Media.Imaging.BitmapSource bitmap)
        {
            var result = false;
            Media.Color firstPixel;
            firstPixel = GetPixel(bitmap, 0, 0);
            if (firstPixel.A == 0)
            {
                result = true;
            }
            return result;
        }

		/// <summary>
		/// Frees the GDI bitmap handle created by Bitmap.GetHbitmap in GetBitmapSource.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern bool DeleteObject(IntPtr hObject);
		/// <summary>
		/// On screen, and when ShowColor is false, the tinted cached copy is rasterized at the
		/// integer size of imageRect and drawn. In every other case, including printing and an
		/// empty rectangle, the source bitmap is drawn directly.
		/// </summary>
		private void RenderImage(Media.Imaging.BitmapSource source, Media.DrawingContext dc, System.Windows.Rect imageRect, bool isPrinting )
		{
            if (isPrinting == false && imageRect != System.Windows.Rect.Empty)
            {
                // The size is truncated to whole pixels with a minimum of 1, so a 0.4-wide
                // rectangle still renders as a 1-pixel-wide bitmap.
                var width = Math.Max((int)imageRect.Width, 1);
                var height = Math.Max((int)imageRect.Height, 1);
                if (ShowColor==false)
                {
                    // The tinted copy is built only once: the bitmap goes to GDI+ through a PNG
                    // round trip, is tinted with the foreground color, and comes back as a WPF
                    // bitmap. Both GDI+ bitmaps are disposed once the conversion has copied them.
                    if (_cachedSource == null)
                    {
                        System.Drawing.Bitmap tmp = null;
                        var encoder = new Media.Imaging.PngBitmapEncoder();
                        encoder.Frames.Add(Media.Imaging.BitmapFrame.Create(source));
                        using (MemoryStream mStream = new MemoryStream())
                        {
                            encoder.Save(mStream);
                            tmp = new System.Drawing.Bitmap(mStream);
                            var bitmap = Colorscale(tmp, this.ForegroundColor.R,this.ForegroundColor.G, this.ForegroundColor.B);
                            _cachedSource = GetBitmapSource(bitmap);
                            bitmap.Dispose();
                            tmp.Dispose();
                        }
                    }

                    {
                        // The image is laid out in an Image control whose Stretch is ScaleMode
                        // cast by its numeric value. Measure and Arrange at the target size give
                        // the control a layout so that RenderTargetBitmap can draw it outside any
                        // visual tree.
                        var image = new Controls.Image
                                        {
                                            Source = _cachedSource,
                                            Stretch = (Media.Stretch)this.ScaleMode,
                                            Width = width,
                                            Height = height,
                                        };
                        image.Measure(new System.Windows.Size(width, height));
                        image.Arrange(new System.Windows.Rect(0, 0, width, height));

                        {
                            
                            // The control is rendered into a Pbgra32 bitmap of exactly width by
                            // height pixels, which is then drawn stretched into imageRect.
                            var renderTargetBitmap = new Media.Imaging.RenderTargetBitmap(width, height, Consts.DipsPerInch, Consts.DipsPerInch, Media.PixelFormats.Pbgra32);
                            renderTargetBitmap.Render(image);
                            dc.DrawImage(renderTargetBitmap, imageRect);
                        }
                        return;
                    }
                }
            }
            dc.DrawImage(source, imageRect);
		}

        /// <summary>
        /// The last row of the color matrix adds r/255, g/255 and b/255 to each pixel's red, green
        /// and blue channels, clamped to the maximum, and leaves alpha untouched. Black (0,0,0)
        /// keeps colors unchanged, while (255,0,0) drives every red channel to full. The caller
        /// owns the returned bitmap.
        /// </summary>
        public System.Drawing.Bitmap Colorscale(System.Drawing.Bitmap original,
            int r, int g, int b)
        {

            var newBitmap = new System.Drawing.Bitmap(original.Width, original.Height);

            System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(newBitmap);

            System.Drawing.Imaging.ColorMatrix colorMatrix = new System.Drawing.Imaging.ColorMatrix(new float[][]{
                new float[]{1,0,0,0,0},
                new float[]{0,1,0,0,0},
                new float[]{0,0,1,0,0},
                new float[]{0,0,0,1,0},
                new float[]{r/255f,g/255f,b/255f,0,1}});

            System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();

            attributes.SetColorMatrix(colorMatrix);
            
            graphics.DrawImage(original,
                new System.Drawing.Rectangle(0, 0, original.Width, original.Height),
                0, 0, original.Width, original.Height, System.Drawing.GraphicsUnit.Pixel, attributes);

            graphics.Dispose();
            return newBitmap;
        }


	    /// <summary>
	    /// Converts a WPF bitmap into a GDI+ bitmap by encoding it as PNG and decoding the bytes.
	    /// </summary>
	    System.Drawing.Bitmap GetBitmap(Media.Imaging.BitmapSource source)
	    {
            System.Drawing.Bitmap bmp = null;
            var encoder = new Media.Imaging.PngBitmapEncoder();
	        encoder.Frames.Add(Media.Imaging.BitmapFrame.Create(source));

	        using (MemoryStream outStream = new MemoryStream())
	        {
	            encoder.Save(outStream);
	            bmp = new System.Drawing.Bitmap(outStream);
                outStream.Close();

	        }

            return bmp;
	    }
       
		/// <summary>
		/// GetHbitmap creates an unmanaged GDI bitmap; the finally block frees it with DeleteObject
		/// even if the WPF conversion throws, after CreateBitmapSourceFromHBitmap has copied its
		/// pixels.
		/// </summary>
		Media.Imaging.BitmapSource GetBitmapSource(System.Drawing.Bitmap bitmap)
		{
			Media.Imaging.BitmapSource bitmapSource = null;
			 
			IntPtr hBitmap = bitmap.GetHbitmap();

			try
			{
				bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap,
															 IntPtr.Zero,
															 System.Windows.Int32Rect.Empty,
															 Media.Imaging.BitmapSizeOptions.FromEmptyOptions());

			}
			finally
			{
                DeleteObject(hBitmap);
			}

			return bitmapSource;
        }
	}
}
