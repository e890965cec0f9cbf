/*
 * Holds a text font and colour with a hue scale and fit mode, and converts them to and from XML in
 * two ways. Compose and Deserialize use the XmlComposer/XmlRetriever pair and carry only font and
 * colour. The IXmlSerializable methods write a Font element followed by a ForeColor element whose
 * attributes hold the ARGB bytes and the hue scale. setFitmode also pushes the fit mode into the
 * font info's skipCompareFontSize flag.
 */
#region

using System;
using System.Windows.Media;
using System.Xml.Schema;
using System.Xml.Serialization;
using DYMO.Common;

#endregion

namespace DYMO.CALROREX.Runtime
{
  [Serializable]
  [XmlRoot("Attributes")]
  public class TextStyle : IEquatable<TextStyle>, IXmlSerializable, ICloneable
  {
    private const string FontInfoTag = "Font";
    private const string TextColorTag = "ForeColor";
    private const string RootTag = "TextStyle";

    private const string _rootTag = "Attributes";
    private const string _fontTag = "Font";
    private const string _colorTag = "ForeColor";
    private const string _alphaAttr = "Alpha";
    private const string _redAttr = "Red";
    private const string _greenAttr = "Green";
    private const string _blueAttr = "Blue";
    private const string _hueScaleAttr = "HueScale";


    private FontInfo _fontInfo;
    private Color _textColor;
    /// <summary>
    /// Stays 100 when built with the two-argument constructor, through Deserialize, or when read
    /// XML lacks a HueScale attribute.
    /// </summary>
    private int _hueScale = 100;
    /// <summary>
    /// setFitmode reaches the font only when the requested mode differs from this current value.
    /// </summary>
    private TextFitMode fitModeProperty = TextFitMode.ShrinkToFit;

    /// <summary>
    /// Leaves font null, colour at its default and hue scale at 100 until ReadXml fills them.
    /// </summary>
    private TextStyle()
    {
    }

    public TextStyle(FontInfo fontInfo, Color textColor)
    {
      _fontInfo = fontInfo;
      _textColor = textColor;
    }

    public TextStyle(FontInfo fontInfo, Color textColor, int _HueScale)
      : this(fontInfo, textColor)
    {
      HueScale = _HueScale;
    }

    // Read only
    public FontInfo FontInfo
    {
      get { return _fontInfo; }
    }

    // Read only
    public Color TextColor
    {
      get { return _textColor; }
    }
    
    public int HueScale
    {
      get
      {
        return _hueScale;
      }

      set
      {
        _hueScale = value;
      }
    }

    /// <summary>
    /// Compares only font and colour. When both fonts are null only the colours are compared
    /// through Utils.ColorEquals, and a single null font gives false. Hue scale and fit mode play
    /// no part.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is TextStyle))
        return false;

      var textStyle = obj as TextStyle;

      if (_fontInfo != null && textStyle._fontInfo != null)
      {
        return _fontInfo.Equals((obj as TextStyle).FontInfo) && Utils.ColorEquals(_textColor, (obj as TextStyle).TextColor);
      }

      // if one is null then the other must also be null
      if (_fontInfo != null || textStyle._fontInfo != null)
        return false;

      // font info are null
      return Utils.ColorEquals(TextColor, textStyle.TextColor);
    }

    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public object Clone()
    {
      // The font is cloned when present, so a later setFitmode on the copy changes only the copy's
      // font flag.
      var fontInfoClone = FontInfo == null ? null : FontInfo.Clone() as FontInfo;
      var textColorClone = Color.FromArgb(TextColor.A, TextColor.R, TextColor.G, TextColor.B);
      var hueScale = this.HueScale;

      TextStyle textStyle = new TextStyle(fontInfoClone, textColorClone, hueScale);
      // No constructor takes the fit mode, so it is applied afterwards. With ShrinkToFit this does
      // nothing, since the new instance already holds that default.
      textStyle.setFitmode(fitModeProperty);
      return textStyle;
    }

