/*
 * Holds an SMS recipient number and message text, each with its own length limit, and renders them
 * as one "SMSTO:" string. Each setter notifies the field, its validity flag and IsValid, then
 * raises DataHolderChanged with the field name. A new holder starts with a default number and an
 * empty message. XML stores the number and message as two children of one wrapping element, read
 * back in the same order.
 */
using System;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    public class SMSTextMessageDataHolder : BasePropertyNotify, IDataHolder, IDYMOCloneable, IDYMOXMLSerializable
    {

        #region Properties

        /// <summary>
        /// Character limit for the phone number; MAX_MESSAGE caps the message at 160.
        /// </summary>
        public const int MAX_PHONE = 30;

        public const int MAX_MESSAGE = 160;

        /// <summary>
        /// Wrapping element name; Deserialize throws if the element it reads has any other name.
        /// </summary>
        public string SMSTextMessageDataHolderName = "SMSTextMessageDataHolder";

        public const string PHONENUMBER = "PhoneNumber";

        public const string MESSAGE = "Message";

        private string _phoneNumber = "";
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
                OnPropertyChanged(PHONENUMBER);
                // IsPhoneNumberValid and IsValid are computed from PhoneNumber, so their changes
                // are announced here.
                OnPropertyChanged("IsPhoneNumberValid");
                OnPropertyChanged("IsValid");
                if (DataHolderChanged != null)
                    DataHolderChanged(this, PHONENUMBER);
            }
        }

        private string _message = "";
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                OnPropertyChanged(MESSAGE);
                // IsMessageValid and IsValid depend on Message and are announced with it.
                OnPropertyChanged("IsMessageValid");
                OnPropertyChanged("IsValid");
                if (DataHolderChanged != null)
                    DataHolderChanged(this, MESSAGE);
            }
        }

        public bool IsPhoneNumberValid { get { return new PhoneNumberValidator(MAX_PHONE, false).Validate(PhoneNumber) == null; } }

        public bool IsMessageValid { get { return new MaximumLengthValidator(MAX_MESSAGE).Validate(Message) == null; } }

        /// <summary>
        /// Both checks must pass; an empty message passes the length check.
        /// </summary>
        public bool IsValid { get { return IsPhoneNumberValid && IsMessageValid; } }

        #endregion
        #region Constructor

        public SMSTextMessageDataHolder()
        {
            // Set through the setter, so notifications fire even though nothing is subscribed yet.
            PhoneNumber = "123456789";
        }

        #endregion

        #region Functions


        /// <summary>
        /// Same limits as the validity properties; any other name, including null, returns null.
        /// </summary>
        public IValidator GetValidator(string propertyName)
        {
            IValidator validator = null;
            switch (propertyName)
            {
                case "PhoneNumber":
                    validator = new PhoneNumberValidator(MAX_PHONE, false);
                    break;
                case "Message":
                    validator = new MaximumLengthValidator(MAX_MESSAGE);
                    break;
            }
            return validator;
        }

        public override bool Equals(object obj)
        {
            // Non-matching types and null compare unequal; both fields must match as strings.
            SMSTextMessageDataHolder item = obj as SMSTextMessageDataHolder;
            bool equals = true;
            if (item == null)
            {

                return false;
            }

            if (equals)
            {
                if (!this.PhoneNumber.Equals(item.PhoneNumber) || !this.Message.Equals(item.Message))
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
            // Example: PhoneNumber "555" and Message "Hi" give "SMSTO:555:Hi".
            return "SMSTO:" + PhoneNumber + ":" + Message;
        }


        public event EventHandler<string> DataHolderChanged;

        public object Clone()
        {
            // The default number set by the constructor is overwritten here, first the number,
            // then the message, each raising its events.
            return new SMSTextMessageDataHolder()
            {
                PhoneNumber = this.PhoneNumber,
                Message = this.Message
            };
        }

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(SMSTextMessageDataHolderName);
            writer.WriteElementString(PHONENUMBER, PhoneNumber);
            writer.WriteElementString(MESSAGE, Message);
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(SMSTextMessageDataHolderName);
            // Positional reads without name checks, so the number must come before the message as
            // Serialize writes them.
            PhoneNumber = reader.ReadElementContentAsString();
            Message = reader.ReadElementContentAsString();
            reader.ReadEndElement();
        }

        #endregion
    }
}
