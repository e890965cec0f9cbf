/*
 * Holds a label's web address as a DataString that can be a plain, mappable or multi-column kind,
 * and renders it as "URL:" text. Every assignment through Address raises IsValid,
 * DataHolderChanged and Address notifications, so replacements made by deserialization, cloning or
 * AddMapping reach listeners the same way as user edits. Mapping calls are passed on to the held
 * DataString only when it implements IDataMappable. Serialize nests the DataString's own XML
 * inside a WebAddressDataHolder element, and Deserialize picks the concrete class from the name of
 * that child element.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml;

namespace DYMO.LabelAPI
{
	public class WebAddressDataHolder : BasePropertyNotify, IDataHolder, IDYMOCloneable, IDYMOXMLSerializable, IDataMappable
    {
        #region constants

		public const string ADDRESS = "Address";
		public const int MAX_CHARS = 160;

        #endregion

        #region XML members
        public const string URLConstant = "URL";
        #endregion

        #region public members

        /// <summary>
        /// Instance field rather than constant, read by both Serialize and Deserialize as the
        /// wrapper element name, so the two must see the same value for written XML to read back.
        /// </summary>
        public string WEBADDRESSDATAHOLDERNAME = "WebAddressDataHolder";

		#endregion

        #region private members

        private DataString _address = new DataString();

		#endregion

		#region constructors

		/// <summary>
		/// Creates a new WebAddressDataHolder.
		/// </summary>
		public WebAddressDataHolder()
		{
		}

		#endregion

        #region public properties

        /// <summary>
        /// Gets or sets the web address
        /// </summary>
        public DataString Address
        {
            get
            {
                return _address;
            }
            set
            {
                // Order of notifications: IsValid first, then DataHolderChanged, then the Address
                // property itself.
                _address = value;
                this.OnPropertyChanged("IsValid");
                if (this.DataHolderChanged != null)
                {
                    this.DataHolderChanged(this, WebAddressDataHolder.ADDRESS);
                }
                this.OnPropertyChanged(WebAddressDataHolder.ADDRESS);
            }
        }

        /// <summary>
        /// Gets a value indicating if all properties in this instance are
        /// valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                NotNullValidator notNulLValidator = new NotNullValidator();
                // Goes through DataString's explicit string conversion; valid only when the
                // validator reports no error, meaning it returns null.
                return notNulLValidator.Validate((string)this.Address) == null;
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Gets the specified validator for the specified property name.
        /// </summary>
        /// <param name="propertyName">the specified property name.</param>
        /// <returns>The specified validator. Null if no validator specified.
        /// </returns>
        public IValidator GetValidator(string propertyName)
        {
            // Ignores propertyName and returns a fresh not-null validator for any name, known or
            // not.
            return new NotNullValidator();
        }

        /// <summary>
		/// Gets a value indicating if a specified object is equivalent to this 
		/// instance.
		/// </summary>
		/// <param name="obj">the specified object.</param>
		/// <returns>True if the specified object is equivalent to this instance,
		/// otherwise, false</returns>
		public override bool Equals(object obj)
		{
			WebAddressDataHolder specifiedObj = obj as WebAddressDataHolder;
			bool isEqual = true;

			if (specifiedObj != null)
			{
				// Only the held DataString is compared, through its own Equals; a null or
				// differently typed obj returns false in the else branch.
				if (isEqual && !this.Address.Equals(specifiedObj.Address))
				{
					isEqual = false;
				}
			}
			else
			{
				return false;
			}
			return isEqual;
		}

		/// <summary>
		/// Gets the hash code for this instance.
		/// </summary>
		/// <returns>Hash code for this instance.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Converts this object to its equivalent string representation.
		/// </summary>
		/// <returns>String representation of this object.</returns>
		public override string ToString()
		{
            // Uses Text rather than the string conversion; for Text "abc" the result is "URL:abc".
            return WebAddressDataHolder.URLConstant + ":" + this.Address.Text;
		}
		#endregion

		#region events
		public event EventHandler<string> DataHolderChanged;
		#endregion

        #region IDataMappable implementation

        public void MapData(DataTable dataTable, int rowIndex)
        {
            // A DataString that is not IDataMappable makes this a no-op, and then no change event
            // is raised.
            IDataMappable dataMapping = this.Address as IDataMappable;
            if (dataMapping != null)
            {
                dataMapping.MapData(dataTable, rowIndex);
				this.DataHolderChanged?.Invoke(this, ADDRESS);
            }
        }

        public IEnumerable<String> GetMappedColumns()
        {
            List<String> data = new List<String>();

            IDataMappable dataMapping = this.Address as IDataMappable;
            if (dataMapping != null)
            {
                data.AddRange(dataMapping.GetMappedColumns());
            }
            return data;
        }

        public void AddMapping(string columnName)
        {
            // Any Address that is not already a MultiDataString becomes the first item of a new
            // one; assigning it raises the setter's events before the column is added, and the
            // event below fires again afterwards.
            MultiDataString multiAddress = this.Address as MultiDataString;
            if (multiAddress == null)
            {
                multiAddress = new MultiDataString();
				multiAddress.Items.Add(Address);
                Address = multiAddress;
            }
            multiAddress.AddMapping(columnName);
			this.DataHolderChanged?.Invoke(this, ADDRESS);
		}

        public void RemoveMapping(string columnName)
        {
        }

        public void ClearMappings()
        {
            // Unlike MapData and AddMapping, clearing raises no DataHolderChanged event.
            IDataMappable dataMapping = this.Address as IDataMappable;
            if (dataMapping != null)
            {
                dataMapping.ClearMappings();
            }
        }
        #endregion

        #region IDYMOCloneable implementation
        public object Clone()
        {
            WebAddressDataHolder cloned = new WebAddressDataHolder();
            // The Address is cloned through its own Clone rather than shared, and assigning it
            // goes through the setter of the new holder.
            cloned.Address = (DataString)this.Address.Clone();
            return cloned;
        }
        #endregion

        #region IDYMOXMLSerializable implementation
		public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(WEBADDRESSDATAHOLDERNAME);
			Address.Serialize(writer);
			writer.WriteEndElement();
        }

		public void Deserialize(XmlReader reader)
		{
            reader.ReadStartElement(WEBADDRESSDATAHOLDERNAME);

			// The child element's name selects which DataString class reads it; if none of the
			// three names matches, Address keeps its current value.
			if (reader.IsStartElement("DataString"))
			{
                DataString tmpAddress = new DataString();
                tmpAddress.Deserialize(reader);
                this.Address = tmpAddress;
			}
			else if (reader.IsStartElement("MappableDataString"))
			{
				MappableDataString mappableData = new MappableDataString();
				mappableData.Deserialize(reader);
				this.Address = mappableData;
			}
			else if (reader.IsStartElement("MultiDataString"))
			{
				MultiDataString multiData = new MultiDataString();
				multiData.Deserialize(reader);
				this.Address = multiData;
			}

			reader.ReadEndElement();
		}
		#endregion
	}
}