    /// <summary>
    /// Only font and colour are written, under the same tags Deserialize reads. A round trip
    /// therefore resets hue scale to 100 and fit mode to ShrinkToFit.
    /// </summary>
    public static void Compose(TextStyle textStyle, XmlComposer composer)
    {
      composer.Add(FontInfoTag, textStyle.FontInfo);
      composer.Add(TextColorTag, textStyle.TextColor);
    }

    public static TextStyle Deserialize(XmlRetriever retriever)
    {
      var fontInfo = retriever.AsFontInfo(FontInfoTag);

      var textColor = retriever.AsColor(TextColorTag);

      return new TextStyle(fontInfo, textColor);
    }

    /// <summary>
    /// Uses Color.Equals and object.Equals rather than Utils.ColorEquals. Two null fonts count as
    /// equal, and hue scale and fit mode are ignored.
    /// </summary>
    public bool Equals(TextStyle other)
    {
      if (other == null)
        return false;

      // Font and Color only for now
      return other._textColor.Equals(_textColor) && object.Equals(other._fontInfo, _fontInfo);
    }
    public void setFitmode(TextFitMode _fitModeProperty)
    {
      if (fitModeProperty != _fitModeProperty)
      {
        fitModeProperty = _fitModeProperty;
        // AlwaysFit sets the font's skipCompareFontSize, and any other mode clears it.
        _fontInfo.skipCompareFontSize = fitModeProperty == TextFitMode.AlwaysFit;
      }
    }

    public TextFitMode getFitmode()
    {
      return fitModeProperty;
    }
    #region XML Serialize Deserialize methods

    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
      // read the start root tag       
      reader.ReadStartElement(_rootTag);

      // read the text font and its size 
      _fontInfo = XMLSerializationHelpers.Deserialize<FontInfo>(reader);

      // read the color 
      byte alpha = byte.Parse(reader.GetAttribute(_alphaAttr));
      byte red = byte.Parse(reader.GetAttribute(_redAttr));
      byte green = byte.Parse(reader.GetAttribute(_greenAttr));
      byte blue = byte.Parse(reader.GetAttribute(_blueAttr));
      _textColor = Color.FromArgb(alpha, red, green, blue);

      // The HueScale attribute on ForeColor is optional. It is parsed as a 16-bit integer, so a
      // value such as 40000 throws.
      if (AttributeIsTrue(reader, _hueScaleAttr))
      {
        HueScale = Convert.ToInt16(reader.GetAttribute(_hueScaleAttr));
      }

      // read forecolor element 
      reader.Read();

      // read out the closing element of the TextStyle
      reader.ReadEndElement();
    }

    private bool AttributeIsTrue(System.Xml.XmlReader reader, string attr)
    {
            bool result = true;
            if (reader.GetAttribute(_hueScaleAttr) == null)   {result = false;}
            return result;
        }

    /// <summary>
    /// Reads one complete TextStyle element through the shared XML helper.
    /// </summary>
    public static TextStyle ItemFromXml(System.Xml.XmlReader reader)
    {
      return XMLSerializationHelpers.Deserialize<TextStyle>(reader);
    }

    /// <summary>
    /// No root element is written here. The serializer supplies the Attributes root named by
    /// XmlRoot, which ReadXml consumes with ReadStartElement. Font must come before ForeColor
    /// because ReadXml reads them in that order.
    /// </summary>
    public void WriteXml(System.Xml.XmlWriter writer)
    {
      // write the text font and its size       
      XMLSerializationHelpers.Serialize(writer, _fontInfo);

      // write the color       
      writer.WriteStartElement(_colorTag);
      writer.WriteAttributeString(_alphaAttr, _textColor.A.ToString());
      writer.WriteAttributeString(_redAttr, _textColor.R.ToString());
      writer.WriteAttributeString(_greenAttr, _textColor.G.ToString());
      writer.WriteAttributeString(_blueAttr, _textColor.B.ToString());
      // Always written, for example 100 by default, so ReadXml restores it.
      writer.WriteAttributeString(_hueScaleAttr, HueScale.ToString());
      writer.WriteEndElement();
    }

    #endregion
  }
}
