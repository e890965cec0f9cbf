/*
 * Represents a barcode on a label. It keeps the barcode type, data, size, human-readable text
 * settings and error-correction level inside one BarcodeRenderer, and keeps its own horizontal
 * alignment and quiet-zone padding. Public properties read and write through to the renderer and
 * raise change notifications. Serialize writes the same tags that the XmlRetriever constructor
 * reads back. RenderOnePart mirrors for right-to-left flow, subtracts the quiet zones, asks the
 * renderer for a size, and then draws either the barcode or a warning icon with text.
 * GetContentSize measures with one side capped and swaps axes for 90 and 270 degree rotations.
 */
using System;
using System.Windows;
using DYMO.Common;
using System.Globalization;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;


namespace DYMO.CALROREX.Runtime
{
   [SerializationName("BarcodeObject")]
   public class BarcodeObject : LabelObject, IEquatable<BarcodeObject>
   {

      #region Members

      /// <summary>
      /// These tag constants name the stored elements for Serialize, the XmlRetriever constructor
      /// and the XmlElement attributes below, so changing one changes the stored format on every
      /// path.
      /// </summary>
      private const string BarcodeTypeTag = "Type";
      private const string BarcodeTextTag = "Text";
      private const string BarcodeSizeTag = "Size";
      private const string HumanReadablePositionTag = "TextPosition";
      private const string BarcodeHRTFontTag = "TextFont";
      private const string BarcodeHRTFontCheckSumTag = "CheckSumFont";
      private const string BarcodeHRTEmbeddingTag = "TextEmbedding";
      private const string BarcodeECLevelTag = "ECLevel";
      private const string AlignmentTag = "HorizontalAlignment";
      private const string QuietZonesPaddingTag = "QuietZonesPadding";

      private const int NoDataTextID = 0;
      private const int BarcodeDoesNotFitTextID = 1;
      private const int InvalidDataTextID = 2;

      /// <summary>
      /// Holds almost all barcode state. Every constructor creates it before anything else touches
      /// it, and most properties forward straight to it.
      /// </summary>
      BarcodeRenderer _barcodeRenderer;
      /// <summary>
      /// Only the alignment-taking constructor and the XmlRetriever constructor change this default
      /// of Left.
      /// </summary>
      Alignment _barcodeAlignment = Alignment.Left;
      /// <summary>
      /// Kept in device-independent pixels. Serialize and the XmlRetriever constructor convert it
      /// to and from the stored unit. A zero default leaves bounds unshrunk.
      /// </summary>
      Thickness _quietZonesPadding = new Thickness(0, 0, 0, 0);



      #endregion

      #region Constructors
      /// <summary>
      /// Builds an empty QR code renderer, small size with text at the bottom, so that property
      /// setters have a renderer to write to even when no data was given.
      /// </summary>
      private BarcodeObject()
         : base(string.Empty)
      {
          _barcodeRenderer = new BarcodeRenderer(BarcodeType.QRCode, string.Empty, BarcodeSize.Small, HumanReadablePosition.Bottom, 0);
      }

      /// <summary>
      /// If given name is null/empty, it will be supplied automatically by CALROREXDocument
      /// </summary>
      public BarcodeObject(string name, BarcodeType barcodeType, string barcodeText)
         : base(name)
      {
          // Uses the same size, text position and trailing 0 as the private constructor; only the
          // type and the text come from the caller.
          _barcodeRenderer = new BarcodeRenderer(barcodeType, barcodeText, BarcodeSize.Small, HumanReadablePosition.Bottom, 0);
      }

      public BarcodeObject(string name, BarcodeType barcodeType, string barcodeText, string linkedWidgetName)
         : base(name)
      {
         // LinkedObjectName is a base member. It is set before the renderer is built, but neither
         // step depends on the other.
         LinkedObjectName = linkedWidgetName;
          _barcodeRenderer = new BarcodeRenderer(barcodeType, barcodeText, BarcodeSize.Small, HumanReadablePosition.Bottom, 0);
      }

      public BarcodeObject(string name, BarcodeType barcodeType, string barcodeText,
                           BarcodeSize barcodeSize, HumanReadablePosition humanReadablePosition)
         : base(name)
      {
          _barcodeRenderer = new BarcodeRenderer(barcodeType, barcodeText, barcodeSize, humanReadablePosition, 0);
      }

