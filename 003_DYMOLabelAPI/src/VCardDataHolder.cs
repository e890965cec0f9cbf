using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Xml;

namespace DYMO.LabelAPI
{
	public class VCardDataHolder : BasePropertyNotify, IDataHolder, IDYMOCloneable, IDYMOXMLSerializable
	{
		#region constants
		public const int MAX_PHONE = 30;
		public const int MAX_EMAIL = 78;
		public const string FIRSTNAME = "FirstName";
		public const string LASTNAME = "LastName";
		public const string COMPANY = "Company";
		public const string TITLE = "Title";
		public const string PHONENUMBER = "PhoneNumber";
		public const string ADDRESS = "Address";
		public const string EMAIL = "Email";
		public const string WEBPAGE = "Webpage";
		#endregion

		#region private members
		private DYMOContact _selectedContact;
		#endregion
        
		#region XML members
		public string VCARDDATAHOLDER = "VCardDataHolder";
		public string ENDOFLINE = Environment.NewLine;
		public string BEGINVCARD = "BEGIN:VCARD";
		public string ENDVCARD = "END:VCARD";
		#endregion

		#region private members
		private string _firstName = "";
		private string _lastName = "";
		private string _company = "";
		private string _title = "";
		private string _phoneNumber = "";
		private string _address = "";
		private string _email = "";
		private string _webpage = "";
		#endregion

		#region constructors
		/// <summary>
		/// Creates a new VCardDataHolder
		/// </summary>
		public VCardDataHolder()
		{
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets or sets the selected contact
		/// </summary>
		public DYMOContact SelectedContact
		{
			get
			{
				return _selectedContact;
			}
			set
			{
				// Setting null clears only the reference. The field values copied from an earlier
				// contact stay in place.
				_selectedContact = value;
				if (value != null)
				{
					// The whole contact name goes into FirstName and LastName is cleared, so the N
					// line carries the full name in the given-name slot. Each setter fires its own
					// notifications, so one assignment raises eight DataHolderChanged events.
					this.FirstName = value.FullName;
					this.LastName = "";
					// DefaultMailingAddress, DefaultEMail and DefaultPhoneNumber are dereferenced
					// without a null check, so the contact must supply all three.
					this.Address = value.DefaultMailingAddress.Value;
					this.Company = value.Company;
					this.Email = value.DefaultEMail.Value;
					this.PhoneNumber = value.DefaultPhoneNumber.Value;
					// Title and Webpage are cleared because the contact provides no values for
					// them.
					this.Title = "";
					this.Webpage = "";
				}
				OnPropertyChanged("SelectedContact");
			}
		}

		/// <summary>
		/// Gets or sets the first name
		/// </summary>
		public string FirstName
		{
			get
			{
				return _firstName;
			}
			set
			{
				_firstName = value;
				OnPropertyChanged(FIRSTNAME);
				// Only FirstName, LastName, PhoneNumber and Email have validators. Their setters
				// therefore also raise the matching validity property and IsValid, while the other
				// setters do not.
				OnPropertyChanged("IsVCardFirstNameValid");
				OnPropertyChanged("IsValid");
				if (DataHolderChanged != null)
				{
					DataHolderChanged(this, FIRSTNAME);
				}
			}
		}

		/// <summary>
		/// Gets or sets the last name
		/// </summary>
		public string LastName
		{
			get
			{
				return _lastName;
			}
			set
			{
				_lastName = value;
				OnPropertyChanged(LASTNAME);
				OnPropertyChanged("IsVCardLastNameValid");
				OnPropertyChanged("IsValid");
				if (DataHolderChanged != null)
				{
					DataHolderChanged(this, LASTNAME);
				}
			}
		}

		/// <summary>
		/// Gets or sets the company
		/// </summary>
		public string Company
		{
			get
			{
				return _company;
			}
			set
			{
				_company = value;
				OnPropertyChanged(COMPANY);
				if (DataHolderChanged != null)
				{
					DataHolderChanged(this, COMPANY);
				}
			}
		}

		/// <summary>
		/// Gets or sets the title
		/// </summary>
		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
				OnPropertyChanged(TITLE);
				if (DataHolderChanged != null)
				{
					DataHolderChanged(this, TITLE);
				}
			}
		}

