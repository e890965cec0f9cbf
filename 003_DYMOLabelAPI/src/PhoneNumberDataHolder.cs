/*
 * Holds one phone number, checked by a 30-character phone-number validator and rendered as a
 * "TEL:" string. The setter raises an "IsValid" change and DataHolderChanged with the field name.
 * The constructor sets a default number, so a new holder is never empty. In XML the number is one
 * PhoneNumber child inside a wrapping element.
 */
using System;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    public class PhoneNumberDataHolder : BasePropertyNotify, IDataHolder, IDYMOCloneable, IDYMOXMLSerializable
    {
        #region Properties

        public const int MAX_CHARS = 30;

        public string PHONENUMBERDATAHOLDERNAME = "PhoneNumberDataHolder";

        public const string PHONENUMBER = "PhoneNumber";

        private string _phoneNumber = "";
        public string PhoneNumber
        {
            get { return _phoneNumber; }
            set
            {
                // Only "IsValid" is announced here, not "PhoneNumber" itself; the data-holder
                // event follows.
                _phoneNumber = value;
                OnPropertyChanged("IsValid");
                if (DataHolderChanged != null)
                    DataHolderChanged(this, PHONENUMBER);
            }
        }

        public bool IsValid { get { return new PhoneNumberValidator(MAX_CHARS, false).Validate(PhoneNumber) == null; } }

        #endregion

        #region Constructor

        public PhoneNumberDataHolder()
        {
            // Set through the setter, so events fire, but no handler can be attached yet.
            PhoneNumber = "1234567890";
        }

        #endregion

        #region Functions

        public IValidator GetValidator(string propertyName)
        {
            // propertyName is not looked at: every name gets the same phone-number validator.
            return new PhoneNumberValidator(MAX_CHARS, false);
        }
        public override bool Equals(object obj)
        {
            // Non-matching types and null compare unequal; otherwise the numbers are compared as
            // strings.
            PhoneNumberDataHolder item = obj as PhoneNumberDataHolder;
            bool equals = true;
            if (item == null)
            {

                return false;
            }

            if (equals)
            {
                if (!this.PhoneNumber.Equals(item.PhoneNumber))
                {
                    equals = false;
                }
            }

            return equals;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }


        public override string ToString()
        {
            // Example: the default number gives "TEL:1234567890".
            return "TEL:" + PhoneNumber;
        }


        public event EventHandler<string> DataHolderChanged;

        public object Clone()
        {
            // The constructor first sets the default number, which the initializer then
            // overwrites.
            return new PhoneNumberDataHolder()
            {
                PhoneNumber = this.PhoneNumber
            };
        }

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(PHONENUMBERDATAHOLDERNAME);
            writer.WriteElementString(PHONENUMBER, this.PhoneNumber);
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(PHONENUMBERDATAHOLDERNAME);
            // Reads the first child by position without checking its name.
            this.PhoneNumber = reader.ReadElementContentAsString();
            reader.ReadEndElement();
        }

        #endregion
    }
}
