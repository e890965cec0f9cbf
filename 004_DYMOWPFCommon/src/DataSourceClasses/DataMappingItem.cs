/*
 * Defines the items that make up a data mapping: text, static text, data fields and new lines, all
 * sharing one abstract base. Each item hands itself to an IDataMappingVisitor through Visit, so a
 * visitor walks a list of items and gets a typed callback per item. Each item writes itself as one
 * XML element named after its RootTag and reads back the same layout. Static ItemFromXml factories
 * build an empty item with the hidden constructor and then fill it by calling ReadXml. Clone gives
 * a new item whose text or style is cloned rather than shared.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Linq;
using System.Security.Permissions;
using DYMO.Common;
using DYMO.CALROREX.Runtime;


namespace DYMO.WPFCommon.DataSourceClasses
{
    /// <summary>
    /// XmlInclude lets XmlSerializer recognise the four concrete subclasses when a member is typed
    /// as the abstract base.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(DataMappingTextItem))]
    [XmlInclude(typeof(DataMappingStaticTextItem))]
    [XmlInclude(typeof(DataMappingFieldItem))]
    [XmlInclude( typeof(DataMappingNewLineItem))]
    public abstract class DataMappingItem : IDataMappingItem, ICloneable, IXmlSerializable
    {
        /// <summary>
        /// Double dispatch: each subclass calls the visitor method that matches its own type.
        /// </summary>
        public abstract void Visit( IDataMappingVisitor visitor );
        
        public abstract XmlSchema GetSchema();
        public abstract void ReadXml( XmlReader reader );
        public abstract void WriteXml(XmlWriter writer);
        public abstract object Clone();
    }

    [Serializable]
    public class DataMappingTextItem : DataMappingItem, IDataMappingTextItem, ICloneable, IXmlSerializable
    {       
        protected TextData _text;

        /// <summary>
        /// Leaves _text null; it is used by ItemFromXml before ReadXml fills the item, and by Clone
        /// when the source has no text.
        /// </summary>
        protected DataMappingTextItem()
            : base()
        {
        }

		public TextData Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		public static string RootTag = "DataMappingTextItem";

        public DataMappingTextItem( TextData text )
            : base()
        {
            _text = text;
        }

        public override void Visit(IDataMappingVisitor visitor)
        {
            visitor.VisitText(this);
        }

        /// <summary>
        /// Returns null unless the styled text exists and has at least one element (Count() is the
        /// LINQ extension); otherwise it takes the font from the styled text itself.
        /// </summary>
        public FontInfo FontInfo
        {
            get
            {
                FontInfo res = null;
                if( _text != null &&
                    _text.StyledText != null && 
                    _text.StyledText.Count() > 0 )
                {
                    res = _text.StyledText.FontInfo;
                }
                
                return res;
            }
        }


        /// <summary>
        /// Items are equal when their Text values are equal and their fonts match. Two null fonts
        /// count as equal, but a null font on this item never equals a non-null font on the other,
        /// and vice versa.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataMappingTextItem castObject = obj as DataMappingTextItem;
            if( castObject == null )
            {
                return false;
            }
            bool equal = false;
            // first compare for Text content
            if( object.Equals(Text, castObject.Text ) )
            {
                FontInfo fnt1 = null;
                FontInfo fnt2 = null;

                fnt1 = FontInfo;
                fnt2 = castObject.FontInfo;
                if( fnt1 == null && fnt2 == null )
                {
                    // not only content, but also fonts are equal
                    equal = true;
                }
                else if( fnt1 != null && fnt1.Equals(fnt2) )
                {
                    // not only content, but also fonts are equal
                    equal = true;
                }
            }
            return equal;
        }



        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// For input like &lt;DataMappingTextItem&gt;&lt;text
        /// data/&gt;&lt;/DataMappingTextItem&gt;, the loop consumes the one opening tag (depth 1).
        /// TextData then reads its part, and the closing tag is read only if the reader is on an
        /// end element. The loop also skips any further directly nested opening tags with the same
        /// name.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            int readerDepth = 0;
            while( reader.IsStartElement(RootTag ) )
            {
                readerDepth++;
                reader.ReadStartElement(RootTag);
            }
            
            // Replaces any existing text; the reader must now be positioned on the serialized
            // TextData.
            _text = TextData.ItemFromXml(reader);

            if( reader.NodeType == XmlNodeType.EndElement )
            {
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Uses the protected empty constructor, so the result holds only what ReadXml found.
        /// </summary>
        public static DataMappingTextItem ItemFromXml(XmlReader reader)
        {
            DataMappingTextItem res = new DataMappingTextItem();
            res.ReadXml(reader);
            return res;
        }

        /// <summary>
        /// A null Text writes an empty root element, which reads back through ItemFromXml.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(RootTag);
            if( _text != null )
            {
                _text.WriteXml(writer);
            }
            writer.WriteEndElement();
        }


        /// <summary>
        /// Styled text is cloned through its own Clone. Plain text builds a new TextData from the
        /// string, so the copy does not share the TextData instance.
        /// </summary>
        public override object Clone()
        {
            DataMappingTextItem res = null;
            if( Text != null )
            {
                if( Text.StyledText == null )
                {
                    res = new DataMappingTextItem(new TextData(Text.Text));
                }
                else
                {
                    res = new DataMappingTextItem(new TextData(Text.StyledText.Clone() as StyledText));
                }
            }
            else
            {
                res = new DataMappingTextItem();
            }
            return res;
        }


    }


    /// <summary>
    /// Visit is inherited, so visitors receive this item through VisitText, the same as a plain
    /// text item.
    /// </summary>
    [Serializable]
    public class DataMappingStaticTextItem : DataMappingTextItem
    {
        private DataMappingStaticTextItem()
            : base()
        {

        }

        /// <summary>
        /// Hides the base RootTag. Base methods still refer to the base field because static fields
        /// are not virtual, so ReadXml, WriteXml and Clone are repeated here to use this tag and
        /// type.
        /// </summary>
        public static string RootTag = "DataMappingStaticTextItem";

        public DataMappingStaticTextItem( TextData text )
            : base( text )
        {
            
        }

        public override XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Same reading steps as the base class, except that it matches the
        /// DataMappingStaticTextItem opening tags.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            int readerDepth = 0;
            while (reader.IsStartElement(RootTag))
            {
                readerDepth++;
                reader.ReadStartElement(RootTag);
            }

            _text = TextData.ItemFromXml(reader);

            if (reader.NodeType == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
        }

        public static DataMappingStaticTextItem ItemFromXml(XmlReader reader)
        {
            DataMappingStaticTextItem res = new DataMappingStaticTextItem();
            res.ReadXml(reader);
            return res;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(RootTag);
            if (_text != null)
            {
                _text.WriteXml(writer);
            }
            writer.WriteEndElement();
        }


        /// <summary>
        /// Same as the base Clone, but builds DataMappingStaticTextItem instances so the copy keeps
        /// its type.
        /// </summary>
        public override object Clone()
        {
            DataMappingStaticTextItem res = null;
            if (Text != null)
            {
                if (Text.StyledText == null)
                {
                    res = new DataMappingStaticTextItem(new TextData(Text.Text));
                }
                else
                {
                    res = new DataMappingStaticTextItem(new TextData(Text.StyledText.Clone() as StyledText));
                }
            }
            else
            {
                res = new DataMappingStaticTextItem();
            }
            return res;
        }




    }


    [Serializable]
    public class DataMappingNewLineItem: DataMappingItem, IDataMappingNewLineItem, ICloneable
    {
		public static string RootTag = "DataMappingNewLineItem";

        public override void Visit( IDataMappingVisitor visitor )
        {
            visitor.VisitNewLine(this);
        }


        public override XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Consumes only the single opening tag; WriteXml writes an element with no content, so
        /// nothing else has to be read.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            reader.ReadStartElement(RootTag);
        }
        public static DataMappingNewLineItem ItemFromXml(XmlReader reader)
        {
            DataMappingNewLineItem res = new DataMappingNewLineItem();
            res.ReadXml(reader);
            return res;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement( RootTag);
            writer.WriteEndElement();
        }


        /// <summary>
        /// Any new-line item equals any other, since the item carries no data.
        /// </summary>
        public override bool Equals(object obj)
        {
            if( obj == null )
            {
                return false;
            }
            if( obj is DataMappingNewLineItem )
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The item has no state, so a new instance is a full copy.
        /// </summary>
        public override object Clone()
        {
            return new DataMappingNewLineItem();
        }
    }


    [Serializable]
    public class DataMappingFieldItem : DataMappingItem, IDataMappingFieldItem, ICloneable
    {
		public static string RootTag = "DataMappingFieldItem";

        private string _fieldName;
        private TextStyle _fieldStyle;
        /// <summary>
        /// Element name used for the field name by both WriteXml and ReadXml, so both sides must
        /// agree on it.
        /// </summary>
        private string _fieldNameTag = "FieldName";


        private DataMappingFieldItem()
        {

        }

        public DataMappingFieldItem( string fieldName, TextStyle fieldStyle )
        {
            _fieldName = fieldName;
            _fieldStyle = fieldStyle;
        }

        public override void Visit(IDataMappingVisitor visitor)
        {
            visitor.VisitField(this);
        }

		public String FieldName
		{
			get
			{
				return _fieldName;
			}
			set
			{
				_fieldName = value;
			}
		}

		public TextStyle FieldStyle
		{
			get
			{
				return _fieldStyle;
			}
			set
			{
				_fieldStyle = value;
			}
		}




        /// <summary>
        /// A null FieldName or FieldStyle equals only a null one on the other item.
        /// </summary>
        public override bool Equals(object obj)
        {
            DataMappingFieldItem castObject = obj as DataMappingFieldItem;
            if (castObject == null)
            {
                return false;
            }
            bool equal = false;
            if( object.Equals(FieldName, castObject.FieldName) &&
                object.Equals(FieldStyle, castObject.FieldStyle)  )
            {
                equal = true;
            }
            return equal;
        }




        public override int GetHashCode()
        {
            return base.GetHashCode();
        }



        public override XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Unlike the text items, this reads one end element for every opening tag consumed. With a
        /// single wrapper, depth is 1, so it reads FieldName and the style and then exactly one
        /// closing tag.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            int readerDepth = 0;
            while (reader.IsStartElement(RootTag))
            {
                readerDepth++;
                reader.ReadStartElement(RootTag);
            }

            // The order matters: FieldName is read before the style because WriteXml writes them
            // in that order.
            _fieldName = reader.ReadElementString(_fieldNameTag);
            _fieldStyle = TextStyle.ItemFromXml(reader);

            for (int i = 0; i < readerDepth; i++)
            {
                reader.ReadEndElement();
            }
        }

        public static DataMappingFieldItem ItemFromXml(XmlReader reader)
        {
            DataMappingFieldItem res = new DataMappingFieldItem();
            res.ReadXml(reader);
            return res;
        }

        /// <summary>
        /// Writes the root, then the FieldName element, then the style via XMLSerializationHelpers,
        /// then closes the root.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(RootTag);
            writer.WriteElementString(_fieldNameTag, _fieldName);
            XMLSerializationHelpers.Serialize<TextStyle>(writer, _fieldStyle);
            writer.WriteEndElement();
        }


        /// <summary>
        /// FieldName is a string and is copied by reference. The style is cloned only when present,
        /// so a null style stays null on the copy.
        /// </summary>
        public override object Clone()
        {
            DataMappingFieldItem res = new DataMappingFieldItem();
            res.FieldName = FieldName;
            if( FieldStyle != null )
            {
                res.FieldStyle = FieldStyle.Clone() as TextStyle;
            }
            return res;
        }

    }

}
