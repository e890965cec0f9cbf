/*
 * Represents a barcode label object that can also print human-readable text (HRT) below or around
 * the code. It adds a text position and a font to the barcode type, size, data and alignment kept
 * by BaseBarcodeObject. Validation, sizing and rendering each build a fresh
 * BarcodeDrawingParameters from the current properties and hand it to an IBarcodeEngine taken from
 * ServiceLocator, or to the drawing context. Setters and the FontInfo event subscription turn
 * edits into content-change notifications. The mapping methods switch Data between DataString,
 * MappableDataString and MultiDataString. XML reading must consume elements in exactly the order
 * they are written.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Resources.Localization;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace DYMO.LabelAPI
{
    //label object properties
    [DYMOLabelObjectExport(typeof(ILabelObject), "BarcodeObject", typeof(IBarcodeObject),
        typeof(LabelObjectNameLoc), "Barcode", "barcode", 60)]
    public class BarcodeObject : BaseBarcodeObject, IBarcodeObject
    {
        #region Constants

        /// <summary>
        /// Serializacia fontu
        /// </summary>
        private const string FONTINFO = "FontInfo";
        /// <summary>
        /// Serializacia pozicie textu
        /// </summary>
        private const string TEXT_POSITION = "TextPosition";

        #endregion

        #region Private properties

        private EHRTPosition _textPosition;
        private FontInfo _fontInfo;
        /// <summary>
        /// Holds the outcome of the last validation run by the IsValidRender getter.
        /// </summary>
        private BarcodeError _barcodeError;

        #endregion        

        #region Public properties

        /// <summary>
        /// Pozicia textu HRT
        /// </summary>
        public virtual EHRTPosition TextPosition
        {
            get { return _textPosition; }
            // Unlike the base class setters there is no equality check, so assigning the same
            // position still raises a content change, with no change kind.
            set
            {
                _textPosition = value;
                OnContentChanged(null, TEXT_POSITION);
            }
        }
        /// <summary>
        /// Font informacia pre text HRT
        /// </summary>
        public virtual FontInfo FontInfo
        {
            get { return _fontInfo; }
            // The handler is detached from the outgoing FontInfo before the field is replaced, so
            // edits to a font no longer owned by this object stop raising notifications here; the
            // new one is then attached.
            set
            {
                //odregistracia udalosti
                if (_fontInfo != null)
                    _fontInfo.FontInfoChanged -= _fontInfo_FontInfoChanged;

                _fontInfo = value;
                OnContentChanged(null, FONTINFO);

                //registracia udalosti
                if (_fontInfo != null)
                    _fontInfo.FontInfoChanged += _fontInfo_FontInfoChanged;
            }
        }

        public BarcodeError BarcodeError
        {
            get { return _barcodeError; }
            set
            {
                _barcodeError = value;
                OnPropertyChanged("BarcodeError");
            }
        }
        #endregion

        #region Konstruktory
        /// <summary>
        /// Leaves FontInfo null. Render, Equals, Clone, CloneHelper and WriteProperties dereference
        /// it, so it must be assigned first, for example by ReadProperties.
        /// </summary>
        public BarcodeObject()
        {
        }

        /// <summary>
        /// Every value goes through its property setter, so each raises its notification and the
        /// FontInfo event subscription is made.
        /// </summary>
        public BarcodeObject(string name, ObjectLayout layout, EBarcodeType type, EBarcodeSize size,
            string data, FontInfo fontInfo, EHRTPosition hrtPosition)
        {
            this.Name = name;
            this.Layout = layout;
            this.BarcodeType = type;
            this.BarcodeSize = size;
            this.Data = data;
            this.FontInfo = fontInfo;
            this.TextPosition = hrtPosition;
        }

        #endregion

        #region Metody

        /// <summary>
        /// The getter has a side effect: it stores the validation result in BarcodeError, which
        /// raises PropertyChanged. The usable area is the layout size minus the margins, converted
        /// to pixels at ResolutionHint or at the engine default. For example, a 2 x 1 inch layout
        /// with 0.1 inch margins on every side gives 1.8 x 0.8 inches before conversion. The width
        /// and height are swapped for 90 and 270 degree rotation. The result says whether the
        /// engine can draw at that size.
        /// </summary>
        public override bool IsValidRender
        {
            get
            {
                var engine = ServiceLocator.Instance.CreateTypeFromInterface<IBarcodeEngine>();
                var res = this.ResolutionHint ?? new Resolution(engine.GetDefaultResolution());
                var size = ResolutionHelper.ToPixelFromInches(this.Layout.Size - new DYMOPoint(this.Margin.Left + this.Margin.Right, this.Margin.Top + this.Margin.Bottom), res);
                if (this.Rotation == ERotation.Rotation90 || this.Rotation == ERotation.Rotation270)
                    size = new DYMOSize(size.Height, size.Width);

                BarcodeDrawingParameters barcodeDrawingParameters = new BarcodeDrawingParameters(size, this.HorizontalAlignment,
                    this.VerticalAlignment, this.BarcodeType, this.BarcodeSize, this.TextPosition, this.Data, this.FontInfo,
                   this.FillBrush, this.BackgroundBrush, null, this.ResolutionHint, true);

                BarcodeError = engine.ValidateBarcode(barcodeDrawingParameters);

                return engine.CanDrawBarcode(barcodeDrawingParameters, size);
            }
        }

        /// <summary>
        /// The base render runs first, then the barcode is drawn into the full pixel area that was
        /// passed in.
        /// </summary>
        public override void Render(IDrawingContext dc, DYMOSize sizePixels)
        {
            base.Render(dc, sizePixels);

            // FontBrush is set on the clone rather than on FontInfo, so the HRT is drawn with the
            // fill brush without changing this object's own font.
            FontInfo font = this.FontInfo.Clone() as FontInfo;
            font.FontBrush = this.FillBrush;

            BarcodeDrawingParameters barcodeDrawingParameters = new BarcodeDrawingParameters(sizePixels, this.HorizontalAlignment,
                this.VerticalAlignment, this.BarcodeType, this.BarcodeSize, this.TextPosition, this.Data, font,
                this.FillBrush, this.BackgroundBrush, dc, this.ResolutionHint, false);

            // Only DYMOBarcodeEngineException is handled. It is logged, and an embedded error
            // image is drawn in its place, scaled uniformly and centred in the same area. Other
            // exceptions propagate.
            try
            {
                dc.DrawBarcode(barcodeDrawingParameters);
            }
            catch (DYMOBarcodeEngineException ex)
            {
                DYMOLog.Info(ex.ToString());
                //load image
                using (var stream = Assembly.GetExecutingAssembly()
                    .GetManifestResourceStream("DYMO.LabelAPI.Resources.barcode_error.png"))
                using (var memoryStream = new MemoryStream())
                {
                    stream.CopyTo(memoryStream);
                    byte[] imageData = memoryStream.ToArray();

                    ImageDrawingParameters idp = new ImageDrawingParameters(sizePixels, LabelAPI.EScaleMode.Uniform,
                        EHorizAlignment.Center, EVertAlignment.Middle, DYMOColorFilters.IDENTITY);

                    dc.DrawImage(imageData, idp);
                }
            }
        }

        /// <summary>
        /// The engine measures the barcode inside maxSize minus the margins, in pixels. The result
        /// is in inches and includes margins and rotation.
        /// </summary>
        public override DYMOSize GetDesiredSize(DYMOSize maxSize)
        {
            var engine = ServiceLocator.Instance.CreateTypeFromInterface<IBarcodeEngine>();

            var res = this.ResolutionHint ?? new Resolution(engine.GetDefaultResolution());
            BarcodeDrawingParameters barcodeDrawingParameters = new BarcodeDrawingParameters(
                ResolutionHelper.ToPixelFromInches(maxSize - new DYMOPoint(this.Margin.Left + this.Margin.Right, this.Margin.Top + this.Margin.Bottom), res), this.HorizontalAlignment,
                this.VerticalAlignment, this.BarcodeType, this.BarcodeSize, this.TextPosition, this.Data, this.FontInfo,
                this.FillBrush, this.BackgroundBrush, null, this.ResolutionHint, false);
            // When HRT is shown, the font size in points is converted to pixels and back to
            // inches, giving the height allowed for the text.
            float textSize = 0;
            // Get Text size if exists
            if (TextPosition != EHRTPosition.None)
                textSize = ResolutionHelper.ToInchFromPixel(ResolutionHelper.ToPixelFromPoint(barcodeDrawingParameters.FontInfo.FontSize,
                    res), res);
            else
                textSize = 0;

            DYMOSize barcodeSize;
            // Get barcode size
            var barcodeSizeInPixels = engine.GetBarcodeSizeInPixels(barcodeDrawingParameters);
            var checkSizeInPixels = engine.GetCheckDigitWidthPixels(barcodeDrawingParameters);

            // The engine's check-digit width is counted twice for UPC-A and UPC-E.
            if (BarcodeType == EBarcodeType.UpcA || BarcodeType == EBarcodeType.UpcE)
                checkSizeInPixels *= 2;

            // Example: a width of 300 px plus a doubled check width of 20 px at 300 DPI gives 320
            // / 300 ≈ 1.067 inches. When the engine reports a height of zero, the height falls
            // back on the layout's current height plus the text allowance.
            if (barcodeSizeInPixels.Height != 0)
                barcodeSize = new DYMOSize((barcodeSizeInPixels.Width + checkSizeInPixels) / res.DPI,
                   barcodeSizeInPixels.Height / res.DPI + textSize);
            else
                // If barcode engine don't return Height we calc bc based output size
                barcodeSize = new DYMOSize(ResolutionHelper.ToInchFromPixel(barcodeSizeInPixels.Width + checkSizeInPixels, res),
                    this.Layout.Size.Height + ResolutionHelper.ToInchFromPixel(textSize, res));

            bool rotation90or270 = false;
            if (Rotation == ERotation.Rotation90 || Rotation == ERotation.Rotation270)
                rotation90or270 = true;

            if (rotation90or270)
            {
                barcodeSize = new DYMOSize(barcodeSize.Height, barcodeSize.Width);
            }

            // Margins are added after the rotation swap, so each one stays on its own side.
            barcodeSize = new DYMOSize(barcodeSize.Width + Margin.Left + Margin.Right, barcodeSize.Height + Margin.Top + Margin.Bottom);

            // Each dimension is clamped separately. For example, 1.267 inches wide with a maxSize
            // width of 1.0 returns 1.0.
            return new DYMOSize(Math.Min(barcodeSize.Width, maxSize.Width), Math.Min(barcodeSize.Height, maxSize.Height));
        }

        /// <summary>
        /// The base comparison is extended with TextPosition and FontInfo only when obj is a
        /// BarcodeObject. Any other object gets the plain base result.
        /// </summary>
        public override bool Equals(object obj)
        {
            BarcodeObject barcodeObject = obj as BarcodeObject;

            bool result = base.Equals(obj);

            if (barcodeObject != null)
            {
                if (result)
                {
                    if (!TextPosition.Equals(barcodeObject.TextPosition) ||
                        !FontInfo.Equals(barcodeObject.FontInfo))
                        result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Hashing on the base alone stays consistent, because objects that are equal here are also
        /// equal in the base.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The constructor receives the current Data and FontInfo. CloneHelper then replaces both
        /// with the results of their Clone calls, and the layout is cloned up front.
        /// </summary>
        public override object Clone()
        {
            BarcodeObject newItem = new BarcodeObject(Name, (ObjectLayout)Layout.Clone(), BarcodeType, BarcodeSize,
                Data, FontInfo, TextPosition);
            CloneHelper(newItem);

            return newItem;
        }

        /// <summary>
        /// Repeats the base assignments and adds TextPosition and FontInfo. The "as" cast leaves
        /// Data null if the clone is not a DataString.
        /// </summary>
        protected override void CloneHelper(BaseLabelObject other)
        {
            base.CloneHelper(other);

            BarcodeObject barcodeObject = (BarcodeObject)other;

            barcodeObject.Data = Data.Clone() as DataString;
            barcodeObject.BarcodeType = BarcodeType;
            barcodeObject.HorizontalAlignment = HorizontalAlignment;
            barcodeObject.VerticalAlignment = VerticalAlignment;
            barcodeObject.BarcodeSize = BarcodeSize;
            barcodeObject.TextPosition = TextPosition;
            barcodeObject.FontInfo = (FontInfo)FontInfo.Clone();
        }

        /// <summary>
        /// Any font edit is reported as a Format change under the FontInfo name.
        /// </summary>
        private void _fontInfo_FontInfoChanged(object sender, TextSpanChangedEventArgs e)
        {
            OnContentChanged(EBarcodeContentChange.Format, FONTINFO);
        }

        /// <summary>
        /// Does nothing when Data is not IDataMappable.
        /// </summary>
        public void MapData(DataTable dataTable, int rowIndex)
        {
            (Data as IDataMappable)?.MapData(dataTable, rowIndex);
        }

        /// <summary>
        /// Returns an empty sequence when Data is not mappable. Column names repeated across items
        /// are returned once.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> GetMappedColumns()
        {
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
            if (Data is IDataMappable)
                result.AddRange((Data as IDataMappable).GetMappedColumns());

            return result.Distinct();
        }

        /// <summary>
        /// Data must not be null here. For example, plain Data "ABC" becomes a MultiDataString
        /// holding DataString("ABC") followed by the new mapping, and assigning it through the
        /// setter raises a Data change.
        /// </summary>
        public void AddMapping(string columnName)
        {
            if (Data is MultiDataString)
            {
                (Data as MultiDataString).AddMapping(columnName);
            }
            else
            {
                var data = Data;
                var multi = new MultiDataString();
                multi.Items.Add(new DataString(data.Text));
                multi.AddMapping(columnName);
                Data = multi;
            }
        }

        /// <summary>
        /// A single mapped value becomes an empty DataString. In a MultiDataString only the mapped
        /// items are removed and literal text items stay. ToArray takes a snapshot so the list can
        /// be changed during the loop.
        /// </summary>
        public void ClearMappings()
        {
            if (Data is MappableDataString)
            {
                Data = new DataString();
            }
            else if (Data is MultiDataString multiDataString)
            {
                foreach (var mappable in multiDataString.Items.Where(p => p is MappableDataString).ToArray())
                    multiDataString.Items.Remove(mappable);
            }
        }

        /// <summary>
        /// A single MappableDataString is replaced whatever its column name. In a MultiDataString
        /// only the first item mapped to columnName is removed.
        /// </summary>
        public void RemoveMapping(string columnName)
        {
            if (Data is MappableDataString)
            {
                Data = new DataString();
            }
            else if (Data is MultiDataString multiDataString)
            {
                foreach (var mappable in multiDataString.Items.Where(p => p is MappableDataString).ToArray())
                {
                    if ((mappable as MappableDataString).ColumnName == columnName)
                    {
                        multiDataString.Items.Remove(mappable);
                        return;
                    }
                }
            }
        }

        #endregion

        #region Serializacia objektu

        /// <summary>
        /// The order is base properties, then TextPosition, then the font. ReadProperties reads
        /// back in the same order.
        /// </summary>
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            writer.WriteElementString(TEXT_POSITION, TextPosition.ToString());
            FontInfo.Serialize(writer);
        }

        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // The next element is read by position, not by name. Enum.Parse throws on a name that
            // is not a member of EHRTPosition.
            TextPosition = (EHRTPosition)Enum.Parse(typeof(EHRTPosition), reader.ReadElementContentAsString());

            // The new font is assigned through the setter before it is filled, so the change
            // subscription is already in place while it deserializes.
            FontInfo = new FontInfo();
            FontInfo.Deserialize(reader);
        }

        #endregion

        /// <summary>
        /// Validates a barcode text to be encode within the barcode
        /// </summary>
        /// <param name="textToValidate">Text to be validated</param>
        /// <returns>BarcodeError enumeration to indicate a validation error</returns>
        protected BarcodeError Validate(string textToValidate)
        {
            // Validates arbitrary text rather than Data, using the current type, size and font.
            var engine = ServiceLocator.Instance.CreateTypeFromInterface<IBarcodeEngine>();
            // The fixed 250 x 250 area is passed with no drawing context, because only the
            // encodability of the text is being checked.
            BarcodeDrawingParameters barcodeDrawingParameters = new BarcodeDrawingParameters(new DYMOSize(250f, 250f), this.HorizontalAlignment,
                                                   this.VerticalAlignment, this.BarcodeType, this.BarcodeSize, this.TextPosition,
                                                   textToValidate, this.FontInfo,
                                                   this.FillBrush, this.BackgroundBrush, null, this.ResolutionHint, false);

            return engine.ValidateBarcode(barcodeDrawingParameters);
        }
    }
}
