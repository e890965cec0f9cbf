using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// QRCode label object
    /// Overrides the Data property to support access to the DataHolder
    /// </summary>
    [DYMOLabelObjectExport(typeof(ILabelObject), "QRCodeObject", typeof(IQRCodeObject), typeof(LabelObjectNameLoc), "QRCode", "qr", 70)]
    public class QRCodeObject : BaseBarcodeObject, IQRCodeObject
    {
        #region INTERNAL VARIABLES

        /// <summary>
        /// QR data type
        /// </summary>
        private EQRCodeType _qRDataType;

        /// <summary>
        /// QR data holder
        /// </summary>
        private IDataHolder _dataHolder;

        #endregion

        #region CONST

        private const string EQRCodeType = "EQRCodeType";

        #endregion

        #region PUBLIC PROPERTIES

        /// <summary>
        /// Gets or sets the type of the QR data.
        /// </summary>
        /// <value>
        /// The type of the QR data.
        /// </value>
        public virtual EQRCodeType QRDataType
        {
            get { return _qRDataType; }
            set
            {
                // Assigning the same type does nothing, so the holder and any data typed into it
                // survive a redundant set.
                if (_qRDataType != value)
                {
                    _qRDataType = value;
                    // A type change always throws away the old holder and its contents and starts
                    // an empty holder of the new kind.
                    GenerateDataHolder(_qRDataType);

                    OnContentChanged(null, "QRDataType");
                    OnPropertyChanged(DATA);
                    OnPropertyChanged("DataHolder");
                }
            }
        }

        #endregion

        #region OVERRIDE PROPERTIES

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public override DataString Data
        {
            get
            {
                // Data is always rebuilt from the current holder's text, so whatever the base
                // class stores as data is not what this object reports, compares or draws.
                return (DataString)DataHolder.ToString();
            }
        }

        public IDataHolder DataHolder
        {
            get
            {
                // Created lazily as a plain text holder, so Data and DataHolder never return null.
                // This fallback holder has no DataHolderChanged handler, so its edits raise no
                // content change until GenerateDataHolder or a clone wires one.
                if (_dataHolder == null)
                {
                    _dataHolder = new TextDataHolder();
                }
                return _dataHolder;
            }
        }
        #endregion

        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="QRCodeObject" /> class.
        /// </summary>
        public QRCodeObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QRCodeObject" /> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="layout">The layout.</param>
        /// <param name="type">The type.</param>
        /// <param name="size">The size.</param>
        /// <param name="data">The data.</param>
        /// <param name="QRDataType">Type of the Q r data.</param>
        internal QRCodeObject(string name, ObjectLayout layout, EBarcodeType type, EBarcodeSize size, string data, EQRCodeType QRDataType, IDataHolder holder)
            : base(name, layout, type, size, data)
        {
            // The holder is built by the QRDataType setter first and then replaced by the passed
            // holder. The setter only runs when the type differs from the default, so in that case
            // the passed holder takes the place of the wired one and gets no DataHolderChanged
            // handler here.
            this.QRDataType = QRDataType;
            _dataHolder = holder;
            // Always forced to QRCode, whatever barcode type the caller passed to the base
            // constructor.
            BarcodeType = EBarcodeType.QRCode;
        }

        private void DataHolder_DataHolderChanged(object sender, string e)
        {
            OnContentChanged(null, DATA);
        }
        #endregion

        #region OVERRIDES

        public override bool IsValidRender
        {
            get
            {
                IBarcodeEngine engine = ServiceLocator.Instance.CreateTypeFromInterface<IBarcodeEngine>();
                IResolution resHint = ResolutionHint ?? new Resolution(engine.GetDefaultResolution());
                // Margins are taken off in inches before converting to pixels. For example, a 2 x
                // 1 inch layout with 0.1 inch margins on every side at 300 DPI gives 540 x 240
                // pixels.
                DYMOSize sizePixels = (Layout.Size - new DYMOPoint(Margin.Left + Margin.Right, Margin.Top + Margin.Bottom)).ToPixelFromInches(resHint);

                BarcodeDrawingParameters drawParams =
                    new BarcodeDrawingParameters(sizePixels, HorizontalAlignment, VerticalAlignment, BarcodeType, BarcodeSize,
                        EHRTPosition.None, Data, null, FillBrush, BackgroundBrush, null, ResolutionHint, true);

                // Only a trial fit is checked here: no drawing context is given and the trailing
                // flag is true, unlike Render.
                return engine.CanDrawBarcode(drawParams, sizePixels);
            }
        }

        /// <summary>
        /// Renders the specified DC.
        /// </summary>
        /// <param name="dc">The DC.</param>
        /// <param name="sizePixels">The size pixels.</param>
        public override void Render(IDrawingContext dc, DYMOSize sizePixels)
        {
            // A barcode engine failure, such as content that will not fit the symbol, leaves this
            // element blank rather than stopping the rest of the label from rendering.
            try
            {
                base.Render(dc, sizePixels);

                BarcodeDrawingParameters drawParams =
                    new BarcodeDrawingParameters(sizePixels, HorizontalAlignment, VerticalAlignment, BarcodeType, BarcodeSize,
                        EHRTPosition.None, DataHolder.ToString(), null, FillBrush, BackgroundBrush, dc, ResolutionHint, false);

                dc.DrawBarcode(drawParams);
            }
            catch (DYMOBarcodeEngineException)
            {
            }
        }

        /// <summary>
        /// Gets the size of the desired.
        /// </summary>
        /// <param name="maxSize">Maximum size.</param>
        /// <returns></returns>
        public override DYMOSize GetDesiredSize(DYMOSize maxSize)
        {
            IBarcodeEngine engine = ServiceLocator.Instance.CreateTypeFromInterface<IBarcodeEngine>();
            IResolution resHint = ResolutionHint ?? new Resolution(engine.GetDefaultResolution());
            DYMOSize sizePix = (maxSize - new DYMOPoint(Margin.Left + Margin.Right, Margin.Top + Margin.Bottom)).ToPixelFromInches(resHint);

            BarcodeDrawingParameters options = new BarcodeDrawingParameters(sizePix, HorizontalAlignment, VerticalAlignment,
                BarcodeType, BarcodeSize, EHRTPosition.None, Data, null, FillBrush, BackgroundBrush, null, ResolutionHint, false);

            // The engine is asked for the symbol size in pixels at the hint DPI, and it is divided
            // back by that DPI to get inches. For example, 300 pixels at 300 DPI gives 1 inch.
            DYMOSize sizeImage = engine.GetBarcodeSizeInPixels(options, (int)resHint.DPI, (int)resHint.DPI);
            DYMOSize result = new DYMOSize(sizeImage.Width / resHint.DPI, sizeImage.Height / resHint.DPI);

            // Margins are added back after measuring, so the result is on the same outer-box basis
            // as maxSize.
            result = new DYMOSize(result.Width + Margin.Left + Margin.Right, result.Height + Margin.Top + Margin.Bottom);

            // Clamped so the desired size never exceeds maxSize, even when the symbol needs more
            // room.
            return new DYMOSize(Math.Min(result.Width, maxSize.Width), Math.Min(result.Height, maxSize.Height));
        }

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            QRCodeObject other = obj as QRCodeObject;

            // The result only gets stricter for another QRCodeObject; for any other type the base
            // result stands unchanged.
            bool result = base.Equals(obj);

            if (other != null)
            {
                if (result)
                {
                    if (!Data.Equals(other.Data) || !QRDataType.Equals(other.QRDataType) || !DataHolder.Equals(other.DataHolder))
                    {
                        result = false;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Only base state feeds the hash, so objects that differ just in QR content may share
            // a hash. This still keeps equal objects hashing alike.
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns new instance of the given label object.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            //there should be cloned the data string as well
            QRCodeObject qrCodeObject = new QRCodeObject(Name, (ObjectLayout)Layout.Clone(), BarcodeType, BarcodeSize, (DataString)Data.Clone(), QRDataType,
                (IDataHolder)((IDYMOCloneable)DataHolder).Clone());

            CloneHelper(qrCodeObject);

            return qrCodeObject;
        }

        /// <summary>
        /// The holder cloned in the constructor is replaced here by a second clone that gets the
        /// DataHolderChanged handler, so edits to the copy raise content changes.
        /// </summary>
        protected override void CloneHelper(BaseLabelObject other)
        {
            base.CloneHelper(other);

            QRCodeObject otherQRCodeObject = (QRCodeObject)other;

            // The type is set before the holder, because a type change regenerates the holder and
            // would discard the copied one.
            otherQRCodeObject.QRDataType = QRDataType;
            otherQRCodeObject._dataHolder = (IDataHolder)((IDYMOCloneable)DataHolder).Clone();

            otherQRCodeObject._dataHolder.DataHolderChanged += otherQRCodeObject.DataHolder_DataHolderChanged;
            otherQRCodeObject.BarcodeType = BarcodeType;
            otherQRCodeObject.HorizontalAlignment = HorizontalAlignment;
            otherQRCodeObject.VerticalAlignment = VerticalAlignment;
            otherQRCodeObject.BarcodeSize = BarcodeSize;
        }
        #endregion

        #region PUBLIC

        /// <summary>
        /// Generates the data holder.
        /// </summary>
        /// <param name="type">The type.</param>
        public void GenerateDataHolder(EQRCodeType type)
        {
            // The old holder is unhooked so it cannot keep raising changes on this object after it
            // is replaced.
            if (_dataHolder != null)
            {
                _dataHolder.DataHolderChanged -= DataHolder_DataHolderChanged;
            }

            switch (type)
            {
                case DYMO.LabelAPI.EQRCodeType.QRCodeText:
                    _dataHolder = new TextDataHolder(); break;
                case DYMO.LabelAPI.EQRCodeType.QRCodeEmail:
                    _dataHolder = new EmailDataHolder(); break;
                case DYMO.LabelAPI.EQRCodeType.QRCodeSMTextMessage:
                    _dataHolder = new SMSTextMessageDataHolder(); break;
                case DYMO.LabelAPI.EQRCodeType.QRCodePhoneNumber:
                    _dataHolder = new PhoneNumberDataHolder(); break;
                case DYMO.LabelAPI.EQRCodeType.QRCodeWebPage:
                    _dataHolder = new WebAddressDataHolder(); break;
                case DYMO.LabelAPI.EQRCodeType.QRCodeVCard:
                    _dataHolder = new VCardDataHolder(); break;
                // For a type not listed here, the current holder is kept and hooked again. If
                // there is no holder yet, the next line fails on null.
                default:
                    break;
            }

            // Each change inside the holder is passed on as a content change of Data.
            _dataHolder.DataHolderChanged += DataHolder_DataHolderChanged;
        }

        /// <summary>
        /// Sets the source of the column used in mapping
        /// </summary>
        /// <param name="dataTable">External data table</param>
        /// <param name="rowIndex">Data row index</param>
        public void MapData(DataTable dataTable, int rowIndex)
        {
            if (DataHolder is IDataMappable)
            {
                (DataHolder as IDataMappable).MapData(dataTable, rowIndex);
            }
        }

        /// <summary>
        /// Gets the mapped columns in the label object.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetMappedColumns()
        {
            List<string> columns = new List<string>();

            if (DataHolder is IDataMappable)
            {
                columns.AddRange((DataHolder as IDataMappable).GetMappedColumns());
            }

            // Duplicate column names are collapsed so each mapped column is reported once.
            return columns.Distinct();
        }

        public void AddMapping(string columnName)
        {
            // Only the web address holder takes mappings here, so adding a mapping switches the
            // type. That switch replaces the holder and drops any content of another type.
            if (QRDataType != DYMO.LabelAPI.EQRCodeType.QRCodeWebPage)
            {
                QRDataType = DYMO.LabelAPI.EQRCodeType.QRCodeWebPage;
            }
            (DataHolder as IDataMappable).AddMapping(columnName);
        }

        public void RemoveMapping(string columnName)
        {
            // Mappings are removed only from a web address holder. For any other holder type this
            // does nothing.
            if (DataHolder is WebAddressDataHolder)
            {
                if ((DataHolder as WebAddressDataHolder).Address is MappableDataString)
                {
                    (DataHolder as WebAddressDataHolder).Address = new DataString();
                }
                else if ((DataHolder as WebAddressDataHolder).Address is MultiDataString)
                {
                    var address = (DataHolder as WebAddressDataHolder).Address as MultiDataString;
                    // ToArray takes a snapshot so the Items list can be changed inside the loop.
                    foreach (MappableDataString dataString in address.Items.Where(p => p is MappableDataString).ToArray())
                    {
                        if (dataString.ColumnName == columnName)
                        {
                            address.Items.Remove(dataString);
                            // Only the first item that matches the column is removed, so
                            // duplicates of the same column stay.
                            return;
                        }
                    }
                }
            }
        }

        public void ClearMappings()
        {
            if (DataHolder is WebAddressDataHolder)
            {
                if ((DataHolder as WebAddressDataHolder).Address is MappableDataString)
                {
                    (DataHolder as WebAddressDataHolder).Address = new DataString();
                }
                else if ((DataHolder as WebAddressDataHolder).Address is MultiDataString)
                {
                    var address = (DataHolder as WebAddressDataHolder).Address as MultiDataString;
                    // A snapshot again, so every mapped item can be removed while the rest of the
                    // address text is kept.
                    foreach (MappableDataString dataString in address.Items.Where(p => p is MappableDataString).ToArray())
                    {
                        address.Items.Remove(dataString);
                    }
                }
            }
        }

        #endregion

        #region XML_SERIALIZATION

        /// <summary>
        /// Writes the properties.
        /// </summary>
        /// <param name="writer">The writer.</param>
        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            // The type is written before the holder, and ReadProperties depends on that order.
            writer.WriteElementString(EQRCodeType, QRDataType.ToString());
            ((IDYMOXMLSerializable)DataHolder).Serialize(writer);
        }

        /// <summary>
        /// Reads the properties.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);
            // The type is set first so that a holder of the matching kind exists before its
            // content is read into it. A name that is not an enum member throws.
            QRDataType = (EQRCodeType)Enum.Parse(typeof(EQRCodeType), reader.ReadElementContentAsString());
            ((IDYMOXMLSerializable)DataHolder).Deserialize(reader);
        }
        #endregion
    }
}