      public BarcodeObject(string name, BarcodeType barcodeType, string barcodeText,
                           BarcodeSize barcodeSize, HumanReadablePosition humanReadablePosition, FontInfo hrtFont)
         : base(name)
      {
          // The only overload that passes a human-readable font, which goes through the renderer's
          // six-argument form.
          _barcodeRenderer = new BarcodeRenderer(barcodeType, barcodeText, barcodeSize, humanReadablePosition, hrtFont, 0);
      }

      public BarcodeObject(string name, BarcodeType barcodeType, string barcodeText,
                           BarcodeSize barcodeSize, HumanReadablePosition humanReadablePosition,
                           string linkedWidgetName)
         : base(name)
      {
         LinkedObjectName = linkedWidgetName;
          _barcodeRenderer = new BarcodeRenderer(barcodeType, barcodeText, barcodeSize, humanReadablePosition, 0);
      }

      public BarcodeObject(string name, BarcodeType barcodeType, string barcodeText,
                           BarcodeSize barcodeSize, HumanReadablePosition humanReadablePosition, 
                           Alignment barcodeAlignment, string linkedWidgetName)
         : base(name)
      {
         LinkedObjectName = linkedWidgetName;
          _barcodeRenderer = new BarcodeRenderer(barcodeType, barcodeText, barcodeSize, humanReadablePosition, 0);
          // The only public constructor that sets alignment. The other overloads keep Left.
          _barcodeAlignment = barcodeAlignment;
      }

      #endregion

      /// <summary>
      /// Called by xml deserializer.
      /// </summary>
      public BarcodeObject(XmlRetriever xmlRetriever) : base(xmlRetriever)
      {
         // The base constructor has already read the shared elements. Every renderer constructor
         // input is read first, then the renderer is built, and only then are the embedding and
         // checksum font set, because the constructor does not take them.
         var barcodeText = xmlRetriever.AsString(BarcodeTextTag);
         var barcodeType = xmlRetriever.AsEnum<BarcodeType>(BarcodeTypeTag);
         var barcodeSize = xmlRetriever.AsEnum<BarcodeSize>(BarcodeSizeTag);
         var barcodeHumanReadablePos = xmlRetriever.AsEnum<HumanReadablePosition>(HumanReadablePositionTag);
         var barcodeHRTFont = xmlRetriever.AsFontInfo(BarcodeHRTFontTag);
         var barcodeEcLevel = xmlRetriever.AsInt(BarcodeECLevelTag);

         this._barcodeRenderer = new BarcodeRenderer(barcodeType, barcodeText, barcodeSize, barcodeHumanReadablePos, barcodeHRTFont, barcodeEcLevel);
         this._barcodeRenderer.HRTextEmbedding = xmlRetriever.AsEnum<BarcodeRenderer.HRTEmbedding>(BarcodeHRTEmbeddingTag);
         this._barcodeRenderer.HRTextCheckSumFont = xmlRetriever.AsFontInfo(BarcodeHRTFontCheckSumTag);
          _barcodeAlignment = xmlRetriever.AsEnum<Alignment>(AlignmentTag);
          // Utils.ToPixels here pairs with Utils.ToTwips in Serialize, using the same
          // Consts.DipsPerInch on both axes. If one is changed without the other, the padding
          // drifts on each save and load.
          _quietZonesPadding = Utils.ToPixels(xmlRetriever.AsThickness(QuietZonesPaddingTag), Consts.DipsPerInch, Consts.DipsPerInch);
      }

      #region Serialization

