/*
 * Base barcode label object that keeps barcode type, size, resolution hint, data and alignment. It
 * turns their changes into content-change notifications tagged as Format or Data. Type, size, hint
 * and data notify only when the value actually changes, while the alignments notify on every
 * assignment. Text edits inside the current DataString are forwarded through its TextChanged
 * event. Equality, cloning and XML serialization cover these properties. ResolutionHint is copied
 * by cloning but is neither compared nor serialized.
 */
using DYMO.LabelAPI.Interfaces;
using System;
using System.Runtime.CompilerServices;
using System.Xml;

namespace DYMO.LabelAPI
{
    public class BaseBarcodeObject : BaseLabelObject, IBaseBarcodeObject
    {
        #region Konstanty

        protected const string BARCODE_OBJECT = "BarcodeObject";
        protected const string NAME = "Name";
        /// <summary>
        /// These are element names used when writing. Reading uses ReadElementContentAsString
        /// without a name, so it relies on element order instead.
        /// </summary>
        protected const string BARCODE_FORMAT = "BarcodeFormat";
        protected const string DATA = "Data";
        protected const string HORIZONTAL_ALIGNMENT = "HorizontalAlignment";
        protected const string VERTICAL_ALIGNMENT = "VerticalAlignment";
        protected const string SIZE = "Size";
        #endregion

        #region Private properities

        private EBarcodeType _barcodeType;
        private EBarcodeSize _barcodeSize;
        /// <summary>
        /// Null means callers such as BarcodeObject fall back on the engine's default resolution.
        /// </summary>
        private IResolution _resolutionHint;
        private DataString _data;
        /// <summary>
        /// Format kodu EBarcodeType.
        /// Predefinovane formaty kody
        /// </summary>
        public virtual EBarcodeType BarcodeType
        {
            get { return _barcodeType; }
            set
            {
                // Assigning the current value raises nothing.
                if (_barcodeType.Equals(value) == false)
                {
                    _barcodeType = value;
                    OnContentChanged(EBarcodeContentChange.Format);
                }
            }
        }
        /// <summary>
        /// Velkost kodu EBarcodeSize.
        /// Predefinovane velkosti. 
        /// </summary>
        public virtual EBarcodeSize BarcodeSize
        {
            get { return _barcodeSize; }
            set
            {
                if (_barcodeSize.Equals(value) == false)
                {
                    _barcodeSize = value;
                    OnContentChanged(EBarcodeContentChange.Format);
                }
            }
        }

        public virtual IResolution ResolutionHint
        {
            get { return _resolutionHint; }
            set
            {
                // Null-aware change test: null to null is no change, and null to a value is a
                // change. Any other case defers to the current hint's Equals.
                if (_resolutionHint == null ? value != null : _resolutionHint.Equals(value) == false)
                {
                    _resolutionHint = value;
                    OnContentChanged(EBarcodeContentChange.Format);
                }
            }
        }

        /// <summary>
        /// udaj v kode
        /// </summary>
        public virtual DataString Data
        {
            get { return _data; }
            set
            {
                //odregistracia udalosti
                if (_data != null)
                    _data.TextChanged -= new EventHandler(_data_TextChanged);

                // When the value equals the current data, the existing instance is kept and
                // re-subscribed, and no notification is raised.
                if (_data == null ? value != null : _data.Equals(value) == false)
                {
                    _data = value;
                    OnContentChanged(EBarcodeContentChange.Data, DATA);
                }

                //registracia udalosti
                if (_data != null)
                    _data.TextChanged += new EventHandler(_data_TextChanged);
            }
        }

        /// <summary>
        /// horizontalne zarovnavanie
        /// </summary>
        public virtual EHorizAlignment HorizontalAlignment
        {
            get { return _horizontalAlignment; }
            set
            {
                _horizontalAlignment = value;
                // There is no equality check here, so every assignment notifies with no change
                // kind.
                OnContentChanged(null, HORIZONTAL_ALIGNMENT);
            }
        }
        /// <summary>
        /// vertikalne zarovnavanie
        /// </summary>
        public virtual EVertAlignment VerticalAlignment
        {
            get { return _verticalAlignment; }
            set
            {
                _verticalAlignment = value;
                OnContentChanged(null, VERTICAL_ALIGNMENT);
            }
        }

        /// <summary>
        /// New objects start centred horizontally and vertically.
        /// </summary>
        private EHorizAlignment _horizontalAlignment = EHorizAlignment.Center;
        private EVertAlignment _verticalAlignment = EVertAlignment.Middle;

        #endregion

        #region Konstruktory

        public BaseBarcodeObject()
        {
        }

        /// <summary>
        /// Values go through the setters, so each raises its notification and Data gets its
        /// TextChanged subscription.
        /// </summary>
        public BaseBarcodeObject(string name, ObjectLayout layout, EBarcodeType type, EBarcodeSize size, string data)
        {
            this.Name = name;
            this.Layout = layout;
            this.BarcodeType = type;
            this.BarcodeSize = size;
            this.Data = data;
        }

