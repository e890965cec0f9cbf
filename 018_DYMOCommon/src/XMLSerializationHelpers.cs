/*
 * Wraps XmlSerializer to write objects to an XmlWriter, a file, a memory stream or a string, and
 * to read them back from a file, a stream, an XmlReader or a string. Each write path passes a
 * namespace set holding only an empty prefix, so the root element carries no xmlns:xsi or
 * xmlns:xsd declarations. CloneSerialize chains the memory-stream writer and the stream reader to
 * copy an object through its XML form.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace DYMO.Common
{
	public static class XMLSerializationHelpers
	{
		public static void Serialize<T>(XmlWriter writer, T value)
		{
			System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(typeof(T));
            XmlSerializerNamespaces emptyNamepsaces = new XmlSerializerNamespaces();
            emptyNamepsaces.Add(string.Empty, string.Empty);
            s.Serialize(writer, value, emptyNamepsaces);
		}

		public static void Serialize<T>(string fileName, T value)
		{
			System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(typeof(T));

			// FileMode.Create overwrites an existing file or creates a new one.
			using (Stream stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
			{
                XmlSerializerNamespaces emptyNamepsaces = new XmlSerializerNamespaces();
                emptyNamepsaces.Add(string.Empty, string.Empty);
                s.Serialize(stream, value, emptyNamepsaces);

				stream.Close();
			}
		}

		/// <summary>
		/// The returned stream is left positioned at its end and belongs to the caller, who must
		/// set Position to 0 before reading and must dispose it.
		/// </summary>
		public static MemoryStream Serialize<T>(T value)
		{
			System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(typeof(T));
			MemoryStream mStream = new MemoryStream();

            XmlSerializerNamespaces emptyNamepsaces = new XmlSerializerNamespaces();
            emptyNamepsaces.Add(string.Empty, string.Empty);
            s.Serialize(mStream, value, emptyNamepsaces);

			return mStream;
		}

	    public static void SerializeType(XmlWriter writer, object value)
	    {
            // Uses the runtime type of value rather than a generic parameter, so a derived object
            // serializes as its own type. A null value throws at GetType.
            System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(value.GetType());
            XmlSerializerNamespaces emptyNamepsaces = new XmlSerializerNamespaces();
            emptyNamepsaces.Add(string.Empty, string.Empty);
            s.Serialize(writer, value, emptyNamepsaces);
	    }

		public static T CloneSerialize<T>(T value)
		{
			T obj = default(T);
            MemoryStream mStream = null;
			try
			{
				// The stream must be rewound because Serialize leaves it at its end. The copy
				// holds only what XmlSerializer writes and reads back, such as public read/write
				// members.
				mStream = Serialize(value);
				mStream.Position = 0L;
				obj = Deserialize<T>(mStream);
			}
            finally
            {
                if (mStream != null)
                {
                    mStream.Dispose();
                }
            }
			return obj;
		}

		public static string SerializeToString<T>(T value)
		{
            string xmlDescription = "";

			System.Xml.Serialization.XmlSerializer s = new System.Xml.Serialization.XmlSerializer(typeof(T));
            XmlSerializerNamespaces emptyNamepsaces = new XmlSerializerNamespaces();
            emptyNamepsaces.Add(string.Empty, string.Empty);
			using (Stream stream = new MemoryStream())
			{
                s.Serialize(stream, value, emptyNamepsaces);
				// Rewinds so ReadToEnd returns the whole document from its first byte.
				stream.Position = 0L;

				StreamReader reader = new StreamReader(stream);
                xmlDescription = reader.ReadToEnd();
			}

            return xmlDescription;
		}

		public static T Deserialize<T>(string fileName)
		{
			T t;

			System.Xml.Serialization.XmlSerializer d = new System.Xml.Serialization.XmlSerializer(typeof(T));

			using (Stream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
			{
				t = (T)d.Deserialize(stream);
			}
			return t;
		}

		public static T Deserialize<T>(Stream mStream)
		{
			T t;

			System.Xml.Serialization.XmlSerializer d = new System.Xml.Serialization.XmlSerializer(typeof(T));

			// Reads from the stream's current position and leaves the stream open, so rewinding
			// and disposal stay with the caller.
			t = (T)d.Deserialize(mStream);

			return t;
		}

        public static T Deserialize<T>(XmlReader reader)
        {
            System.Xml.Serialization.XmlSerializer d = new System.Xml.Serialization.XmlSerializer(typeof(T));

            return (T)d.Deserialize(reader);
        }

		public static T DeserializeFromString<T>(string xml)
		{
			System.Xml.Serialization.XmlSerializer d = new System.Xml.Serialization.XmlSerializer(typeof(T));
			
			StringReader stringReader = new StringReader(xml);

			// XmlSerializer throws InvalidOperationException when the XML does not match T.
			T result = (T)(d.Deserialize(stringReader));

			stringReader.Close();
			return result;
		}
	}
}