      /// <summary>
      /// Calls the base first so the shared elements come before the barcode ones. Enums are
      /// written with ToString names, which the XmlRetriever constructor reads back through AsEnum.
      /// </summary>
      public override void Serialize(XmlComposer xmlComposer)
      {
         base.Serialize(xmlComposer);
         xmlComposer.Add(BarcodeTextTag, this._barcodeRenderer.BarcodeData);
         xmlComposer.Add(BarcodeTypeTag, this._barcodeRenderer.BarcodeType.ToString());
         xmlComposer.Add(BarcodeSizeTag, this._barcodeRenderer.BarcodeSize.ToString());
         xmlComposer.Add(HumanReadablePositionTag, this._barcodeRenderer.HRTextPosition.ToString());
         xmlComposer.Add(BarcodeHRTFontTag, this._barcodeRenderer.HRTextFont);
         xmlComposer.Add(BarcodeHRTFontCheckSumTag, this._barcodeRenderer.HRTextCheckSumFont);
         xmlComposer.Add(BarcodeHRTEmbeddingTag, this._barcodeRenderer.HRTextEmbedding.ToString());
         xmlComposer.Add(BarcodeECLevelTag, this._barcodeRenderer.BarcodeECLevel);
         xmlComposer.Add(AlignmentTag, this._barcodeAlignment.ToString());
         // Converts padding from pixels with Utils.ToTwips, the inverse of the read in the
         // XmlRetriever constructor.
         xmlComposer.Add(QuietZonesPaddingTag, Utils.ToTwips(_quietZonesPadding, Consts.DipsPerInch, Consts.DipsPerInch));
      }

      #endregion

      /// <summary>
      /// The five-argument constructor covers name, type, text, size and text position. The
      /// initializer then copies alignment, padding, fonts, embedding and EC level, which that
      /// constructor does not take.
      /// </summary>
      protected override LabelObject CloneWidget()
      {
         return new BarcodeObject(Name, this.BarcodeType, this.BarcodeText, this.BarcodeSize,
            this.BarcodeHRTPosition)
         {
           _barcodeAlignment = _barcodeAlignment,
           _quietZonesPadding = _quietZonesPadding,
            BarcodeHRTFont = this.BarcodeHRTFont,
            BarcodeHRTFontCheckSum = this.BarcodeHRTFontCheckSum,
            HRTEmbedding = this.HRTEmbedding,
            ECLevel = this.ECLevel,
         };
      }

      /// <summary>
      /// Compares the base state first, then each barcode field. Fonts use Equals. Thickness uses
      /// ==, which compares all four sides.
      /// </summary>
      public bool Equals(BarcodeObject other)
      {
         if (!this.EqualsBase(other)) return false;

         return this.BarcodeType == other.BarcodeType &&
                this.BarcodeText == other.BarcodeText &&
                this.BarcodeSize == other.BarcodeSize &&
                this.BarcodeHRTPosition == other.BarcodeHRTPosition &&
                this.BarcodeHRTFont.Equals(other.BarcodeHRTFont) &&
                this._barcodeAlignment == other._barcodeAlignment &&
                this._quietZonesPadding == other._quietZonesPadding &&
                this.HRTEmbedding == other.HRTEmbedding &&
                this.ECLevel == other.ECLevel &&
                this.BarcodeHRTFontCheckSum.Equals(other.BarcodeHRTFontCheckSum);
      }

      #region Properties

      /// <summary>
      /// The Order values put the text element first (0) and the padding last (9) for
      /// XmlSerializer. This attribute path is separate from the XmlComposer path in Serialize.
      /// </summary>
      [XmlElement(ElementName = BarcodeTypeTag, Order = 1)]
      public BarcodeType BarcodeType
      {
         get { return this._barcodeRenderer.BarcodeType; }
         set 
         {
             // Skips both the write and the notification when the type is unchanged.
             if (this._barcodeRenderer.BarcodeType != value)
             {
                 this._barcodeRenderer.BarcodeType = value;
                 OnPropertyChanged("BarcodeType");
             }
         }
      }
      [XmlElement(ElementName = BarcodeTextTag, Order = 0)]
      public string BarcodeText
      {
           get { return this._barcodeRenderer.BarcodeData; }
         set 
         {
               // Ordinal string comparison, so only a real change in the data reaches the renderer
               // and raises BarcodeText.
               if (this._barcodeRenderer.BarcodeData != value)
               {
                   this._barcodeRenderer.BarcodeData = value;
                   OnPropertyChanged("BarcodeText");
               }
         }
      }
      [XmlElement(ElementName = BarcodeSizeTag, Order = 2)]
      public BarcodeSize BarcodeSize
      {
         get { return this._barcodeRenderer.BarcodeSize; }
         // Unlike type, text and position, this setter writes and notifies on every assignment,
         // even with an equal value.
         set
         {
            this._barcodeRenderer.BarcodeSize = value;
            OnPropertyChanged("BarcodeSize");
         }
      }