		/// <summary>
		/// Gets or sets the phone number
		/// </summary>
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
				OnPropertyChanged("IsVCardPhoneNumberValid");
				OnPropertyChanged("IsValid");
				if (DataHolderChanged != null)
				{
					DataHolderChanged(this, PHONENUMBER);
				}
			}
		}

		/// <summary>
		/// Gets or sets the address
		/// </summary>
		public string Address
		{
			get
			{
				return _address;
			}
			set
			{
				_address = value;
				OnPropertyChanged(ADDRESS);
				if (DataHolderChanged != null)
				{
					DataHolderChanged(this, ADDRESS);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Email
		/// </summary>
		public string Email
		{
			get
			{
				return _email;
			}
			set
			{
				_email = value;
				OnPropertyChanged(EMAIL);
				OnPropertyChanged("IsVCardEmailValid");
				OnPropertyChanged("IsValid");
				if (DataHolderChanged != null)
				{
					DataHolderChanged(this, EMAIL);
				}
			}
		}

		/// <summary>
		/// Gets or sets the Webpage url
		/// </summary>
		public string Webpage
		{
			get
			{
				return _webpage;
			}
			set
			{
				_webpage = value;
				OnPropertyChanged(WEBPAGE);
				if (DataHolderChanged != null)
				{
					DataHolderChanged(this, WEBPAGE);
				}
			}
		}
		#endregion

		#region public methods

		/// <summary>
		/// Gets a value indicating if the first name is valid
		/// </summary>
		public bool IsVCardFirstNameValid
		{
			get
			{
				// ;, and , characters needs to be blocked since they're used as 
				// a separator for salutation and names.
				CharacterFilterValidator validator = 
					new CharacterFilterValidator(new string[] { ";", "," }, false, int.MaxValue);
				return validator.Validate(this.FirstName) == null;
			}
		}

		/// <summary>
		/// Gets a value indicating if the last name is valid
		/// </summary>
		public bool IsVCardLastNameValid
		{
			get
			{
				// ;, and , characters needs to be blocked since they're used as 
				// a separator for salutation and names.
				CharacterFilterValidator validator = 
					new CharacterFilterValidator(new string[] { ";", "," }, false, int.MaxValue);
				return validator.Validate(this.LastName) == null;
			}
		}

		/// <summary>
		/// Gets a value indicating if the phone number is valid
		/// </summary>
		public bool IsVCardPhoneNumberValid
		{
			get
			{
				// Phone numbers are checked against MAX_PHONE, 30 characters, and e-mail addresses
				// against MAX_EMAIL, 78 characters.
				PhoneNumberValidator validator = new PhoneNumberValidator(MAX_PHONE, true);
				return validator.Validate(this.PhoneNumber) == null;
			}
		}

		/// <summary>
		/// Gets a value indicating if the e-mail address is valid
		/// </summary>
		public bool IsVCardEmailValid
		{
			get
			{
				EmailValidator validator = new EmailValidator(MAX_EMAIL, true);
				return validator.Validate(this.Email) == null;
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
				// Company, Title, Address and Webpage are never validated and cannot make the
				// holder invalid.
				return IsVCardEmailValid && IsVCardFirstNameValid && 
					IsVCardLastNameValid && IsVCardPhoneNumberValid;
			}
		}

		/// <summary>
		/// Gets the specified validator for the specified property name.
		/// </summary>
		/// <param name="propertyName">the specified property name.</param>
		/// <returns>The specified validator. Null if no validator specified.
		/// </returns>
		public IValidator GetValidator(string propertyName)
		{
			IValidator validator = null;

			// ;, and , characters needs to be blocked since they're used as 
			// a separator for salutation and names.
			string[] filteredCharacters = new string[] { ";", "," };
			
			switch (propertyName)
			{
				case FIRSTNAME:
					validator = new CharacterFilterValidator(filteredCharacters, 
						false, int.MaxValue);
					break;
				case LASTNAME:
					// The second CharacterFilterValidator argument is true here, where FirstName
					// passes false.
					validator = new CharacterFilterValidator(filteredCharacters, 
						true, int.MaxValue);
					break;
				case COMPANY:
					break;
				case TITLE:
					break;
				case PHONENUMBER:
					validator = new PhoneNumberValidator(VCardDataHolder.MAX_PHONE, true);
					break;
				case ADDRESS:
					break;
				case EMAIL:
					validator = new EmailValidator(VCardDataHolder.MAX_EMAIL, true);
					break;
				case WEBPAGE:
					break;
			}
			return validator;
		}
		#endregion

		#region Overridden methods 
		/// <summary>
		/// Gets a value indicating if a specified object is equivalent to this 
		/// instance.
		/// </summary>
		/// <param name="obj">the specified object.</param>
		/// <returns>True if the specified object is equivalent to this instance,
		/// otherwise, false</returns>
		public override bool Equals(object obj)
		{
			VCardDataHolder specifiedObj = obj as VCardDataHolder;
			bool isEqual = true;

			if (specifiedObj != null)
			{
				// Fields are compared one at a time with ordinal string equality, and checks stop
				// having effect after the first difference. This throws if a field on this
				// instance is null.
				if (isEqual && !this.FirstName.Equals(specifiedObj.FirstName))
				{
					isEqual = false;
				}

				if (isEqual && !this.LastName.Equals(specifiedObj.LastName))
				{
					isEqual = false;
				}

				if (isEqual && !this.Company.Equals(specifiedObj.Company))
				{
					isEqual = false;
				}

				if (isEqual && !this.Title.Equals(specifiedObj.Title))
				{
					isEqual = false;
				}

				if (isEqual && !this.PhoneNumber.Equals(specifiedObj.PhoneNumber))
				{
					isEqual = false;
				}

				if (isEqual && !this.Address.Equals(specifiedObj.Address))
				{
					isEqual = false;
				}

				if (isEqual && !this.Email.Equals(specifiedObj.Email))
				{
					isEqual = false;
				}

				if (isEqual && !this.Webpage.Equals(specifiedObj.Webpage))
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
			// The N line follows the vCard order family;given;additional;prefix;suffix, which is
			// why three empty components trail the names. For example, first "Ann" and last "Lee"
			// give "N:Lee;Ann;;;". Line breaks use Environment.NewLine, so they are CRLF on
			// Windows and LF elsewhere.
			return BEGINVCARD + ENDOFLINE +
				"Version:4.0" + ENDOFLINE +
				"N:" + this.LastName + ";" + this.FirstName + ";" + ";" + ";" + ENDOFLINE +
				"ORG:" + this.Company + ";" + ENDOFLINE +
				"TITLE:" + this.Title + ENDOFLINE +
				"TEL:" + this.PhoneNumber + ENDOFLINE +
				"ADR:" + this.Address + ENDOFLINE +
				"EMAIL:" + this.Email + ENDOFLINE +
				"URL:" + this.Webpage + ENDOFLINE +
				ENDVCARD;
		}
		#endregion

		#region events
		public event EventHandler<string> DataHolderChanged;
		#endregion

		#region IDYMOCloneable implementation
		public object Clone()
		{
			// Only the eight text fields are copied. SelectedContact is not carried over to the
			// clone.
			VCardDataHolder cloned = new VCardDataHolder();
			cloned.FirstName = this.FirstName;
			cloned.LastName = this.LastName;
			cloned.Company = this.Company;
			cloned.Title = this.Title;
			cloned.PhoneNumber = this.PhoneNumber;
			cloned.Address = this.Address;
			cloned.Email = this.Email;
			cloned.Webpage = this.Webpage;
			return cloned;
		}
		#endregion

		#region IDYMOXMLSerializable implementation
		public void Serialize(XmlWriter writer)
		{
			// Each field is written as its own element under the holder element, in the order
			// Deserialize expects.
			writer.WriteStartElement(VCARDDATAHOLDER);
			
			writer.WriteElementString(FIRSTNAME, this.FirstName);
			writer.WriteElementString(LASTNAME, this.LastName);
			writer.WriteElementString(COMPANY, this.Company);
			writer.WriteElementString(TITLE, this.Title);
			writer.WriteElementString(PHONENUMBER, this.PhoneNumber);
			writer.WriteElementString(ADDRESS, this.Address);
			writer.WriteElementString(EMAIL, this.Email);
			writer.WriteElementString(WEBPAGE, this.Webpage);
			
			writer.WriteEndElement();
		}

		public void Deserialize(XmlReader reader)
		{
			reader.ReadStartElement(VCARDDATAHOLDER);

			// Elements are read by position, not by name, so this order must match Serialize
			// exactly: FirstName, LastName, Company, Title, PhoneNumber, Address, Email, Webpage.
			// Reordering either method quietly moves values into the wrong fields.
			this.FirstName = reader.ReadElementContentAsString();
			this.LastName = reader.ReadElementContentAsString();
			this.Company = reader.ReadElementContentAsString();
			this.Title = reader.ReadElementContentAsString();
			this.PhoneNumber = reader.ReadElementContentAsString();
			this.Address = reader.ReadElementContentAsString();
			this.Email = reader.ReadElementContentAsString();
			this.Webpage = reader.ReadElementContentAsString();

			reader.ReadEndElement();
		}
		#endregion
	}
}
