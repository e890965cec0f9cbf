using DYMO.CrossPlatform.Common.Interfaces;
using System;
using System.Linq;
using System.Xml;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Class for holding mapping data information for retrieving string sources
    /// </summary>
    public class DataString : IDYMOXMLSerializable, IDYMOCloneable
    {
        #region Constants
        /// <summary>
        /// Element name used when writing and reading this value as XML.
        /// </summary>
        public const string DATA_STRING = "DataString";
        #endregion

        #region Members

        private String _text;

        #endregion

        #region Events

        public event EventHandler TextChanged;

        #endregion
        #region Properties
        /// <summary>
        /// Gets or sets the mapping string value
        /// </summary>
        public String Text
        {
            get
            {
                return _text;
            }
            // Raises TextChanged on every assignment, even when the value is unchanged.
            set
            {
                _text = value;
                if (this.TextChanged != null)
                {
                    this.TextChanged(this, new EventArgs());
                }
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Instantiates a new instance of this type initialized with an empty string value
        /// </summary>
        internal DataString()
        {
            // Going through the setter raises TextChanged, though no handler can be attached yet.
            this.Text = string.Empty;
        }

        /// <summary>
        /// Instantiates a new instanced of this type initialized with the given string
        /// </summary>
        /// <param name="text">The string value to set to the mapping string</param>
        public DataString(String text)
        {
            this.Text = text;
        }

        #endregion

        #region Operators

        /// <summary>
        /// Defines implicit typecast from string to this type
        /// </summary>
        /// <param name="s">string value to convert to this type</param>
        /// <returns>An instance of this type</returns>
        public static implicit operator DataString(string s)
        {
            // A null string gives a DataString whose Text is null.
            return new DataString(s);
        }

        /// <summary>
        /// Defines implicit typecast from this type to string
        /// </summary>
        /// <param name="ds">Name of mapping string to convert</param>
        /// <returns>A string object</returns>
        public static implicit operator string(DataString ds)
        {
            // Throws if ds is null.
            return ds.Text;
        }

        #endregion

        #region Functions

        /// <summary>
        /// Compares the current instance of this type to the given object
        /// </summary>
        /// <param name="obj">Object to compare to this type</param>
        /// <returns>True if the objects are equal, otherwise returns false</returns>
        public override bool Equals(object obj)
        {
            DataString dsObj = obj as DataString;
            if (dsObj == null)
            {
                return false;
            }
            // Exact runtime types must match, so an instance of a derived class never equals a
            // plain DataString.
            if (!this.GetType().Equals(dsObj.GetType()))
            {
                return false;
            }
            // Ordinal string comparison; two null texts count as equal.
            if (this.Text != dsObj.Text)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // Equal values may still give different hash codes, since the hash comes from object
            // identity.
            return base.GetHashCode();
        }
        #endregion

        #region IDYMOXMLSerializable Members

        public virtual void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(DATA_STRING);
            writer.WriteValue(this.Text);
            writer.WriteEndElement();
        }

        public virtual void Deserialize(XmlReader reader)
        {
            // Reads the whole element and moves past it.
            this.Text = reader.ReadElementContentAsString(DATA_STRING, "");
        }


        public virtual object Clone()
        {
            DataString dataStringClone = new DataString(this.Text);
            return dataStringClone;
        }


        #endregion

    }
}