      [XmlElement(ElementName = HumanReadablePositionTag, Order = 3)]
      public HumanReadablePosition BarcodeHRTPosition
      {
         get { return this._barcodeRenderer.HRTextPosition; }
         set 
         {
             // Notifies only when the position actually changes.
             if (this._barcodeRenderer.HRTextPosition != value)
             {
                this._barcodeRenderer.HRTextPosition = value;
                OnPropertyChanged("BarcodeHRTPosition");
             }
         }
      }

      [XmlElement(ElementName = BarcodeHRTFontTag, Order = 4)]
      public FontInfo BarcodeHRTFont
      {
         get { return this._barcodeRenderer.HRTextFont; }
         set 
         {
             // The font and checksum font setters forward and notify unconditionally.
             this._barcodeRenderer.HRTextFont = value;
            OnPropertyChanged("BarcodeHRTFont");
         }
      }
      [XmlElement(ElementName = BarcodeHRTFontCheckSumTag, Order = 5)]
      public FontInfo BarcodeHRTFontCheckSum
      {
         get { return this._barcodeRenderer.HRTextCheckSumFont; }
         set 
         {
             this._barcodeRenderer.HRTextCheckSumFont = value;
            OnPropertyChanged("BarcodeHRTFontCheckSum");
         }
      }
      [XmlElement(ElementName = BarcodeHRTEmbeddingTag, Order = 6)]
      public BarcodeRenderer.HRTEmbedding HRTEmbedding
      {
         get { return this._barcodeRenderer.HRTextEmbedding; }
         set
         {
             // Embedding is set on the renderer after construction here and in the XmlRetriever
             // constructor, because the renderer constructors do not take it.
             this._barcodeRenderer.HRTextEmbedding = value;
            OnPropertyChanged("HRTEmbedding");
         }
      }

      [XmlElement(ElementName = BarcodeECLevelTag, Order = 7)]
      public int ECLevel
      {
         get { return this._barcodeRenderer.BarcodeECLevel; }
         set 
         {
             this._barcodeRenderer.BarcodeECLevel = value;
            // The tag constant holds the same text as the property name, so listeners see
            // "ECLevel".
            OnPropertyChanged(BarcodeECLevelTag);
         }
      }

      [XmlElement(ElementName = AlignmentTag, Order = 8)]
      public Alignment BarcodeAlignment
      {
         get { return _barcodeAlignment; }
         set
         {
            _barcodeAlignment = value;
            OnPropertyChanged("BarcodeAlignment");
         }
      }

      /// <summary>
      /// Excluded from XmlSerializer because a Thickness is stored through the XmlQuietZonePadding
      /// wrapper below.
      /// </summary>
      [XmlIgnore]
      public Thickness QuietZonesPadding
      {
         get { return _quietZonesPadding; }
         set 
         {
             _quietZonesPadding = value;
             // QuietZonesPaddingTag matches the property name, so listeners see
             // "QuietZonesPadding".
             OnPropertyChanged(QuietZonesPaddingTag);
         }
      }

      [XmlElement(ElementName = QuietZonesPaddingTag, Order = 9)]
      public XmlThickness XmlQuietZonePadding
      {
         // Returns a new wrapper on each read. Changing the returned object does not affect this
         // barcode; only assigning the property does.
         get { return new XmlThickness { Thickness = this.QuietZonesPadding }; }
         set
         {
             // Goes through QuietZonesPadding, so a set raises both the QuietZonesPadding and the
             // XmlQuietZonePadding notifications, in that order.
             this.QuietZonesPadding = value.Thickness;
             OnPropertyChanged("XmlQuietZonePadding");
         }
      }

      // We do not support outlined x of a barcode
      [XmlIgnore]
      public override bool IsOutlined
      {
         // Always reports false, and the setter discards the value, so outlining can never be
         // turned on for a barcode.
         get { return false; }
         set { }
      }

      #endregion

      #region Rendering 

      /// <summary>
      /// Draws nothing. On screen the barcode renderer fills its own back color, which
      /// RenderOnePart sets from BackgroundColor.
      /// </summary>
      protected override void RenderBackground(RenderParams renderParams)
      {
      }