        #endregion

        /// <summary>
        /// Data, type, alignments and size are compared only when base equality already holds and
        /// obj is a BaseBarcodeObject. ResolutionHint is not compared, and Data must not be null.
        /// </summary>
        public override bool Equals(object obj)
        {
            BaseBarcodeObject barcode = obj as BaseBarcodeObject;

            bool result = base.Equals(obj);

            if (barcode != null)
            {
                if (result)
                {
                    if (!Data.Equals(barcode.Data) ||
                        !BarcodeType.Equals(barcode.BarcodeType) ||
                        !HorizontalAlignment.Equals(barcode.HorizontalAlignment) ||
                        !VerticalAlignment.Equals(barcode.VerticalAlignment) ||
                        !BarcodeSize.Equals(barcode.BarcodeSize))
                        result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Uses only the base hash, which stays valid because the extra fields only narrow
        /// equality.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region IDYMOCloneable
        public override object Clone()
        {
            // Produces a BaseBarcodeObject even when called on a subclass that does not override
            // Clone.
            BaseBarcodeObject newItem = new BaseBarcodeObject(Name, (ObjectLayout)Layout.Clone(), BarcodeType, BarcodeSize, Data);
            CloneHelper(newItem);

            return newItem;
        }

        protected override void CloneHelper(BaseLabelObject other)
        {
            base.CloneHelper(other);

            BaseBarcodeObject barcodeObject = (BaseBarcodeObject)other;

            // Replaces the Data passed to the constructor with the result of its Clone call, which
            // becomes null if that result is not a DataString.
            barcodeObject.Data = Data.Clone() as DataString;
            barcodeObject.BarcodeType = BarcodeType;
            barcodeObject.HorizontalAlignment = HorizontalAlignment;
            barcodeObject.VerticalAlignment = VerticalAlignment;
            barcodeObject.BarcodeSize = BarcodeSize;
            barcodeObject.ResolutionHint = ResolutionHint;
        }

        /// <summary>
        /// CallerMemberName fills PropertyName with the calling member when it is omitted. For
        /// example, the BarcodeType setter reports "BarcodeType".
        /// </summary>
        protected void OnContentChanged(EBarcodeContentChange change, [CallerMemberName] string PropertyName = null)
        {
            BarcodeObjectContentChangedEventArgs args = new BarcodeObjectContentChangedEventArgs(this, change, null);
            OnContentChanged(args, PropertyName);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// An edit inside the current data string is reported as a Data change, just like replacing
        /// Data.
        /// </summary>
        private void _data_TextChanged(object sender, EventArgs e)
        {
            OnContentChanged(EBarcodeContentChange.Data, DATA);
        }

        #endregion

        #region Serializacia objektu

        protected override void WriteProperties(XmlWriter writer)
        {
            base.WriteProperties(writer);
            writer.WriteElementString(BARCODE_FORMAT, BarcodeType.ToString());

            // Data.Serialize writes its own element inside the Data wrapper. The name of that
            // inner element tells ReadProperties which data-string type to create.
            writer.WriteStartElement(DATA);
            Data.Serialize(writer);
            writer.WriteEndElement();

            writer.WriteElementString(HORIZONTAL_ALIGNMENT, HorizontalAlignment.ToString());
            writer.WriteElementString(VERTICAL_ALIGNMENT, VerticalAlignment.ToString());
            writer.WriteElementString(SIZE, BarcodeSize.ToString());
        }

        protected override void ReadProperties(XmlReader reader)
        {
            base.ReadProperties(reader);

            // Elements are read strictly in the order WriteProperties writes them. A mismatch or
            // an unknown enum name makes Enum.Parse throw.
            BarcodeType = (EBarcodeType)Enum.Parse(typeof(EBarcodeType), reader.ReadElementContentAsString());
            reader.ReadStartElement(DATA);
            // The inner element name chooses DataString, MappableDataString or MultiDataString. If
            // none of them matches, Data keeps its previous value.
            if (reader.IsStartElement(nameof(DataString)))
            {
                DataString data = new DataString();
                data.Deserialize(reader);
                Data = data;
            }
            else if (reader.IsStartElement(nameof(MappableDataString)))
            {
                MappableDataString mData = new MappableDataString();
                mData.Deserialize(reader);
                Data = mData;
            }
            else if (reader.IsStartElement(nameof(MultiDataString)))
            {
                MultiDataString mData = new MultiDataString();
                mData.Deserialize(reader);
                Data = mData;
            }

            // Closes the Data wrapper before the alignment and Size elements are read.
            reader.ReadEndElement();

            HorizontalAlignment = (EHorizAlignment)Enum.Parse(typeof(EHorizAlignment), reader.ReadElementContentAsString());
            VerticalAlignment = (EVertAlignment)Enum.Parse(typeof(EVertAlignment), reader.ReadElementContentAsString());
            BarcodeSize = (EBarcodeSize)Enum.Parse(typeof(EBarcodeSize), reader.ReadElementContentAsString());
        }

        #endregion
    }
}
