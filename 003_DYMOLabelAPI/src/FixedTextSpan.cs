/*
 * A text span that wraps the properties written and read by TextSpan in its own element,
 * FixedTextSpan, and adds equality and cloning. Serialize and Deserialize surround the base
 * WriteProperties and ReadProperties calls, so the layout inside the element is whatever the base
 * type defines.
 */
using System;
using System.Xml;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
	public class FixedTextSpan : TextSpan, IDYMOCloneable
	{
		public const string FIXEDTEXTSPAN = "FixedTextSpan";

		public FixedTextSpan()
		{
		}

		public FixedTextSpan(ETextFitMode fitMode) : base(fitMode)
		{
		}

		public FixedTextSpan(string text, FontInfo fontinfo, ETextFitMode fitMode = ETextFitMode.None) : base(text, fontinfo, fitMode)
		{
		}

		public FixedTextSpan(string text, string fontName, float fontSize, IDYMOBrush brush, ETextFitMode fitMode = ETextFitMode.None) : base(text, fontName, fontSize, brush, fitMode)
		{
		}

		public override bool Equals(object obj)
		{
			FixedTextSpan inOther = obj as FixedTextSpan;
			if (inOther == null)
			{
				return false;
			}
			// Spans are equal only when text, font information and fit mode all match. The brush
			// is not compared directly here.
			if (Text != inOther.Text)
			{
				return false;
			}
			if (FontInformation.Equals(inOther.FontInformation))
			{
				if (FitMode.Equals(inOther.FitMode))
				{
					return true;
				}
			}
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region Serialization
		public override void Serialize(XmlWriter writer)
		{
			writer.WriteStartElement(FIXEDTEXTSPAN);
			WriteProperties(writer);
			writer.WriteEndElement();
		}

		public override void Deserialize(XmlReader reader)
		{

			reader.ReadStartElement(FIXEDTEXTSPAN);
			ReadProperties(reader);
			reader.ReadEndElement();

		}

		protected override void WriteProperties(XmlWriter writer)
		{
			base.WriteProperties(writer);
		}

		protected override void ReadProperties(XmlReader reader)
		{
			base.ReadProperties(reader);
		}
		#endregion Serialization

		#region IDYMOCloneable Members
		public override object Clone()
		{
			// Font information is cloned so the copy does not share it with the original. The text
			// string is passed as it is.
			var clonedFontInfo = (FontInfo)FontInformation.Clone();
			var clonedTextSpan = new FixedTextSpan(Text, clonedFontInfo, FitMode);
			return clonedTextSpan;
		}

		#endregion

	}
}