      /// <summary>
      /// Draws a warning icon with the text centered under it. The icon is a square one third of
      /// the bounds height, capped at the width. A 5-unit gap separates the icon from the text, and
      /// the whole block is centered vertically. Example with bounds at 0,0, 90 wide and 60 high,
      /// and text 15 high: the side is 20, the block is 20+5+15=40, the top is (60-40)/2=10, the
      /// icon spans x 35 to 55 and y 10 to 30, and the text starts at y 35.
      /// </summary>
      private void RenderWarningText(RenderParams prms, string text, string culture)
      {
         // Empty text or a zero-sized area draws nothing at all, not even the icon.
         if (string.IsNullOrEmpty(text))
            return;

         Rect bounds = prms.Bounds;
         if (bounds.Height == 0 || bounds.Width == 0)
            return;

         var typeface = new Typeface(SystemFonts.StatusFontFamily,
                                    SystemFonts.StatusFontStyle,
                                    SystemFonts.StatusFontWeight,
                                    FontStretches.Normal);

         var ftText = new FormattedText(text,
                           CultureInfo.InvariantCulture,
                           prms.FlowDirection,
                           typeface,
                           SystemFonts.StatusFontSize,
                           new SolidColorBrush(this.ForegroundColor));

         // Limiting width and height makes long text wrap inside the bounds and be cut at the
         // bottom instead of overflowing. Center alignment centers each line within MaxTextWidth.
         ftText.MaxTextWidth = bounds.Width;
         ftText.MaxTextHeight = bounds.Height;

         ftText.TextAlignment = System.Windows.TextAlignment.Center;

         var thisExe = Assembly.GetExecutingAssembly();
         // The icon is an embedded PNG. It is decoded again on every call and only its first frame
         // is drawn.
         var imgStream = thisExe.GetManifestResourceStream("DYMO.CALROREX.Runtime.Resources.Warning.png");
         var decoder = new PngBitmapDecoder(imgStream, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
         var imgSrc = decoder.Frames[0];


         var iconSide = bounds.Height / 3;
         if (iconSide > bounds.Width)
         {
            iconSide = bounds.Width;
         }
         var iconTextBottomPos = iconSide + 5 + ftText.Height;
         var iconTextTopPos = (bounds.Height - iconTextBottomPos) / 2;

         var iconTopLeft = new Point((bounds.Width / 2) - (iconSide / 2), iconTextTopPos);
         var iconBottomRight = new Point(iconTopLeft.X + iconSide, iconTopLeft.Y + iconSide);
         var iconRect = new Rect(iconTopLeft, iconBottomRight);

         prms.RenderDrawingContext.DrawImage(imgSrc, iconRect);
         prms.RenderDrawingContext.DrawText(ftText, new Point(bounds.X, iconBottomRight.Y + 5));
      }

      /// <summary>
      /// Reports the narrowest width the warning can wrap to (FormattedText.MinWidth). The height
      /// is the maxHeight passed in, not the text height, so the size fills the whole available
      /// height. Empty text gives 0 by 0.
      /// </summary>
      private Size MeasureWarningText(RenderParams prms, double maxHeight, string text)
      {
         if (string.IsNullOrEmpty(text))
            return new Size(0, 0);

         var typeface = new Typeface(SystemFonts.StatusFontFamily,
                                    SystemFonts.StatusFontStyle,
                                    SystemFonts.StatusFontWeight,
                                    FontStretches.Normal);

         var ftText = new FormattedText(text,
                           CultureInfo.InvariantCulture,
                           prms.FlowDirection,
                           typeface,
                           SystemFonts.StatusFontSize,
                           new SolidColorBrush(this.ForegroundColor));

         ftText.TextAlignment = System.Windows.TextAlignment.Center;
         ftText.MaxTextHeight = maxHeight;
         var textWidth = ftText.Width;

         return new Size(ftText.MinWidth, maxHeight);
      }


      #endregion

      #region Size routines
      /// <summary>
      /// Adjusts the barcode size with quiet zones padding
      /// </summary>
      /// <param name="barcodeSize"></param>
      /// <returns></returns>
      private Size GetSizeAdjustedQuietZones(Size barcodeSize)
      {
         // Adds all four paddings back onto a measured size. For example, 100x40 with padding left
         // 5, top 2, right 5, bottom 2 gives 110x44.
         return new Size(barcodeSize.Width + _quietZonesPadding.Left + _quietZonesPadding.Right,
                         barcodeSize.Height + _quietZonesPadding.Top + _quietZonesPadding.Bottom);
      }
      /// <summary>
      /// Adjusts the rectangle with top left corner using the quiet zone padding for left and top 
      /// properties and subtracting the right and bottom properties from right and bottom rectangle dimensions.
      /// </summary>
      /// <param name="bounds">Rect with original dimensions</param>
      /// <returns>Rect with original dimensions adjusted by quiet zones</returns>
      public Rect GetBoundsRectAdjustedQuietZones(System.Windows.Rect bounds)
      {
         // Left and top move the origin. All four paddings shrink the size, and the size is clamped
         // at 0 so large paddings never give a negative width or height.
         return new Rect(bounds.Left + _quietZonesPadding.Left,
                          bounds.Top + _quietZonesPadding.Top,
                          Math.Max(0, bounds.Width - _quietZonesPadding.Left - _quietZonesPadding.Right),
                          Math.Max(0, bounds.Height - _quietZonesPadding.Top - _quietZonesPadding.Bottom));
      }

      /// <summary>
      /// Returns true if barcode would fit given the bounds and barcode size. If the two are equal
      /// this also returns true. False would be returned if there is no space left either horizontally
      /// or vertically.
      /// </summary>
      /// <param name="bounds"></param>
      /// <param name="barcodeSize"></param>
      /// <returns></returns>
      public bool IsBarcodeFit(Rect bounds, Size barcodeSize)
      {
         // The bounds are rounded up and the barcode size down, so fractional pixels do not cause
         // a false "does not fit". For example, a width of 99.2 becomes 100 and 100.7 becomes 100,
         // which fits. These are copies, so the caller's values are unchanged.
         bounds.Width = Math.Ceiling(bounds.Width);
         bounds.Height = Math.Ceiling(bounds.Height);
         barcodeSize.Width = Math.Floor(barcodeSize.Width);
         barcodeSize.Height = Math.Floor(barcodeSize.Height);

         // Places the barcode at the bounds origin. Contains accepts shared edges, so equal sizes
         // count as fitting.
         Rect outerRect = new Rect(bounds.Location, barcodeSize);
         return bounds.Contains(outerRect);
      }

      #endregion

      /// <summary>
      /// Delegates to the renderer. GetContentSize uses the result to decide whether to measure
      /// warning text.
      /// </summary>
      public BarcodeError Validate()
      {
         return this._barcodeRenderer.Validate();
      }

      /// <summary>
      /// Gets the barcode size as it would look when rendered with the available space and given resolution.
      /// </summary>
      /// <param name="ResX"></param>
      /// <param name="ResY"></param>
      /// <param name="layoutSize"></param>
      /// <returns></returns>
      public Size GetBarcodeSize(int ResX, int ResY, Size layoutSize)
      {
          // Measures against a layout rect at the origin, so only the layout size matters.
          return this._barcodeRenderer.GetBarcodeSize(ResX, ResY, new Rect(new Point(0, 0), layoutSize));
      }

      /// <summary>
      /// Adds nothing to the base behaviour.
      /// </summary>
      public override void Render(RenderParams renderParams)
      {
         base.Render(renderParams);
      }

      public override void RenderOnePart(RenderParams renderParams)
      {
         DrawingContext dc = renderParams.RenderDrawingContext;
         Transform xform = Transform.Identity;
         // For right-to-left flow, the scale runs first and then the translate, so a point (x, y)
         // is drawn at (Bounds.Right - x, y + Bounds.Top), which mirrors the drawing horizontally.
         if (renderParams.FlowDirection == FlowDirection.RightToLeft)
         {
             xform = new TransformGroup
             {
                 Children = { new ScaleTransform(-1, 1), 
                             new TranslateTransform(renderParams.Bounds.Right, renderParams.Bounds.Top) }
             };
         }
         // The transform is pushed even when it is Identity, so the Pop in finally always has a
         // matching push, including on the early return for empty text.
         dc.PushTransform(xform);
         try
         {
             // With no data, the warning appears only on screen and nothing is drawn when
             // printing.
             if (string.IsNullOrEmpty(this.BarcodeText))
             {
                 if (!renderParams.IsPrinting)
                     this.RenderWarningText(renderParams, Strings.BarcodeObjectErrorNoData, "en-us");

                 return;
             }

             // The quiet zones are removed before sizing, so the barcode is measured and placed
             // only in the space left inside the padding.
             Rect bounds = GetBoundsRectAdjustedQuietZones(renderParams.Bounds);
             Size barcodeSize = this._barcodeRenderer.GetBarcodeSize(renderParams.DeviceResolution.X,
                                                   renderParams.DeviceResolution.Y, bounds);

             // A zero width from the renderer means invalid data. Any other size that fails the
             // fit test means the barcode is too big. Each case gets its own warning below, and
             // those two warnings are drawn when printing as well.
             if (IsBarcodeFit(bounds, barcodeSize) && barcodeSize.Width > 0)
             {
                 double deltaXAlignment;
                 // Under the mirror transform, an offset to the far right in drawing coordinates
                 // lands on the left. So Left alignment in right-to-left flow uses the same offset
                 // as Right alignment in left-to-right flow. For example, with bounds 200 wide and
                 // a barcode 120 wide, the offset is 80 for that side, 40 for Center and 0
                 // otherwise.
                 if ((_barcodeAlignment == Alignment.Right && renderParams.FlowDirection == FlowDirection.LeftToRight)
                     || (_barcodeAlignment == Alignment.Left && renderParams.FlowDirection == FlowDirection.RightToLeft))
                 {
                     deltaXAlignment = bounds.Width - barcodeSize.Width;
                 }
                 else if (_barcodeAlignment == Alignment.Center)
                 {
                     deltaXAlignment = bounds.Width / 2 - barcodeSize.Width / 2;
                 }
                 else
                 {
                     deltaXAlignment = 0;
                 }
                 // Vertical placement is always centered. For example, bounds 60 high and a
                 // barcode 40 high give an offset of 10.
                 double deltaYAlignment = bounds.Height / 2 - barcodeSize.Height / 2;

                 // When printing, the rect is exactly the barcode height. On screen it spans the
                 // full bounds height starting at the centered top offset.
                 Rect barcodeBounds = new Rect(bounds.Left + deltaXAlignment, bounds.Top + deltaYAlignment, barcodeSize.Width, renderParams.IsPrinting ? barcodeSize.Height : bounds.Height);
                 // When printing, the back color is transparent. On screen, BackgroundColor is
                 // copied channel by channel into a System.Drawing.Color, and the text color is
                 // copied the same way from ForegroundColor.
                 if (renderParams.IsPrinting)
                 {
                     this._barcodeRenderer.BackColor = System.Drawing.Color.Transparent;
                 }
                 else
                 {
                     this._barcodeRenderer.BackColor = System.Drawing.Color.FromArgb(BackgroundColor.A, BackgroundColor.R, BackgroundColor.G, BackgroundColor.B);
                 }
                 this._barcodeRenderer.TextColor = System.Drawing.Color.FromArgb(ForegroundColor.A, ForegroundColor.R, ForegroundColor.G, ForegroundColor.B);

                 // Rotation is passed to the renderer as well, and the rect is in the possibly
                 // mirrored coordinates pushed above.
                 this._barcodeRenderer.RenderBarcode(dc,
                                                    renderParams.DeviceResolution.X, renderParams.DeviceResolution.Y,
                                                    barcodeBounds,
                                                    this.Rotation,
                                                    renderParams.IsPrinting);

             }
             else if (barcodeSize.Width == 0)
             {
                 this.RenderWarningText(renderParams, Strings.BarcodeObjectErrorInvalidData, "en-us");
             }
             else
             {
                 this.RenderWarningText(renderParams, Strings.BarcodeObjectErrorDoesNotFit, "en-us");
             }
         }
         finally
         {
             dc.Pop();
         }
      }

      public override Size GetContentSize(RenderParams renderParams)
      {
         //if there is no max height, set it as something large, like 1,000,000
         Rect bounds = new Rect(0, 0, renderParams.Bounds.Width, renderParams.Bounds.Height);
         // A NaN bound means that side is unlimited.
         if (double.IsNaN(bounds.Width))
         {
            bounds.Width = 1000000;
         }
         if (double.IsNaN(bounds.Height))
         {
            bounds.Height = 1000000;
         }

         //a barcode is not stretchable in vertical or horizontal depending if it's rotated or not
         //a barcode is only stretchable and shrinkable by making it wide/tall, and also by 'barcode size'
         if (this.Rotation == WidgetRotation.Rotation0 || this.Rotation == WidgetRotation.Rotation180)
         {
             // Height is capped at 96 before measuring. An unlimited height (1,000,000) becomes
             // 96, and the quiet zones are then taken out of that.
             bounds.Height = Math.Min(96, bounds.Height);
             Rect quietZoneBounds = this.GetBoundsRectAdjustedQuietZones(bounds);

             Size barcodeSize = this._barcodeRenderer.GetBarcodeSize(renderParams.DeviceResolution.X,
                                                  renderParams.DeviceResolution.Y, quietZoneBounds);

             // Warning text is measured only when the renderer gives zero width and Validate
             // reports an error. Empty data picks the no-data message and anything else the
             // invalid-data message. A zero width with no validation error is returned as is.
             if (barcodeSize.Width == 0 && this._barcodeRenderer.Validate() != BarcodeError.None)
             {
                 barcodeSize = this.MeasureWarningText(renderParams, quietZoneBounds.Height,
                                                            string.IsNullOrEmpty(this.BarcodeText) ? Strings.BarcodeObjectErrorNoData : Strings.BarcodeObjectErrorInvalidData);
             }

             // Padding is added back so the caller gets the outer size, including quiet zones.
             return this.GetSizeAdjustedQuietZones(barcodeSize);
         }

         // For 90 and 270 degree rotations the width is capped instead, since the barcode's height
         // then runs horizontally.
         bounds.Width = Math.Min(96, bounds.Width);
         Rect quietZoneBoundsVertical = this.GetBoundsRectAdjustedQuietZones(bounds);
         // The resolutions and the rect axes are swapped, so the renderer measures in the
         // unrotated frame. For example, a quiet-zone rect 96 wide and 500 high is passed as 500
         // wide and 96 high.
         Size barcodeSizeVertical = this._barcodeRenderer.GetBarcodeSize(renderParams.DeviceResolution.Y,
                                                renderParams.DeviceResolution.X,
                                                new Rect(quietZoneBoundsVertical.Y, quietZoneBoundsVertical.X, quietZoneBoundsVertical.Height, quietZoneBoundsVertical.Width));
         if (barcodeSizeVertical.Width == 0 && this._barcodeRenderer.Validate() != BarcodeError.None)
         {
             // Width is passed as the maximum height because in the unrotated frame it is the
             // barcode's height.
             barcodeSizeVertical = this.MeasureWarningText(renderParams, quietZoneBoundsVertical.Width,
                                                        string.IsNullOrEmpty(this.BarcodeText) ? Strings.BarcodeObjectErrorNoData : Strings.BarcodeObjectErrorInvalidData);
         }

         var barcodeSizeAdjusted = this.GetSizeAdjustedQuietZones(barcodeSizeVertical);
         // Swaps back to layout axes. For example, a measured 300x80 with no padding is returned
         // as 80x300.
         return new Size(barcodeSizeAdjusted.Height, barcodeSizeAdjusted.Width);

      }
      #region TextData
      [XmlIgnore]
      public override IText TextData
      {
         get
         {
            // Builds a new TextData from the current barcode text on each read.
            return new TextData(this.BarcodeText);
         }
         set
         {
            // StyledText takes priority over plain Text. If both are null, the text stays
            // unchanged but the TextData notification still fires.
            if (value.StyledText != null)
               this.BarcodeText = BarcodeTextFromString(value.StyledText.String);
            else if (value.Text != null)
               this.BarcodeText = BarcodeTextFromString(value.Text);

            OnPropertyChanged("TextData");
         }
      }

      [XmlIgnore]
      public override object Data
      {
         get { return this.TextData; }
         set
         {
            // Converts any incoming object through TextObject.GetTextData and then the TextData
            // setter, so one assignment can raise BarcodeText, TextData and Data notifications.
            this.TextData = TextObject.GetTextData(value);
            this.OnPropertyChanged("Data");
         }
      }

      /// <summary>
      /// Returns the text unchanged. It is the one place both TextData branches pass through before
      /// the text reaches BarcodeText.
      /// </summary>
      private string BarcodeTextFromString(string textData)
      {
         return textData;
      }
      #endregion
   }
}
