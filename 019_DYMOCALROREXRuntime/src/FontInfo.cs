/*
 * Describes a font by name, size and a set of style flags. Size is kept internally in 1/96-inch
 * units and converted from and to points where callers or the XML ask for them. From those three
 * values it lazily builds and caches WPF objects: a FontFamily, a Typeface and a frozen
 * TextDecorationCollection. It serialises itself by hand through IXmlSerializable, writing the
 * family, the size in points and four style flags as attributes and reading them back through
 * ReadXml or ItemFromXml. Equality compares name and style, and also size within a small tolerance
 * unless the skip flag is set on both sides.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Linq;

using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
  #region Class FontInfo

  /// <summary>
  /// FontInfo object
  /// </summary>
  [XmlRoot("Font")]
  public class FontInfo : IXmlSerializable, ICloneable
  {
    #region Private constructor

    private string _name;
    private Style _style;
    /// <summary>
    /// Held in 1/96-inch units; SizeInPoints and the XML convert it back to points.
    /// </summary>
    private double _size;
    /// <summary>
    /// Attribute names shared by ReadXml and WriteXml, so both sides agree on the XML layout.
    /// </summary>
    private string _familyTag = "Family";
    private string _boldTag = "Bold";
    private string _italicTag = "Italic";
    private string _underlineTag = "Underline";
    private string _strikeoutTag = "Strikeout";
    private string _sizeTag = "Size";

    /// <summary>
    /// ItemFromXml uses this constructor and then fills every field through ReadXml.
    /// </summary>
    private FontInfo()
    {
    }

    #endregion

    #region Public accessors

    public string Name
    {
      get { return _name; }
    }

    public Style CompositStyle
    {
      get { return _style; }
    }


    public double Size
    {
      get { return _size; }
    }

    #endregion

    #region Constructor


    /// <summary>
    /// Takes the size as given, with no point conversion; the FontFamily is resolved from the name
    /// only when it is first requested.
    /// </summary>
    public FontInfo(string name, double size, Style style)
    {
      _name = name;
      _size = size;
      _style = style;
    }

    public FontInfo(FontFamily family, double size, Style style)
      : this(family, size, style, false)
    {
    }

    public FontInfo(FontFamily family, double size, Style style, Boolean isSizeInPoints)
    {
      // The family is cached right away, and its Source becomes the name used for equality,
      // hashing and XML.
      _name = family.Source;
      _style = style;
      _fontFamily = family;

      if (isSizeInPoints)
      {
        // Converts points to 1/96-inch units: 12 pt gives 12 / 72 * 96 = 16.
        _size = size / 72 * 96;
      }
      else
      {
        _size = size;
      }
    }

    public FontInfo(string name, double size, Style style, Boolean isSizeInPoints)
    {
      _name = name;
      _size = size;
      _style = style;

      if (isSizeInPoints)
      {
        _size = size / 72 * 96;
      }
      else
      {
        _size = size;
      }
    }
    #endregion

    #region Compare, HashCode, ToString

    public override bool Equals(object obj)
    {
      // Reference equality short-cuts the field checks.
      if (this == obj)
        return true;

      FontInfo fontInfo = obj as FontInfo;
      // Both sides must carry the same skip flag. When the flag is set, sizes are not compared;
      // otherwise 16 and 16.00005 count as equal but 16 and 16.001 do not.
      return fontInfo != null
          && _name == fontInfo._name
          && _style == fontInfo._style
          && this.skipCompareFontSize == fontInfo.skipCompareFontSize
          && (this.skipCompareFontSize == true ||
              Math.Abs(_size - fontInfo._size) < 0.0001);
    }

    [NoCoverage]
    public override int GetHashCode()
    {
      // Size does not take part in the hash; only the name and style do.
      return _name.GetHashCode() ^ _style.GetHashCode();
    }

    [NoCoverage]
    public override string ToString()
    {
      return String.Format("{0} {1} {2}", _name, _size, _style);
    }

    #endregion

    #region XML serialization / deserialization

    /// <summary>
    /// Returns "True" or "False", the same text that AttributeIsTrue parses back with bool.Parse;
    /// there is no setter because ReadXml fills the style directly.
    /// </summary>
    [XmlAttribute("IsBold")]
    public string XMLIsBold
    {
      get
      {
        string isBold = "False";
        if ((_style & Style.Bold) == Style.Bold)
        {
          isBold = "True";
        }
        return isBold;
      }
    }

    [XmlIgnore]
    public Boolean IsBold
    {
      get
      {
        return ((_style & Style.Bold) == Style.Bold);
      }
    }

    [XmlAttribute("IsItalic")]
    public string XMLIsItalic
    {
      get
      {
        string isItalic = "False";
        if ((_style & Style.Italic) == Style.Italic)
        {
          isItalic = "True";
        }
        return isItalic;
      }
    }

    [XmlIgnore]
    public Boolean IsItalic
    {
      get
      {
        return ((_style & Style.Italic) == Style.Italic);
      }
    }

    [XmlAttribute("IsUnderline")]
    public string XMLIsUnderline
    {
      get
      {
        string isUnderline = "False";
        if ((_style & Style.Underline) == Style.Underline)
        {
          isUnderline = "True";
        }
        return isUnderline;
      }
    }

    [XmlIgnore]
    public Boolean IsUnderline
    {
      get
      {
        return ((_style & Style.Underline) == Style.Underline);
      }
    }

    [XmlAttribute("IsStrikeout")]
    public string XMLIsStrikeout
    {
      get
      {
        string isStrikeout = "False";
        if ((_style & Style.Strikeout) == Style.Strikeout)
        {
          isStrikeout = "True";
        }
        return isStrikeout;
      }
    }

    #endregion

    /// <summary>
    /// Flags combine with |, so Bold | Italic is 0x03; Outline lives in the style and in IsOutline
    /// but has no XML attribute.
    /// </summary>
    [Flags]
    public enum Style
    {
      None = 0x00,
      Bold = 0x01,
      Italic = 0x02,
      Underline = 0x04,
      Strikeout = 0x08,
      Outline = 0x010
    }

    /// <summary>
    /// When true on both compared objects, Equals ignores size; Clone copies this flag.
    /// </summary>
    bool skipCompareFontSizeProperty = false;
    [XmlIgnore]
    public bool skipCompareFontSize
    {
      get { return skipCompareFontSizeProperty; }
      set { skipCompareFontSizeProperty = value; }
    }

    #region Style accessors

    [XmlIgnore]
    public Boolean IsStrikeout
    {
      get
      {
        return ((_style & Style.Strikeout) == Style.Strikeout);
      }
    }

    public Boolean IsOutline
    {
      get
      {
        return ((_style & Style.Outline) == Style.Outline);
      }
    }

    public double SizeInPoints
    {
      get
      {
        // Inverse of the constructor conversion: 16 units give 16 / 96 * 72 = 12 pt.
        return _size / 96.0 * 72.0;
      }
    }

    #endregion

    #region WPF Font implementation

    public FontStyle FontStyle
    {
      get
      {
        return (_style & Style.Italic) == Style.Italic ? FontStyles.Italic : FontStyles.Normal;
      }

    }

    public FontWeight FontWeight
    {
      get
      {
        return (_style & Style.Bold) == Style.Bold ? FontWeights.Bold : FontWeights.Normal;
      }
    }

    public FontStretch FontStretch
    {
      get
      {
        return FontStretches.Normal;
      }

    }

    private TextDecorationCollection _textDecorations = null;
    public TextDecorationCollection TextDecorations
    {
      get
      {
        // Built on first access from the style at that moment and reused afterwards; Freeze makes
        // the WPF collection read-only.
        if (_textDecorations == null)
        {
          _textDecorations = new TextDecorationCollection();
          if ((_style & Style.Strikeout) == Style.Strikeout)
          {
            _textDecorations.Add(System.Windows.TextDecorations.Strikethrough);
          }
          if ((_style & Style.Underline) == Style.Underline)
          {
            _textDecorations.Add(System.Windows.TextDecorations.Underline);
          }
          _textDecorations.Freeze();
        }

        return _textDecorations;
      }

    }

    #region FontFamilyFromName

    private FontFamily _fontFamily = null;

    public FontFamily FontFamily
    {
      get
      {
        if (_fontFamily == null)
        {
          _fontFamily = GetFontFamilyFromName(_name);
        }

        return _fontFamily;
      }
    }

    #endregion

    #region Typeface

    private Typeface _typeface = null;

    public Typeface Typeface
    {
      get
      {
        if (_typeface == null)
        {
          // Combines the lazily resolved family with italic, bold and normal stretch; underline,
          // strikeout and outline do not reach the typeface.
          _typeface = new System.Windows.Media.Typeface(FontFamily, FontStyle, FontWeight, FontStretch);
        }

        return _typeface;
      }
    }

    #endregion

    #endregion

    #region Cloning

    public object Clone()
    {
      // Passes Size in 1/96-inch units through the constructor that does no point conversion, so
      // the clone keeps the same value; reading FontFamily here resolves the family and hands the
      // same object to the clone.
      FontInfo fi = new FontInfo(FontFamily, Size, CompositStyle);
      fi.skipCompareFontSize = this.skipCompareFontSize;

      return fi;
    }

    #endregion

    #region IXmlSerializable Members

    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    public static FontInfo ItemFromXml(XmlReader reader)
    {
      FontInfo item = new FontInfo();
      item.ReadXml(reader);
      return item;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
      _name = reader.GetAttribute(_familyTag);

      // The Size attribute is in points and is parsed with the common XML number format.
      double sizeInPoints = double.Parse(reader.GetAttribute(_sizeTag), DYMO.Common.XmlSerializer.XmlNumberFormatInfo);
      // Clamps the point size to 1..1638 before converting: 0.5 becomes 1 (about 1.333 units) and
      // 2000 becomes 1638 (2184 units).
      sizeInPoints = Math.Min(1638, Math.Max(1, sizeInPoints));
      _size = sizeInPoints * 96.0 / 72.0;

      // The style is rebuilt from scratch. Each of the four attributes must be present and parse
      // as a boolean, or bool.Parse throws; Outline is never set here.
      _style = FontInfo.Style.None;

      if (AttributeIsTrue(reader, _boldTag))
      {
        _style = _style | Style.Bold;
      }

      if (AttributeIsTrue(reader, _italicTag))
      {
        _style = _style | Style.Italic;
      }

      if (AttributeIsTrue(reader, _underlineTag))
      {
        _style = _style | Style.Underline;
      }

      if (AttributeIsTrue(reader, _strikeoutTag))
      {
        _style = _style | Style.Strikeout;
      }

      // Advances past the element so the caller's reader continues after this font.
      reader.Read();
    }

    private Boolean AttributeIsTrue(System.Xml.XmlReader reader, string attr)
    {
      Boolean retVal = false;
      retVal = bool.Parse(reader.GetAttribute(attr));

      return retVal;
    }

    public void WriteXml(XmlWriter writer)
    {
      writer.WriteAttributeString(_familyTag, _name);
      // Size is written in points, matching what ReadXml expects, so 16 units are written as 12.
      writer.WriteAttributeString(_sizeTag, SizeInPoints.ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));

      writer.WriteAttributeString(_boldTag, XMLIsBold);
      writer.WriteAttributeString(_italicTag, XMLIsItalic);
      writer.WriteAttributeString(_underlineTag, XMLIsUnderline);
      writer.WriteAttributeString(_strikeoutTag, XMLIsStrikeout);
    }


    #endregion

    #region FontName

    private FontFamily GetFontFamilyFromName(string name)
    {
      // Names starting with ./# are treated as fonts embedded in the font library assembly and
      // resolved against its pack URI; any other name is looked up as an installed family.
      if (name.StartsWith("./#"))
      {
        string fontLibURI = "pack://application:,,,/" + "DYMO.FontLibrary" + ";"
                            + "Component" + "/";
        return new System.Windows.Media.FontFamily(new Uri(fontLibURI), name);
      }
      else
      {
        return new System.Windows.Media.FontFamily(name);
      }
    }

    #endregion

  }

  #endregion
}
