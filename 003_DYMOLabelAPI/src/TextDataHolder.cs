using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.MVVM;
using DYMO.LabelAPI.Interfaces;
using System;
using System.Xml;

namespace DYMO.LabelAPI
{
	public class TextDataHolder : BasePropertyNotify, IDataHolder, IDYMOCloneable, IDYMOXMLSerializable
	{
		#region constants
		public const int MAX_CHARS = 1000;
		public const string TEXT_HOLDER_NAME = "TextDataHolder";
		public const string VALUE = "Value";
		#endregion

		#region private members
		private string _value = "";
		#endregion

		#region constructors
		/// <summary>
		/// Creates a new TextDataHolder
		/// </summary>
		public TextDataHolder()
		{
			// A new holder starts with nonempty sample text rather than the empty field
			// initializer, so IsValid is true right after construction.
			_value = "123456789";
		}
		#endregion

		#region public properties
		/// <summary>
		/// Gets or sets the text value for the object.
		/// </summary>
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
				// Only IsValid is raised here, not "Value", so bindings to Value itself get no
				// PropertyChanged from this setter.
				OnPropertyChanged("IsValid");
				if (DataHolderChanged != null)
				{
					DataHolderChanged(this, VALUE);
				}
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Gets a value indicating if a specified object is equivalent to this 
		/// instance.
		/// </summary>
		/// <param name="obj">the specified object.</param>
		/// <returns>True if the specified object is equivalent to this instance,
		/// otherwise, false</returns>
		public override bool Equals(object obj)
		{
			TextDataHolder specifiedObj = obj as TextDataHolder;
			bool isEqual = true;

			if (specifiedObj != null)
			{
				// Uses string.Equals, an ordinal, case-sensitive comparison. It throws if this
				// instance's Value is null.
				if (isEqual && !this.Value.Equals(specifiedObj.Value))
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
			return this.Value;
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
			
			/* There are no properties in the TextObject that need validation.*/
			return validator;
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
				return notNulLValidator.Validate(this.Value) == null;
			}
		}
		#endregion
		#region events
		public event EventHandler<string> DataHolderChanged;
		#endregion

		#region IDYMOCloneable implementation
		public object Clone()
		{
			TextDataHolder cloned = new TextDataHolder();
			// Assigning through the setter raises change notifications on the new instance, which
			// has no subscribers yet.
			cloned.Value = Value;
			return cloned;
		}
		#endregion

		#region IDYMOXMLSerializable implementation
		public void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(TEXT_HOLDER_NAME);

			writer.WriteElementString(VALUE, Value); //value

			writer.WriteEndElement();
		}

		public void Deserialize(XmlReader reader)
		{
			reader.ReadStartElement(TEXT_HOLDER_NAME);

			// Reads the Value element by name with no namespace. It goes through the setter so
			// IsValid and DataHolderChanged listeners see the loaded text.
			this.Value = reader.ReadElementContentAsString(VALUE, "");

			reader.ReadEndElement();
		}
		#endregion
	}
}
