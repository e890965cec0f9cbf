/*
 * Base for named tokens. Subclasses wrap a single Name element inside their own XML root element,
 * and two tokens are equal when their Name strings match.
 */
using DYMO.CrossPlatform.Common.Interfaces;
using System.Xml;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
	public class BaseToken
	{
		protected const string NAME = "Name";
		public string Name { get; set; }

		protected void WriteProperties(XmlWriter writer)
		{
			writer.WriteElementString(NAME, Name);
		}

		protected void ReadProperties(XmlReader reader)
		{
			// Reads the Name element with an empty namespace and moves past it, so the subclass's
			// closing-element read comes next.
			Name = reader.ReadElementContentAsString(NAME, "");
		}

		public override bool Equals(object obj)
		{
			var token = obj as BaseToken;
			var result = false;

			if (token != null)
			{
				result = Name.Equals(token.Name);
			}
			return result;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
