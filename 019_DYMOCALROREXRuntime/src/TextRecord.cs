using System;
using System.Collections;
using System.Collections.Generic;

namespace DYMO.CALROREX.Runtime
{
	/// <summary>
	/// A text record containing a collection of data fields organized in a dictionary
	/// where key is a field name and the value is a field value or
	/// a <see cref="TextData"/> instance
	/// </summary>
	public class TextRecord : ITextRecord, IEnumerable<KeyValuePair<string, IText>>
	{
		/// <summary>
		/// Field names are unique; adding an existing name replaces its value.
		/// </summary>
		readonly Dictionary<string, IText> _fields;

		public Dictionary<string, IText> Fields
		{
			get { return _fields; }
		}

		/// <summary>
		/// Text record constructor
		/// </summary>
		public TextRecord() {
			_fields = new Dictionary<string, IText>();
		}
		/// <summary>
		/// Text record constructor specifying a collection of fields alternating between field name 
		/// and field value or <see cref="IText"/> instance
		/// </summary>
		/// <param name="args">Array of field names and values or IText instances</param>
		/// <exception cref="ArgumentNullException">args array cannot be null or empty</exception>
		/// <exception cref="ArgumentException">args array cannot have an odd number of arguments and has to be of string or IText type</exception>
		public TextRecord(params object[] args)
		{
			// An empty array is accepted and gives an empty record.
			if (args == null)
				throw new ArgumentNullException("args");

			// Arguments come as name and value pairs, so an odd count cannot be split, e.g.
			// ("Name", "Bob", "City") throws.
			if ((args.Length) % 2 == 1)
				throw new ArgumentException(Strings.OddNumberOfArgumentsIsUnsupported);

			_fields = new Dictionary<string, IText>();

			for (int i = 0; i < args.Length; i = i + 2)
			{
				string key = args[i] as string;
				// A value may be an IText or a plain string; a string is wrapped in SimpleText
				// without a style.
				IText value = args[i + 1] as IText;
				if (key == null)
				{
					throw new ArgumentException(Strings.WrongArgumentTypes);
				}
				if (value == null)
				{
					string str = args[i + 1] as string;
					if (str == null)
					{
						throw new ArgumentException(Strings.WrongArgumentTypes);
					}
					value = new SimpleText(str, null);
				}
				// A repeated name keeps the last value, e.g. ("A", "1", "A", "2") stores A as "2".
				_fields[key] = value;
			}
		}

		/// <summary>
		/// Add a field with specified field name and value
		/// </summary>
		/// <param name="key">field name</param>
		/// <param name="value">field value</param>
		public void Add(string key, IText value)
		{
			_fields[key] = value;
		}
		/// <summary>
		/// Add a field with specified field name and value
		/// </summary>
		/// <param name="key">field name</param>
		/// <param name="value">field value</param>
		public void Add(string key, string value)
		{
			_fields[key] = new SimpleText(value, null);
		}

	    /// <summary>
	    /// Get an indexed field value from this text record.
	    /// </summary>
	    /// <param name="key">Name of the field to retrieve.</param>
	    /// <returns>Field value or null if field is not in the text record.</returns>
	    public IText this[string key]
	    {
	        get
	        {
	            IText field;
                // A missing key yields null instead of throwing.
                _fields.TryGetValue(key, out field);
	            return field;
	        }
	    }


		IEnumerator<KeyValuePair<string, IText>> IEnumerable<KeyValuePair<string, IText>>.GetEnumerator()
		{
			return _fields.GetEnumerator();
		}

		/// <summary>
		/// The non-generic enumerator hands back the same key and value pairs as the generic one.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return ((IEnumerable<KeyValuePair<string, IText>>)this).GetEnumerator();
		}
	
	}
}
