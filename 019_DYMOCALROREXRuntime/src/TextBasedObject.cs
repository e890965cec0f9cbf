/*
 * Base for label objects whose content is a single DymoTextBlock. Its alignment, fit mode,
 * full-font-height and verticalized settings are exposed as properties that raise change
 * notifications, are written and read through XmlComposer and XmlRetriever, and are compared in
 * EqualsBase. Font name, size and style are read from the first styled-text element. They are
 * written by rebuilding the whole text with one new style. Content size is measured with
 * rotation-aware bounds, and before drawing the font may be shrunk when auto layout, always-fit
 * and not using full font height all hold. Overflow flags sit alongside, with SkipOverFlow forcing
 * IsOverFlow to false.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Base class for all text based label objects.
    /// </summary>
    public abstract class TextBasedObject : LabelObject, ITextPropertiesEditable
    {
        #region Serialization and Deserialization Tags

        /// <summary>
        /// These strings are the XML element names used by Serialize and the XmlRetriever
        /// constructor. All but the fit mode tag are also the property names passed to
        /// OnPropertyChanged, so renaming one changes both the stored format and the notification
        /// name.
        /// </summary>
        const string HorzAlignTag = "HorizontalAlignment";
        const string VertAlignTag = "VerticalAlignment";
        const string FitModeTag = "TextFitMode";
        const string UseFullFontHeightTag = "UseFullFontHeight";
        const string VerticalizedTag = "Verticalized";

        #endregion

        /// <summary>
        /// Holds the text content and every layout setting; the properties below read and write it
        /// directly instead of keeping their own copies.
        /// </summary>
        protected DymoTextBlock textBlock;

        /// <summary>
        /// While true, any assignment to IsOverFlow stores false whatever value is given.
        /// </summary>
        private bool _SkipOverFlow = false;
        /// <summary>
        /// Written through IsOverFlow, which raises a notification, or through SetIsOverFlow, which
        /// does not.
        /// </summary>
        private bool _IsOverFLow = false;
        /// <summary>
        /// Only together with AlwaysFit and UseFullFontHeight being false does this enable the font
        /// shrink in RenderOnePart.
        /// </summary>
        private bool _IsAutoLayout = false;

        public TextBasedObject(string name)
            : base(name)
        {
            // Starts with empty text in the default label font; textBlock is still null while
            // ForegroundColor is evaluated here.
            textBlock = new DymoTextBlock(new StyledText("", new TextStyle(CALROREXDefaults.LabelObjectFont, ForegroundColor)));
        }

        /// <summary>
        /// Same empty text as the name-only constructor, then applies the given layout settings to
        /// the text block.
        /// </summary>
        public TextBasedObject(string name, TextAlignment horizontalAlignment,
                               TextVerticalAlignment verticalAlignment,
                               TextFitMode fitMode, bool useFullFontHeight, bool verticalized)
            : base(name)
        {
            textBlock = new DymoTextBlock(new StyledText("", new TextStyle(CALROREXDefaults.LabelObjectFont, ForegroundColor)));
            textBlock.HorizontalAlignment = horizontalAlignment;
            textBlock.VerticalAlignment = verticalAlignment;
            textBlock.FitMode = fitMode;
            textBlock.UseFullFontHeight = useFullFontHeight;
            textBlock.Verticalized = verticalized;
        }


        /// <summary>
        /// Reads the five layout settings under the same tags Serialize writes; the text content
        /// itself is not read here.
        /// </summary>
        public TextBasedObject(XmlRetriever xmlRetriever)
            : base(xmlRetriever)
        {
            textBlock = new DymoTextBlock(new StyledText("", new TextStyle(CALROREXDefaults.LabelObjectFont, ForegroundColor)));
            textBlock.HorizontalAlignment = xmlRetriever.AsEnum<TextAlignment>(HorzAlignTag);
            textBlock.VerticalAlignment = xmlRetriever.AsEnum<TextVerticalAlignment>(VertAlignTag);
            textBlock.FitMode = xmlRetriever.AsEnum<TextFitMode>(FitModeTag);
            textBlock.UseFullFontHeight = xmlRetriever.AsBool(UseFullFontHeightTag);
            textBlock.Verticalized = xmlRetriever.AsBool(VerticalizedTag);
        }

        /// <summary>
        /// Base properties go first, then the five layout settings; enums are written by name so
        /// AsEnum in the XmlRetriever constructor can parse them back.
        /// </summary>
        public override void Serialize(XmlComposer xmlComposer)
        {
            base.Serialize(xmlComposer);
            xmlComposer.Add(HorzAlignTag, textBlock.HorizontalAlignment.ToString());
            xmlComposer.Add(VertAlignTag, textBlock.VerticalAlignment.ToString());
            xmlComposer.Add(FitModeTag, textBlock.FitMode.ToString());
            xmlComposer.Add(UseFullFontHeightTag, textBlock.UseFullFontHeight);
            xmlComposer.Add(VerticalizedTag, textBlock.Verticalized);
        }


        /// <summary>
        /// Equal only if other is also a TextBasedObject, the base comparison passes and all five
        /// layout settings match; text and font are not compared here.
        /// </summary>
        protected override bool EqualsBase(LabelObject other)
        {
            TextBasedObject otherTextBasedObject = other as TextBasedObject;
            if (otherTextBasedObject == null)
                return false;
            return base.EqualsBase(other) &&
               HorizontalAlignment == otherTextBasedObject.HorizontalAlignment &&
               VerticalAlignment == otherTextBasedObject.VerticalAlignment &&
               FitMode == otherTextBasedObject.FitMode &&
               UseFullFontHeight == otherTextBasedObject.UseFullFontHeight &&
               Verticalized == otherTextBasedObject.Verticalized;
        }

        /// <summary>
        /// Returns an empty Size when no formatted text is produced or the rotation matches none of
        /// the four cases.
        /// </summary>
        public override Size GetContentSize(RenderParams renderParams)
        {
            Size contentSize = new Size();
            FormattedText formattedText = textBlock.GetFormattedText(renderParams.FlowDirection, ' ');
            if (formattedText != null)
            {
                switch (Rotation)
                {
                    case DYMO.Common.WidgetRotation.Rotation0:
                    case DYMO.Common.WidgetRotation.Rotation180:
                        contentSize = textBlock.GetFittedSize(formattedText, renderParams.Bounds, renderParams.OverhangAfterFix);
                        break;
                    case DYMO.Common.WidgetRotation.Rotation90:
                    case DYMO.Common.WidgetRotation.Rotation270:
                        // For 90 and 270 the text is fitted into bounds with width and height
                        // swapped, then the result is swapped back. For example, bounds 100x30 are
                        // fitted as 30x100; a fitted 25x80 is returned as 80x25, in the unrotated
                        // frame.
                        contentSize = textBlock.GetFittedSize(formattedText,
                              new Rect(renderParams.Bounds.X, renderParams.Bounds.Y, 
                              renderParams.Bounds.Height, renderParams.Bounds.Width));
                        contentSize = new Size(contentSize.Height, contentSize.Width);
                        break;
                }
            }
            return contentSize;
        }


        /// <summary>
        /// The auto-fit step can change FontSizeInPoints and raise its notification before drawing,
        /// so the render below uses the shrunk font.
        /// </summary>
        public override void RenderOnePart(RenderParams renderParams)
        {
            //checking if autofit
            if ((IsAutoLayout) && (!UseFullFontHeight) && (FitMode == TextFitMode.AlwaysFit))
            {
                checkAutolayoutAutoFit(renderParams.FlowDirection, renderParams.Bounds);
            }

            this.textBlock.Render(renderParams.RenderDrawingContext, renderParams.Bounds, renderParams.FlowDirection, renderParams.IsPrinting);
        }

        /// <summary>
        /// The first text element's color wins over the base color; with no elements the base color
        /// is returned.
        /// </summary>
        protected override Color GetForegroundColor()
        {
            Color color = base.GetForegroundColor();
            // Needed because the constructors read ForegroundColor for the initial style before
            // textBlock is assigned.
            if (textBlock != null)
            {
                StyledText text = textBlock.StyledText;
                foreach (AttributedStringElement<TextStyle> element in text.Elements)
                {
                    color = element.Attributes.TextColor;
                    break;
                }
            }
            return color;
        }


        /// <summary>
        /// Rebuilds the text element by element. Each element keeps its string, font and hue scale,
        /// and gets a color blended from the new color and BackgroundColor by that element's hue
        /// scale.
        /// </summary>
        protected override void SetForegroundColor(Color color)
        {
            base.SetForegroundColor(color);
            StyledTextBuilder textBuilder = new StyledTextBuilder();
            StyledText text = textBlock.StyledText;
            foreach (AttributedStringElement<TextStyle> element in text.Elements)
            {
                Color textColor = Tools.BlendWithColor(color, this.BackgroundColor, element.Attributes.HueScale);
                textBuilder.Append(element.String, new TextStyle(element.Attributes.FontInfo, textColor, element.Attributes.HueScale));
            }
            textBlock.StyledText = textBuilder.StyledText;
        }

        /// <summary>
        /// Returns the style of the first non-null element, or a new default-font style in
        /// ForegroundColor when there are no usable elements, so callers can always read FontInfo.
        /// </summary>
        protected virtual TextStyle GetFirstTextStyle()
        {
            TextStyle firstTextStyle = null;
            if (textBlock.StyledText.Elements != null)
            {
                foreach (AttributedStringElement<TextStyle> element in textBlock.StyledText.Elements)
                {
                    if (element != null)
                    {
                        firstTextStyle = element.Attributes;
                        break;
                    }
                }
            }
            if (firstTextStyle == null)
            {
                firstTextStyle = new TextStyle(CALROREXDefaults.LabelObjectFont, this.ForegroundColor);
            }
            return firstTextStyle;
        }

        /// <summary>
        /// Blank or whitespace names are ignored. Otherwise the whole text gets one style: the new
        /// name, the first element's size and composite style, and the current ForegroundColor,
        /// which replaces any per-element colors or styles.
        /// </summary>
        protected virtual void SetFontName(string value)
        {
            string fontName = value.Trim();
            if (!string.IsNullOrEmpty(fontName))
            {
                TextStyle tempStyle = GetFirstTextStyle();
                TextStyle newTextStyle = new TextStyle(new FontInfo(fontName, tempStyle.FontInfo.Size, tempStyle.FontInfo.CompositStyle), this.ForegroundColor);
                this.textBlock.StyledText = new StyledText(textBlock.StyledText.String, newTextStyle);
            }
        }
        /// <summary>
        /// The setter raises its notification even when the name was ignored.
        /// </summary>
        [XmlIgnore]
        public string FontName
        {
            get
            {
                TextStyle tempStyle = GetFirstTextStyle();
                return tempStyle.FontInfo.Name;
            }
            set
            {
                SetFontName(value);
                OnPropertyChanged("FontName");
            }
        }

        /// <summary>
        /// Negative sizes are ignored, but zero is accepted. Like the other font setters, it
        /// replaces all element styles with one.
        /// </summary>
        protected virtual void SetFontSizeInPoints(double value)
        {
            double fontSize = value;
            if (fontSize >= 0.0)
            {
                TextStyle tempStyle = GetFirstTextStyle();
                TextStyle newTextStyle = new TextStyle(new FontInfo(tempStyle.FontInfo.Name,fontSize, tempStyle.FontInfo.CompositStyle,true), this.ForegroundColor);
                this.textBlock.StyledText = new StyledText(textBlock.StyledText.String, newTextStyle);
            }
        }
        /// <summary>
        /// The setter notifies on every assignment, including ignored negative values;
        /// checkAutolayoutAutoFit also writes through it.
        /// </summary>
        [XmlIgnore]
        public double FontSizeInPoints
        {
            get
            {
                TextStyle tempStyle = GetFirstTextStyle();
                return tempStyle.FontInfo.SizeInPoints;
            }
            set
            {
                SetFontSizeInPoints(value);
                OnPropertyChanged("FontSizeInPoints");
            }
        }


        /// <summary>
        /// No check is made on the value; every call rebuilds the text with a single style.
        /// </summary>
        protected virtual void SetFontStyle(FontInfo.Style value)
        {            
            TextStyle tempStyle = GetFirstTextStyle();
            TextStyle newTextStyle = new TextStyle(new FontInfo(tempStyle.FontInfo.Name, tempStyle.FontInfo.Size, value), this.ForegroundColor);
            this.textBlock.StyledText = new StyledText(textBlock.StyledText.String, newTextStyle);
        }
        [XmlIgnore]
        public FontInfo.Style FontStyle
        {
            get
            {
                TextStyle tempStyle = GetFirstTextStyle();
                return tempStyle.FontInfo.CompositStyle;
            }
            set
            {
                SetFontStyle(value);
                OnPropertyChanged("FontStyle");
            }
        }

        /// <summary>
        /// The Order values 0 to 4 fix the element order for XmlSerializer; each setter below
        /// notifies only when the value actually changes.
        /// </summary>
        [XmlElement(Order = 0)]
        public TextAlignment HorizontalAlignment
        {
            get { return textBlock.HorizontalAlignment; }
            set
            {
                if (textBlock.HorizontalAlignment != value)
                {
                        textBlock.HorizontalAlignment = value;
                        OnPropertyChanged(HorzAlignTag);
                }
            }
        }

        [XmlElement(Order = 1)]
        public TextVerticalAlignment VerticalAlignment
        {
            get { return textBlock.VerticalAlignment; }
            set
            {
                if (textBlock.VerticalAlignment != value)
                {
                    textBlock.VerticalAlignment = value;
                    OnPropertyChanged(VertAlignTag);
                }
            }
        }

        /// <summary>
        /// Serialized as TextFitMode but notified as FitMode.
        /// </summary>
        [XmlElement(ElementName = "TextFitMode", Order = 2)]
        public TextFitMode FitMode
        {
            get { return textBlock.FitMode; }
            set
            {
                if (textBlock.FitMode != value)
                {
                    textBlock.FitMode = value;
                    OnPropertyChanged("FitMode");
                }
            }
        }

        /// <summary>
        /// XmlSerializer sees this boolean as the string True or False; bool.Parse accepts those
        /// case-insensitively and throws FormatException on any other text.
        /// </summary>
        [XmlElement(Order = 3,ElementName= "UseFullFontHeight")]
        public string UseFullFontHeightSerialize {
            get
            {
                string boolString = "False";
                if (UseFullFontHeight)
                    boolString = "True";
                return boolString;
            }
            set { UseFullFontHeight = bool.Parse(value); }
        }



        /// <summary>
        /// Hidden from XmlSerializer; it is stored through UseFullFontHeightSerialize instead.
        /// </summary>
        [XmlIgnore]
        public bool UseFullFontHeight
        {
            get { return textBlock.UseFullFontHeight; }
            set
            {
                if (textBlock.UseFullFontHeight != value)
                {
                    textBlock.UseFullFontHeight = value;
                    OnPropertyChanged(UseFullFontHeightTag);
                }
            }
        }        

        /// <summary>
        /// Same string round-trip as UseFullFontHeightSerialize, for Verticalized.
        /// </summary>
        [XmlElement(Order = 4, ElementName = "Verticalized")]
        public string VerticalizedSerialize
        {
            get
            {
                string boolString = "False";
                if (Verticalized)
                    boolString = "True";
                return boolString;
            }
            set { Verticalized = bool.Parse(value); }
        }

        [XmlIgnore]
        public bool Verticalized
        {
            get { return textBlock.Verticalized; }
            set
            {
                if (textBlock.Verticalized != value)
                {
                    textBlock.Verticalized = value;
                    OnPropertyChanged(VerticalizedTag);
                }
            }
        }

        /// <summary>
        /// Setting this does not clear an already stored IsOverFlow; only later IsOverFlow
        /// assignments are forced to false.
        /// </summary>
        [XmlIgnore]
        public bool SkipOverFlow
        {
            get { return _SkipOverFlow; }
            set {
                _SkipOverFlow = value;
             }
        }

        /// <summary>
        /// The notification is raised on every assignment, even if the stored value does not
        /// change.
        /// </summary>
        [XmlIgnore]
        public bool IsOverFlow
        {
            get { return _IsOverFLow; }
            set {
                //SkipOverFlow overrides IsOverFlow: if SkipOverFlow is set to true, IsOverFlow becomes false
                if (!SkipOverFlow) {
                    _IsOverFLow = value;
                }
                else{
                    _IsOverFLow = false;
                }  
                OnPropertyChanged("IsOverFlow");
            }
        }
        
        /// <summary>
        /// Raises no change notification.
        /// </summary>
        [XmlIgnore]
        public bool IsAutoLayout
        {
            get { return _IsAutoLayout; }
            set {
                   _IsAutoLayout = value;
            }
        }
        
        #region Warning image methods

        /// <summary>
        /// Loads and decodes the embedded image on each call and draws it in the bottom-right
        /// corner in a square whose side is a quarter of the image width plus 2. Example: a 64-wide
        /// image with bounds right 200 and bottom 100 gives 16+2=18, so it draws from (182,82) to
        /// (200,100).
        /// </summary>
        internal void RenderWarningImage(RenderParams prms)
        {
            // nothing to draw when the bounds are empty
            Rect localbounds = prms.Bounds;
            if (localbounds.Height == 0f || localbounds.Width == 0f)
                return; 

            System.Reflection.Assembly dllAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream imgStream = dllAssembly.GetManifestResourceStream("DYMO.CALROREX.Runtime.Resources.Warning.png");
            System.Windows.Media.Imaging.PngBitmapDecoder imageDecoder = new System.Windows.Media.Imaging.PngBitmapDecoder(imgStream, System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat, System.Windows.Media.Imaging.BitmapCacheOption.Default);
            ImageSource imgSource = imageDecoder.Frames[0];
            Point overId = new Point(localbounds.Right - (imgSource.Width / 4 + 2), localbounds.Bottom - (imgSource.Width / 4 + 2));
            Point lowRight = new Point(localbounds.Right, localbounds.Bottom);
            prms.RenderDrawingContext.DrawImage(imgSource, new Rect(overId, lowRight));
        }
        #endregion

        #region Auto fit methods

        /// <summary>
        /// Acts only under the same three conditions as RenderOnePart and only for non-empty
        /// formatted text. It shrinks when the rounded horizontal fit scale is above 1, so 1.4 does
        /// not trigger but 1.6 does, or when getCount is above zero. The size from
        /// CheckAutoFitFontSize, given the first style's size and the bounds, then goes through
        /// FontSizeInPoints, which rebuilds the text with one style and notifies.
        /// </summary>
        public void checkAutolayoutAutoFit(FlowDirection flowdirection, Rect renderParamBounds) {            
            //check if is there any text overflow            
            if ((IsAutoLayout) && (!UseFullFontHeight) && (FitMode == TextFitMode.AlwaysFit))
            {
                FormattedText fText = textBlock.GetFormattedText(flowdirection, '|');
                if ((fText != null) && (!string.IsNullOrEmpty(fText.Text)))
                {
                    System.Windows.Media.ScaleTransform textFitTransform = textBlock.GetTextFitTransform(fText, renderParamBounds);
                    if ((Math.Round(textFitTransform.ScaleX) > 1) || (this.textBlock.StyledText.getCount() > 0))
                    {                        
                        TextStyle tempStyle = GetFirstTextStyle();
                        double fittedSize = textBlock.CheckAutoFitFontSize(fText, tempStyle.FontInfo.Size, renderParamBounds);                        
                        this.FontSizeInPoints = fittedSize;
                    }
                }
            }
        }
        #endregion

        #region
        /// <summary>
        /// Changes nothing; it only raises a StyledText notification so listeners re-read the text.
        /// </summary>
        public void refreshValidationStyleText()
        {
            OnPropertyChanged("StyledText");
        }
                
        /// <summary>
        /// Sets the flag directly, bypassing both SkipOverFlow and the change notification that the
        /// IsOverFlow setter applies.
        /// </summary>
        internal void SetIsOverFlow(bool Value)
        {
            _IsOverFLow = Value;
        }

        #endregion


    }
}
