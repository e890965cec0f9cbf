/*
 * Holds the To, Subject and Message of an email as bindable properties and renders them as one
 * "MATMSG:" string through ToString. Each setter stores the value, raises change notifications for
 * the field, its validity flag and IsValid, and then raises DataHolderChanged with the field's
 * name, so both binding and data-holder listeners hear of every edit. Validity is not stored: each
 * Is...Valid read builds a new validator with the limits below and checks the current value.
 * Serialize and Deserialize write and read the three fields as child elements, always in the order
 * To, Subject, Message, inside one wrapping element.
 */
using System;
using DYMO.LabelAPI.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using System.Xml;
using DYMO.CrossPlatform.Common.Interfaces;

namespace DYMO.LabelAPI
{
    public class EmailDataHolder : BasePropertyNotify, IDataHolder, IDYMOCloneable, IDYMOXMLSerializable
    {

        #region Properties

        /// <summary>
        /// Limit shared by the To address and the Subject; the Message uses the larger MAX_MESSAGE.
        /// </summary>
        public const int MAX_TO_SUBJECT = 78;

        public const int MAX_MESSAGE = 1000;

        /// <summary>
        /// Wrapping element name for Serialize and Deserialize; ReadStartElement throws on any
        /// other name, so XML written under an old name will not read back after a change here.
        /// </summary>
        public string EMAILDATAHOLDERNAME = "EmailDataHolder";

        public const string TO = "To";

        public const string SUBJECT = "Subject";

        public const string MESSAGE = "Message";

        public string ENDOFLINECHARACTER = Environment.NewLine;

        private string _to = "";
        public string To
        {
            get { return _to; }
            set
            {
                _to = value;
                // IsToValid and IsValid are computed from To and have no setters of their own, so
                // the change has to be announced here for bindings to re-read them.
                OnPropertyChanged(TO);
                OnPropertyChanged("IsToValid");
                OnPropertyChanged("IsValid");
                // Raised after the property notifications, with the constant field name as the
                // argument; the null check skips it when nothing is subscribed.
                if (DataHolderChanged != null)
                    DataHolderChanged(this, TO);
            }
        }

        private string _subject = "";
        public string Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                OnPropertyChanged(SUBJECT);
                OnPropertyChanged("IsSubjectValid");
                OnPropertyChanged("IsValid");
                if (DataHolderChanged != null)
                    DataHolderChanged(this, SUBJECT);
            }
        }

        private string _message = "";
        public string Message
        {
            get { return _message; }
            set
            {
                _message = value;
                OnPropertyChanged(MESSAGE);
                OnPropertyChanged("IsMessageValid");
                OnPropertyChanged("IsValid");
                if (DataHolderChanged != null)
                    DataHolderChanged(this, MESSAGE);
            }
        }

        public bool IsValid { get { return IsToValid && IsSubjectValid && IsMessageValid; } }

        /// <summary>
        /// A null result from Validate means no error was found.
        /// </summary>
        public bool IsToValid { get { return new EmailValidator(MAX_TO_SUBJECT, false).Validate(To) == null; } }

        public bool IsSubjectValid { get { return new MaximumLengthValidator(MAX_TO_SUBJECT).Validate(Subject) == null; } }

        public bool IsMessageValid { get { return new MaximumLengthValidator(MAX_MESSAGE).Validate(Message) == null; } }
        #endregion

        #region Constructor

        public EmailDataHolder()
        {

        }

        #endregion

        #region Functions

        /// <summary>
        /// Hands out validators with the same limits the Is...Valid properties use; any other name,
        /// including null, matches no case and yields null.
        /// </summary>
        public IValidator GetValidator(string propertyName)
        {
            IValidator validator = null;
            switch (propertyName)
            {
                case "To":
                    validator = new EmailValidator(MAX_TO_SUBJECT, false);
                    break;
                case "Subject":
                    validator = new MaximumLengthValidator(MAX_TO_SUBJECT);
                    break;
                case "Message":
                    validator = new MaximumLengthValidator(MAX_MESSAGE);
                    break;
            }
            return validator;
        }
        public override string ToString()
        {
            return "MATMSG:TO:" + To + ";SUB:" + Subject + ";BODY:" + Message + ";;";
        }

        public override bool Equals(object obj)
        {
            // Any object that is not an EmailDataHolder, and null, compares unequal; otherwise all
            // three fields must match by string equality.
            EmailDataHolder item = obj as EmailDataHolder;
            bool equals = true;
            if (item == null)
            {

                return false;
            }

            if (equals)
            {
                if (!this.To.Equals(item.To) || !this.Subject.Equals(item.Subject) || !this.Message.Equals(item.Message))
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


        public event EventHandler<string> DataHolderChanged;

        public object Clone()
        {
            // The object initializer goes through the setters, so the clone raises its own
            // notifications while it is built, before any caller can subscribe to them.
            return new EmailDataHolder()
            {
                To = this.To,
                Subject = this.Subject,
                Message = this.Message
            };
        }

        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(EMAILDATAHOLDERNAME);
            writer.WriteElementString(TO, this.To);
            writer.WriteElementString(SUBJECT, this.Subject);
            writer.WriteElementString(MESSAGE, this.Message);
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(EMAILDATAHOLDERNAME);
            // The three reads go by position: ReadElementContentAsString without a name does not
            // check which element it reads, so the children must come in the order Serialize
            // writes them.
            this.To = reader.ReadElementContentAsString();
            this.Subject = reader.ReadElementContentAsString();
            this.Message = reader.ReadElementContentAsString();
            reader.ReadEndElement();
        }

        #endregion
    }
}
