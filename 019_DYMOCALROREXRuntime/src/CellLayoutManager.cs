/*
 * Describes a label's layout as a tree of cells, where each cell holds either one label object or
 * a row or column of subcells, and turns that tree into pixel rectangles with a measure pass
 * followed by an arrange pass. DoLayout works on a copy of the root cell. MeasureCell walks the
 * copy bottom-up to store each cell's DesiredSize, then ArrangeCell walks it top-down to assign
 * CellBounds and ObjectBounds. Cells persist through two XML paths, XmlComposer/XmlRetriever and
 * XmlWriter/XmlReader, which keep measurements in twips on disk and in pixels in memory. Any
 * change to a cell property, a subcell list or a label object bubbles up to the root through the
 * CellChanged event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows;
using System.Xml;
using System.Windows.Media;
using System.Xml.Schema;
using DYMO.Common;
using XmlSerializer = System.Xml.Serialization.XmlSerializer;

namespace DYMO.CALROREX.Runtime
{
	/// <summary>
	/// Root of the cell tree. It owns a single root Cell and drives layout, cloning, equality and
	/// XML persistence of that tree.
	/// </summary>
	[Serializable()]
	[XmlRoot("RootCell")]
	public class CellLayoutManager : IXmlSerializable
	{
		#region Enums
		/// <summary>
		/// Direction in which a cell stacks its subcells. The parent's value also decides which
		/// axis a child's Length and LengthMode apply to: width for Horizontal, height for
		/// Vertical.
		/// </summary>
		public enum Orientation
		{
			Horizontal,
			Vertical,
		}

		/// <summary>
		/// Auto sizes a cell from its content, Fixed uses Length in pixels, and Star treats Length
		/// as a weight for sharing the space left over by Fixed and Auto siblings.
		/// </summary>
		public enum LengthMode
		{
			Auto,
			Fixed,
			Star,
		}

		/// <summary>
		/// Tells CellChanged listeners whether a cell's own values changed or its subcell list did.
		/// </summary>
		public enum CellChangeType
		{
			Property,
			Subcell,
		}
		#endregion

		#region Tags & attributes

		/// <summary>
		/// XML element name of the root cell. The XmlComposer writer and the XmlRetriever reader
		/// both use it, so they stay in step.
		/// </summary>
		private static class Tags
		{
			#region Members
			internal const string RootCell = "RootCell";
			#endregion
		}

		#endregion

		#region Members
		#region public members
		/// <summary>
		/// Payload of Cell.CellChanged. Parents forward the same change type upward, so the root
		/// sees the kind of change that happened deep in the tree.
		/// </summary>
		public class CellChangedEventArgs
		{
			public CellChangeType CellChangeType { get; private set; }

			public CellChangedEventArgs(CellChangeType type)
			{
				CellChangeType = type;
			}
		}
		#endregion
		#endregion

		#region Properties

		public Cell RootCell
		{
			get { return _rootCell; }
		}
		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// One node of the layout tree. Once loaded from XML, a cell has either a LabelObject or
		/// subcells, never both, because InitObject skips the object when a Subcells element
		/// exists. The layout pass writes its results into DesiredSize, CellBounds and
		/// ObjectBounds.
		/// </summary>
		public class Cell : ICloneable, IEquatable<Cell>, IXmlSerializable
		{
			#region Attributes & Tags

			private static class Tags
			{
				#region Members
				internal const string Length = "Length";
				internal const string LengthMode = "LengthMode";
				internal const string ObjectMargin = "ObjectMargin";
				internal const string SubcellsOrientation = "SubcellsOrientation";
				internal const string Subcells = "Subcells";
				internal const string Cell = "Cell";

				internal const string BorderWidth = "BorderWidth";
				internal const string BorderStyle = "BorderStyle";
				internal const string BorderColor = "BorderColor";
				#endregion
			}

			private static class Attrs
			{
				internal const string Id = "Id";
				internal const string RefId = "RefId";
			}
			#endregion

			#region Serialization helpers

			#region Serialization info

			/// <summary>
			/// Links one label object to the id and XML element it was written to or read from, so
			/// later cells can refer to the same object instead of storing a second copy.
			/// </summary>
			[NoCoverageAttribute]
			private class ObjectSerializationInfo
			{
				private readonly int _id;
				private readonly LabelObject _labelObject;
				private readonly XmlElement _objectElement;

				public int Id
				{
					get { return _id; }
				}

				public LabelObject LabelObject
				{
					get { return _labelObject; }
				}

				public XmlElement ObjectElement
				{
					get { return _objectElement; }
				}

				public ObjectSerializationInfo(int id, LabelObject labelObject, XmlElement xmlElement)
				{
					_id = id;
					_labelObject = labelObject;
					_objectElement = xmlElement;
				}
			}
			#endregion

			#region ObjectSerializationHelper

			/// <summary>
			/// Per-tree registry of label objects met so far during one save or load. It lets a
			/// label object shared by several cells round-trip as a single instance.
			/// </summary>
			private class ObjectSerializationHelper
			{
				private readonly List<ObjectSerializationInfo> _serializationInfos;

				public ObjectSerializationHelper()
				{
					_serializationInfos = new List<ObjectSerializationInfo>();
				}

				/// <summary>
				/// Ids come from the current count, so objects get 0, 1, 2 and so on in the order
				/// they are first serialized.
				/// </summary>
				public void Add(LabelObject obj, XmlElement element)
				{
					Add(_serializationInfos.Count, obj, element);
				}

				public void Add(int id, LabelObject obj, XmlElement element)
				{
					_serializationInfos.Add(new ObjectSerializationInfo(id, obj, element));
				}

				/// <summary>
				/// Matches by reference, not by Equals, so two distinct but equal objects are each
				/// written out in full.
				/// </summary>
				public ObjectSerializationInfo Find(LabelObject obj)
				{
					return _serializationInfos.Find(si => ReferenceEquals(si.LabelObject, obj));
				}

				public ObjectSerializationInfo Find(int id)
				{
					return _serializationInfos.Find(si => si.Id == id);
				}
			}
			#endregion

			#endregion

			#region Constructors
			/// <summary>
			/// LabelObject is null here, so InitHandlers only hooks the empty subcell collection.
			/// </summary>
			public Cell()
			{
				_subcells = new ObservableCollection<Cell>();

				InitHandlers();
			}

			public Cell(Orientation cellsPlacement, LengthMode lengthType, double length, LabelObject labelObject)
			{
				_subcells = new ObservableCollection<Cell>();
				_subcellsOrientation = cellsPlacement;
				_lengthMode = lengthType;
				_length = length;
				_labelObject = labelObject;

				InitHandlers();
			}

			/// <summary>
			/// A negative border width throws ArgumentException before any field is assigned.
			/// Subcells are added before InitHandlers runs, so the collection handler has not
			/// subscribed to them yet.
			/// </summary>
			public Cell(IEnumerable<Cell> subcells, Orientation cellsPlacement, LengthMode lengthType, double length,
				LabelObject widget, Thickness widgetMargins, double borderWidth, DashStyle borderStyle, Color borderColor)
			{
				Validate(borderWidth);
				_subcells = new ObservableCollection<Cell>();
				if (subcells != null)
					foreach (Cell cell in subcells)
						Subcells.Add(cell);
				_subcellsOrientation = cellsPlacement;
				_lengthMode = lengthType;
				_length = length;
				_labelObject = widget;
				_objectMargin = widgetMargins;
				_borderWidth = borderWidth;
				_borderStyle = borderStyle;
				_borderColor = borderColor;

				InitHandlers();
			}

			/// <summary>
			/// Hooks the subcell collection so that adding or removing children hooks their
			/// CellChanged events, and forwards label object property changes as Property changes.
			/// </summary>
			private void InitHandlers()
			{
				if (Subcells != null)
				{
					Subcells.CollectionChanged += Subcells_CollectionChanged;
				}

				if (LabelObject != null)
				{
					LabelObject.PropertyChanged += _labelObject_PropertyChanged;  
				}
			}

			/// <summary>
			/// First removes this handler from every current subcell, then adds it back. A subcell
			/// that was already hooked therefore keeps a single subscription after each collection
			/// change.
			/// </summary>
			void Subcells_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
			{
				if (Subcells != null)
				{
					foreach (Cell subcell in Subcells)
						subcell.CellChanged -= subCell_CellChanged;

					foreach (Cell subcell in Subcells)
						subcell.CellChanged += subCell_CellChanged;
				}

				OnCellChanged(CellChangeType.Subcell);
			}

			/// <summary>
			/// Relays a child's change unchanged, which lets notifications climb level by level to
			/// the root.
			/// </summary>
			void subCell_CellChanged(object sender, CellChangedEventArgs args)
			{
				OnCellChanged(args.CellChangeType);
			}

			void _labelObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
			{
				OnCellChanged(CellChangeType.Property);
			}

			private static void Validate(double borderWidth)
			{
				if (borderWidth < 0)
				{
					throw new ArgumentException(Strings.CellLayoutManager_InvalidBorderWidth);
				}
			}

			/// <summary>
			/// Entry point for loading a whole tree. It creates the ObjectSerializationHelper that
			/// all descendants share, so RefId values resolve across the entire tree.
			/// </summary>
			internal Cell(XmlRetriever xmlRetriever)
			{
				_subcells = new ObservableCollection<Cell>();
				Init(xmlRetriever, new ObjectSerializationHelper());

				InitHandlers();
			}

			/// <summary>
			/// Used for child cells. It takes the parent's helper so ids registered in earlier
			/// branches can be found.
			/// </summary>
			private Cell(XmlRetriever xmlRetriever, ObjectSerializationHelper serializationHelper)
			{
				_subcells = new ObservableCollection<Cell>();
				Init(xmlRetriever, serializationHelper);
			}

			/// <summary>
			/// Properties are read first. The object comes next so its Id is registered before any
			/// later subcell needs it, and handlers are attached only after all state is loaded.
			/// </summary>
			private void Init(XmlRetriever xmlRetriever, ObjectSerializationHelper serializationHelper)
			{
				InitProps(xmlRetriever);
				InitObject(xmlRetriever, serializationHelper);
				InitSubcells(xmlRetriever, serializationHelper);

				InitHandlers();
			}

			private void InitSubcells(XmlRetriever xmlRetriever, ObjectSerializationHelper serializationHelper)
			{
				// A cell with no Subcells element is a leaf. Its orientation is then left at the
				// default, Horizontal.
				XmlElement subcellsElement = xmlRetriever.Root[Tags.Subcells];
				if (subcellsElement == null)
				{
					return;
				}

				_subcellsOrientation = xmlRetriever.AsEnum<Orientation>(Tags.SubcellsOrientation);

				// Starts at the first Cell child and then visits every following element sibling.
				// Text and comment nodes are skipped by the XmlElement cast.
				for (XmlNode childNode = subcellsElement[Tags.Cell]; childNode != null; childNode = childNode.NextSibling)
				{
					XmlElement childElement = childNode as XmlElement;
					if (childElement != null)
                    { 
						_subcells.Add(new Cell(new XmlRetriever(childElement, xmlRetriever), serializationHelper));
                    }
				}
			}

			private void InitObject(XmlRetriever xmlRetriever, ObjectSerializationHelper serializationHelper)
			{
				// Only leaf cells carry an object. The object must be the first child element,
				// which is why SerializeObject writes it before any other element.
				if (xmlRetriever.Root[Tags.Subcells] != null)
				{
					return;
				}

				XmlElement objectElement = XmlRetriever.FirstChildElement(xmlRetriever.Root);
				// Margins are stored in twips and read as pixels. A missing ObjectMargin element
				// means zero margins.
				_objectMargin = xmlRetriever.AsThickness(Tags.ObjectMargin, new Thickness(0, 0, 0, 0)).ToPixels(Consts.DipsPerInch, Consts.DipsPerInch);

				string refObjIdString = objectElement.GetAttribute(Attrs.RefId);
				if (string.IsNullOrEmpty(refObjIdString))
				{
					// Builds the label object from the element's tag name. An Id attribute means
					// later cells point to this same instance through RefId.
					_labelObject = LabelSerializationFactory<LabelObject>.Create(objectElement.Name, new XmlRetriever(objectElement, xmlRetriever));
					string objectIdString = objectElement.GetAttribute(Attrs.Id);
					if (!string.IsNullOrEmpty(objectIdString))
					{
						serializationHelper.Add(int.Parse(objectIdString, xmlRetriever.NumberFormatProvider),
							_labelObject, objectElement);
					}
				}
				else
				{
					// A RefId must match an Id loaded earlier in this tree. Otherwise loading
					// fails with CalrorexRuntimeException.
					ObjectSerializationInfo info = serializationHelper.Find(int.Parse(refObjIdString, xmlRetriever.NumberFormatProvider));
					if (info == null)
					{
						throw new CalrorexRuntimeException(String.Format(Strings.UnableToDeserializeWidget_InvalidRefId, refObjIdString),
																		ExceptionId.UnableToDeserializeWidget_InvalidRefId);
					}
					_labelObject = info.LabelObject;
				}
			}

			private void InitProps(XmlRetriever xmlRetriever)
			{
                // A Star length is a unitless weight and is kept as written. Fixed and Auto
                // lengths are twips converted to pixels.
                _lengthMode = xmlRetriever.AsEnum<LengthMode>(Tags.LengthMode);
				if(_lengthMode == LengthMode.Star)
				{
					_length = xmlRetriever.AsDouble(Tags.Length);
				}
				else
				{
					_length = xmlRetriever.AsDouble(Tags.Length).ToPixels(Consts.DipsPerInch);
				}
				
				// Missing border elements fall back to no border width, a solid style and black.
				_borderWidth = xmlRetriever.AsDouble(Tags.BorderWidth, 0).ToPixels(Consts.DipsPerInch);
				_borderStyle = xmlRetriever.AsEnum(Tags.BorderStyle, DashStyle.Solid);
				_borderColor = xmlRetriever.AsColor(Tags.BorderColor, Colors.Black);
			}
			#endregion

			#region ICloneable Members

			/// <summary>
			/// Deep copy: label objects are cloned too, so the copy shares nothing with this tree.
			/// </summary>
			public object Clone()
			{
				return Copy(true);
			}

			/// <summary>
			/// With clonePrintWidget false, the copy reuses this cell's label object instance. The
			/// copy's handler is then removed so edits to that shared object raise no events on the
			/// copy. Subcells are added one by one so the collection handler hooks each copied
			/// child.
			/// </summary>
			internal Cell Copy(bool clonePrintWidget)
			{
				Cell cell = new Cell(null, _subcellsOrientation, _lengthMode, _length, _labelObject,
							_objectMargin, _borderWidth, _borderStyle, _borderColor);

				if (cell.LabelObject != null)
				{
					if (clonePrintWidget)
					{
						// Assigning through the property unhooks the original object and hooks the
						// clone.
						cell.LabelObject = cell.LabelObject.Clone() as LabelObject;
					}
					else
					{
						cell.LabelObject.PropertyChanged -= cell._labelObject_PropertyChanged;
					}
				}
				foreach (Cell subcell in Subcells)
				{
					cell.Subcells.Add(subcell.Copy(clonePrintWidget));
				}

				return cell;
			}
			#endregion

			#region IEquatable Members

			/// <summary>
			/// Compares only persisted state: orientation, length, margin, border and label object,
			/// then the subcells pairwise in order. DesiredSize and the layout bounds are ignored.
			/// </summary>
			public bool Equals(Cell other)
			{
				//if same object
				if (ReferenceEquals(this, other))
					return true;

				//if null
				if (other == null)
					return false;

				if (_subcellsOrientation != other._subcellsOrientation ||
					_lengthMode != other._lengthMode ||
					_length != other._length ||
					_objectMargin != other._objectMargin ||
					_borderWidth != other._borderWidth ||
					_borderStyle != other._borderStyle ||
					!Utils.ColorEquals(_borderColor, other._borderColor))
				{
					return false;
				}
				if (_labelObject == null &&
						other.LabelObject != null)
				{
					return false;
				}
				if (_labelObject != null &&
						false == _labelObject.Equals(other._labelObject))
				{
					return false;
				}
				if (_subcells.Count != other._subcells.Count)
				{
					return false;
				}
				for (int i = 0; i < _subcells.Count; ++i)
					if (false == _subcells[i].Equals(other._subcells[i]))
					{
						return false;
					}

				return true;
			}

			#endregion

			#region IXmlSerializable Members

			/// <summary>
			/// Saves this cell as the root of a subtree, with a fresh object registry shared by all
			/// its descendants.
			/// </summary>
			public void Serialize(XmlComposer xmlComposer)
			{
				Serialize(xmlComposer, new ObjectSerializationHelper());
			}

			private void Serialize(XmlComposer xmlComposer, ObjectSerializationHelper objectSerializationHelper)
			{
				// The object must come first because InitObject reads the first child element as
				// the object.
				SerializeObject(xmlComposer, objectSerializationHelper);
				SerializeProps(xmlComposer);
				SerializeSubcells(xmlComposer, objectSerializationHelper);
			}

			private void SerializeSubcells(XmlComposer xmlComposer, ObjectSerializationHelper objectSerializationHelper)
			{
				// A cell with an object writes no subcells or orientation, which mirrors
				// InitObject skipping the object when subcells exist.
				if (LabelObject != null)
				{
					return;
				}

				xmlComposer.Add(Tags.SubcellsOrientation, SubcellsOrientation.ToString());

				XmlComposer subcellsComposer = new XmlComposer(xmlComposer.Add(Tags.Subcells), xmlComposer);
				foreach (Cell subcell in _subcells)
				{
					subcell.Serialize(new XmlComposer(subcellsComposer.Add(Tags.Cell), subcellsComposer), objectSerializationHelper);
				}
			}

			private void SerializeObject(XmlComposer xmlComposer, ObjectSerializationHelper objectSerializationHelper)
			{
				if (LabelObject == null)
				{
					return;
				}

				// When the object was already written by an earlier cell, only an empty element
				// with RefId is written. The first element then receives an Id attribute, so only
				// objects used more than once carry Id. Because writing and reading both visit
				// cells depth-first, the Id always comes before its RefId.
				XmlElement objectElement = xmlComposer.Add(LabelSerializationFactory<LabelObject>.GetTagName(LabelObject.GetType()));

				ObjectSerializationInfo info = objectSerializationHelper.Find(_labelObject);
				if (info != null)
				{
					objectElement.SetAttribute(Attrs.RefId, info.Id.ToString());
					info.ObjectElement.SetAttribute(Attrs.Id, info.Id.ToString());
				}
				else
				{
					objectSerializationHelper.Add(_labelObject, objectElement);
					_labelObject.Serialize(new XmlComposer(objectElement, xmlComposer));
				}
				xmlComposer.Add(Tags.ObjectMargin,
					_objectMargin.ToTwips(Consts.DipsPerInch, Consts.DipsPerInch));
			}

			private void SerializeProps(XmlComposer xmlComposer)
			{
				// Star weights are written as they are. Other lengths are converted from pixels to
				// twips to match InitProps.
				if (LengthMode == LengthMode.Star)
				{
					xmlComposer.Add(Tags.Length, Length);
				}
				else
				{
					xmlComposer.Add(Tags.Length, Length.ToTwips(Consts.DipsPerInch));
				}

				xmlComposer.Add(Tags.LengthMode, LengthMode.ToString());
				xmlComposer.Add(Tags.BorderWidth, _borderWidth.ToTwips(Consts.DipsPerInch));
				xmlComposer.Add(Tags.BorderStyle, _borderStyle.ToString());
				xmlComposer.Add(Tags.BorderColor, _borderColor);
			}

			/// <summary>
			/// XmlWriter form of a cell. Elements are written in a fixed order because
			/// DeserializeCell reads them in that same sequence by name. Margins are written only
			/// when they are not all zero, and orientation and subcells are written only for cells
			/// without an object.
			/// </summary>
			public static void SerializeCell(XmlWriter writer, Cell cell)
			{
				if (cell.LabelObject != null)
				{
					XMLSerializationHelpers.SerializeType(writer, cell.LabelObject);
				}
				if (!cell.ObjectMargin.Equals(new Thickness()))
				{
					writer.WriteStartElement(Tags.ObjectMargin);
					writer.WriteAttributeString("Left", cell.ObjectMargin.ToTwips(Consts.DipsPerInch, Consts.DipsPerInch).Left.ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
					writer.WriteAttributeString("Top", cell.ObjectMargin.ToTwips(Consts.DipsPerInch, Consts.DipsPerInch).Top.ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
					writer.WriteAttributeString("Right", cell.ObjectMargin.ToTwips(Consts.DipsPerInch, Consts.DipsPerInch).Right.ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
					writer.WriteAttributeString("Bottom", cell.ObjectMargin.ToTwips(Consts.DipsPerInch, Consts.DipsPerInch).Bottom.ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
					writer.WriteEndElement();
				}
				writer.WriteElementString(Tags.Length, cell.Length.ToTwips(Consts.DipsPerInch).ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
				writer.WriteElementString(Tags.LengthMode, cell.LengthMode.ToString());
				writer.WriteElementString(Tags.BorderWidth, cell._borderWidth.ToTwips(Consts.DipsPerInch).ToString(DYMO.Common.XmlSerializer.XmlNumberFormatInfo));
				writer.WriteElementString(Tags.BorderStyle, cell.BorderStyle.ToString());
				writer.WriteStartElement(Tags.BorderColor);
				writer.WriteAttributeString("Alpha", cell.BorderColor.A.ToString());
				writer.WriteAttributeString("Red", cell.BorderColor.R.ToString());
				writer.WriteAttributeString("Green", cell.BorderColor.G.ToString());
				writer.WriteAttributeString("Blue", cell.BorderColor.B.ToString());
				writer.WriteEndElement();
				if (cell.LabelObject == null)
				{
					writer.WriteElementString(Tags.SubcellsOrientation, cell.SubcellsOrientation.ToString());
					writer.WriteStartElement(Tags.Subcells);
					foreach (Cell subcell in cell.Subcells)
					{
						XMLSerializationHelpers.Serialize<Cell>(writer, subcell);
					}
					writer.WriteEndElement();
				}
			}

			/// <summary>
			/// Reads a cell element in the order SerializeCell writes it. Each optional element is
			/// consumed only when it is the current node, so an absent element keeps the cell's
			/// existing value.
			/// </summary>
			public static void DeserializeCell(Cell cell, XmlReader reader, string rootName = Tags.Cell)
			{
				reader.ReadStartElement(rootName);
				// Returns null without moving the reader when the current element is not a known
				// object type. Reading then continues with the margin check.
				cell.LabelObject = DeserializeLabelObject(reader);

				if (reader.Name.Equals(Tags.ObjectMargin))
				{
					double left = double.Parse(reader.GetAttribute("Left"), DYMO.Common.XmlSerializer.XmlNumberFormatInfo);
					double top = double.Parse(reader.GetAttribute("Top"), DYMO.Common.XmlSerializer.XmlNumberFormatInfo);
					double right = double.Parse(reader.GetAttribute("Right"), DYMO.Common.XmlSerializer.XmlNumberFormatInfo);
					double bottom = double.Parse(reader.GetAttribute("Bottom"), DYMO.Common.XmlSerializer.XmlNumberFormatInfo);
					Thickness thick = new Thickness(left, top, right, bottom);
					// Reading the empty element's content moves the reader past it to the next
					// sibling.
					reader.ReadElementContentAsString();
					cell._objectMargin = thick.ToPixels(Consts.DipsPerInch, Consts.DipsPerInch);
				}
				if (reader.Name.Equals(Tags.Length))
					cell._length = (reader.ReadElementContentAsDouble()).ToPixels(Consts.DipsPerInch);

				if (reader.Name.Equals(Tags.LengthMode))
					cell._lengthMode = (LengthMode)Enum.Parse(typeof(LengthMode), reader.ReadElementContentAsString());

				if (reader.Name.Equals(Tags.BorderWidth))
					cell._borderWidth = double.Parse(reader.ReadElementContentAsString(), DYMO.Common.XmlSerializer.XmlNumberFormatInfo).ToPixels(Consts.DipsPerInch);

				if (reader.Name.Equals(Tags.BorderStyle))
					cell._borderStyle = (DashStyle)Enum.Parse(typeof(DashStyle), reader.ReadElementContentAsString());

				if (reader.Name.Equals(Tags.BorderColor))
				{
					// Color channels come from attribute strings. A missing attribute converts to
					// 0.
					byte a = Convert.ToByte(reader.GetAttribute("Alpha"));
					byte r = Convert.ToByte(reader.GetAttribute("Red"));
					byte g = Convert.ToByte(reader.GetAttribute("Green"));
					byte b = Convert.ToByte(reader.GetAttribute("Blue"));
					cell.BorderColor = Color.FromArgb(a, r, g, b);
					reader.ReadElementContentAsString();
				}
				if (reader.Name.Equals(Tags.SubcellsOrientation))
					cell.SubcellsOrientation = (Orientation)Enum.Parse(typeof(Orientation), reader.ReadElementContentAsString());

				if (reader.Name.Equals(Tags.Subcells))
				{
					cell.Subcells = new ObservableCollection<Cell>();
					reader.ReadStartElement(Tags.Subcells);
					
					// Each child is read by a new XmlSerializer for Cell, which calls ReadXml on a
					// new Cell. That in turn runs DeserializeCell with the default Cell root name.
					while (reader.Name == Tags.Cell)
					{
						XmlSerializer serializer = new XmlSerializer(typeof(Cell));
						Cell subcell = serializer.Deserialize(reader) as Cell;
						cell.Subcells.Add(subcell);
					}
					// An empty Subcells element has no end tag, so the end is read only when the
					// reader is still on Subcells.
					if (reader.Name.Equals(Tags.Subcells))
						reader.ReadEndElement();
				}

				reader.ReadEndElement();
			}

			/// <summary>
			/// Chooses the serializer type from the element name. An unknown name gives null and
			/// leaves the reader where it was.
			/// </summary>
			public static LabelObject DeserializeLabelObject(XmlReader reader)
			{
				LabelObject obj = null;
				if (reader.Name.Equals("TextObject"))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(TextObject));
                    obj = serializer.Deserialize(reader) as TextObject;
				}
				else if (reader.Name.Equals("AddressObject"))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(AddressObject));
                    obj = serializer.Deserialize(reader) as AddressObject;
				}
                else if (reader.Name.Equals("CounterObject"))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(CounterObject));
                    obj = serializer.Deserialize(reader) as CounterObject;
                }
                else if (reader.Name.Equals("DateTimeObject"))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(DateTimeObject));
                    obj = serializer.Deserialize(reader) as DateTimeObject;
				}
                else if (reader.Name.Equals("CircularTextObject"))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(CircularTextObject));
                    obj = serializer.Deserialize(reader) as CircularTextObject;
                }
				else if (reader.Name.Equals("ImageObject"))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(ImageObject));
                    obj = serializer.Deserialize(reader) as ImageObject;
				}
				else if (reader.Name.Equals("BarcodeObject"))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(BarcodeObject));
                    obj = serializer.Deserialize(reader) as BarcodeObject;
				}
				else if (reader.Name.Equals("ShapeObject"))
				{
					XmlSerializer serializer = new XmlSerializer(typeof(ShapeObject));
					obj = serializer.Deserialize(reader) as ShapeObject;
				}
				return obj;
			}

			public void WriteXml(XmlWriter writer)
			{
				SerializeCell(writer, this);
			}

			public void ReadXml(XmlReader reader)
			{
                DeserializeCell(this, reader, Tags.Cell);
			}

			public System.Xml.Schema.XmlSchema GetSchema()
			{
				return null;
			}

			#endregion

			#region Internal stuff

			public delegate void CellChangedHandler(object sender, CellChangedEventArgs args);

			/// <summary>
			/// Raised for every property set and every subcell change, including those forwarded
			/// from descendants.
			/// </summary>
			public event CellChangedHandler CellChanged;

			private Color _borderColor = Colors.Black;

			[XmlElement(Order = 1)]
			public ObservableCollection<Cell> Subcells
			{
				get { return _subcells; }
				set { _subcells = value; }
			}

			[XmlIgnore]
			public Orientation SubcellsOrientation
			{
				get { return _subcellsOrientation; }
				set
				{
					_subcellsOrientation = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlElement(Order = 4)]
			public LengthMode LengthMode
			{
				get { return _lengthMode; }
				set
				{
					_lengthMode = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlElement(Order = 3)]
			public double Length
			{
				get { return _length; }
				set
				{
					_length = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlIgnore]
			public LabelObject LabelObject
			{
				get { return _labelObject; }
				set
				{
					if (_labelObject != null)
					{
						_labelObject.PropertyChanged -= _labelObject_PropertyChanged;
					}
					_labelObject = value;
					if (_labelObject != null)
					{
						_labelObject.PropertyChanged += _labelObject_PropertyChanged;
					}

					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlElement(Order = 2)]
			public Thickness ObjectMargin
			{
				get { return _objectMargin; }
				set
				{
					_objectMargin = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlElement(Order = 5)]
			public double BorderWidth
			{
                get { return _borderWidth; }
				set
				{
					Validate(value);
                    _borderWidth = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlElement(Order = 6)]
			public DashStyle BorderStyle
			{
                get { return _borderStyle; }
				set
				{
					_borderStyle = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlElement(Order = 7)]
			public Color BorderColor
			{
                get { return _borderColor; }
				set
				{
					_borderColor = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlIgnore]
			internal Size DesiredSize
			{
				get { return _desiredSize; }
				set
				{
					// Layout results also raise Property changes. DoLayout writes them into a
					// copied tree, so handlers on the original tree are not triggered by layout.
					_desiredSize = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlIgnore]
			public Rect CellBounds
			{
				get { return _cellBounds; }
				set
				{
					_cellBounds = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			[XmlIgnore]
			public Rect ObjectBounds
			{
				get { return _objectBounds; }
				set
				{
					_objectBounds = value;
					OnCellChanged(CellChangeType.Property);
				}
			}

			/// <summary>
			/// Does nothing when no listener is attached.
			/// </summary>
			private void OnCellChanged(CellChangeType type)
			{
				if (CellChanged != null)
				{
					CellChanged(this, new CellChangedEventArgs(type));
				}
			}
			#endregion

			#region Fields
			private ObservableCollection<Cell> _subcells;
			private Orientation _subcellsOrientation;
			private LengthMode _lengthMode;
			private double _length;
			private LabelObject _labelObject;
			private Thickness _objectMargin;
			private double _borderWidth;
			private DashStyle _borderStyle;
			private Size _desiredSize;
			private Rect _cellBounds;
			private Rect _objectBounds;
			#endregion
		}


		/// <summary>
		/// Empty root: no object, no subcells, Length 0 and Auto mode.
		/// </summary>
		public CellLayoutManager()
		{
            _rootCell = new Cell();
		} 

		public CellLayoutManager(Orientation cellsPlacement, LengthMode lengthMode, double length, LabelObject widget)
		{
			_rootCell = new Cell(cellsPlacement, lengthMode, length, widget);
		}

		public CellLayoutManager(Orientation cellsPlacement, LengthMode lengthMode, double length, IEnumerable<Cell> subcells)
		{
			// Root built from subcells has no object, zero margin and no border.
			_rootCell = new Cell(subcells, cellsPlacement, lengthMode, length, null, new Thickness(), 0, DashStyle.Solid, Colors.Black);
		}

		public CellLayoutManager(XmlRetriever xmlRetriever)
		{
			// Expects a RootCell child under the retriever's root, as written by Serialize.
			_rootCell = new Cell(new XmlRetriever(xmlRetriever.Root[Tags.RootCell], xmlRetriever));
		}

		/// <summary>
		/// Lays out a copy of the tree that shares this tree's label objects, and returns the copy
		/// with its sizes and bounds filled in. The root's size is adjusted between measuring and
		/// arranging. When printing with EnforceMinLength, a width below MinLength is raised to it.
		/// The cross axis is stretched to a constrained available size. A positive MinLength, minus
		/// leader and trailer, is a floor on the main axis. For example, MinLength 100, Leader 10,
		/// Trailer 5 and a desired width of 60 in a Horizontal root give a width of 85.
		/// </summary>
		public Cell DoLayout(ContinuousLabel.RenderParams renderParams, Size availableSize)
		{
			Cell rootCellCopy = (Cell) RootCell.Copy(false);

			MeasureCell(rootCellCopy, rootCellCopy, availableSize, renderParams);

			Size desiredSize = rootCellCopy.DesiredSize;
			if (renderParams.IsPrinting &&
				renderParams.ContinuousLabelMetrics.EnforceMinLength &&
				renderParams.MinLength > desiredSize.Width)
				desiredSize = new Size(renderParams.MinLength, desiredSize.Height);

			if (rootCellCopy.SubcellsOrientation == Orientation.Horizontal &&
				!IsAutoSize(availableSize.Height))
			{
				desiredSize.Height = availableSize.Height;
			}

			if (rootCellCopy.SubcellsOrientation == Orientation.Vertical &&
				!IsAutoSize(availableSize.Width))
			{
				desiredSize.Width = availableSize.Width;
			}

			if (renderParams.MinLength > 0)
			{
				if (rootCellCopy.SubcellsOrientation == Orientation.Horizontal)
				{
					desiredSize.Width = Math.Max(desiredSize.Width,
										renderParams.MinLength -
										renderParams.ContinuousLabelMetrics.Leader -
										renderParams.ContinuousLabelMetrics.Trailer);
				}
				if (rootCellCopy.SubcellsOrientation == Orientation.Vertical)
				{
					desiredSize.Height = Math.Max(desiredSize.Height,
										renderParams.MinLength -
										renderParams.ContinuousLabelMetrics.Leader -
										renderParams.ContinuousLabelMetrics.Trailer);
				}
			}
			// The arrange pass starts at the origin, so all bounds are relative to the top-left of
			// the laid-out area.
			ArrangeCell(rootCellCopy, new Rect(new Point(0, 0), desiredSize));

			return rootCellCopy;
		}

		#region Measure

		/// <summary>
		/// NaN marks an unconstrained axis. Every size calculation below leaves such an axis
		/// unclamped.
		/// </summary>
		private static bool IsAutoSize(double length)
		{
			return double.IsNaN(length);
		}

		/// <summary>
		/// Measures one cell inside its parent. A Fixed cell caps, or on an unconstrained axis
		/// sets, its parent's stacking axis to Length. Borders are then taken off both sides, the
		/// content is measured and clamped to what is left, and the borders are added back. For
		/// example, available width 50, Fixed Length 30 and BorderWidth 2 leave 26 for content, so
		/// content of 40 is clamped to 26 and the result is 30.
		/// </summary>
		private Size MeasureCell(Cell cell, Cell parentCell, Size availableSize, LabelRenderParams renderParams)
		{
			if (cell.LengthMode == LengthMode.Fixed)
			{
				if (parentCell.SubcellsOrientation == Orientation.Horizontal)
				{
					if (false == IsAutoSize(availableSize.Width))
					{
						availableSize.Width = Math.Min(availableSize.Width, cell.Length);
					}
					else
					{
						availableSize.Width = cell.Length;
					}
				}
				else
				{
					if (false == IsAutoSize(availableSize.Height))
					{
						availableSize.Height = Math.Min(availableSize.Height, cell.Length);
					}
					else
					{
						availableSize.Height = cell.Length;
					}
				}
			}
			if (!IsAutoSize(availableSize.Width))
				availableSize.Width = Math.Max(0, availableSize.Width - 2.0 * cell.BorderWidth);
			if (!IsAutoSize(availableSize.Height))
				availableSize.Height = Math.Max(0, availableSize.Height - 2.0 * cell.BorderWidth);

			Size size = cell.LabelObject != null ?
				MeasureCellWidget(cell, parentCell, availableSize, renderParams) :
				MeasureCellSubcells(cell, availableSize, renderParams);

			if (!IsAutoSize(availableSize.Width))
				size.Width = Math.Min(size.Width, availableSize.Width);
			if (!IsAutoSize(availableSize.Height))
				size.Height = Math.Min(size.Height, availableSize.Height);

			size.Width += 2.0 * cell.BorderWidth;
			size.Height += 2.0 * cell.BorderWidth;

			cell.DesiredSize = size;
			return size;
		}

		/// <summary>
		/// Sort key that measures Fixed subcells first, then Auto, then Star, so that stars share
		/// only the space the others leave.
		/// </summary>
		private static int LengthModeToInt(LengthMode lengthMode)
		{
			int result = 0;
			switch (lengthMode)
			{
				case LengthMode.Fixed: result = 0; break;
				case LengthMode.Auto: result = 1; break;
				case LengthMode.Star: result = 2; break;
			}
			return result;
		}

		/// <summary>
		/// Measures children in that mode order. Fixed and Auto children each subtract their
		/// measured size from the remaining space. Every Star child gets the same remaining total
		/// scaled by its weight over the sum of weights: with 90 left and weights 1 and 2, they are
		/// offered 30 and 60. Children add up along the stacking axis and take the maximum across
		/// it.
		/// </summary>
		private Size MeasureCellSubcells(Cell cell, Size availableSize, LabelRenderParams renderParams)
		{
			List<Cell> subcells = new List<Cell>(cell.Subcells);
			subcells.Sort((c1, c2) =>
			{
				int result = LengthModeToInt(c1.LengthMode) - LengthModeToInt(c2.LengthMode);
				if (result == 0)
				{
					// Ties keep the original subcell order, since List.Sort by itself does not
					// preserve order among equal keys.
					return cell.Subcells.FindIndex((Cell c) => (Object) c == (Object) c1)
					       - cell.Subcells.FindIndex(c => (Object) c == (Object) c2);
				}
				return result;
			});

			double totalLengtStar = subcells.Fold((c, r) => (c.LengthMode == LengthMode.Star) ? r + c.Length : r, 0.0);

			Size subcellsSize = new Size(0, 0);
			var curAvailableSize = availableSize;
			foreach (Cell subcell in subcells)
			{
				var subcellAvailableSize = curAvailableSize;
				Size subcellDesiredSize = new Size();
				switch (subcell.LengthMode)
				{
					case LengthMode.Fixed:
						subcellDesiredSize = MeasureCell(subcell, cell, subcellAvailableSize, renderParams);
						if (cell.SubcellsOrientation == Orientation.Horizontal)
						{
							if (false == IsAutoSize(curAvailableSize.Width))
								curAvailableSize.Width = Math.Max(0, curAvailableSize.Width - subcellDesiredSize.Width);
						}
						else
						{
							if (false == IsAutoSize(curAvailableSize.Height))
								curAvailableSize.Height = Math.Max(0, curAvailableSize.Height - subcellDesiredSize.Height);
						}
						break;
					case LengthMode.Auto:
						subcellDesiredSize = MeasureCell(subcell, cell, subcellAvailableSize, renderParams);
						if (cell.SubcellsOrientation == Orientation.Horizontal)
						{
							if (false == IsAutoSize(curAvailableSize.Width))
								curAvailableSize.Width = Math.Max(0, curAvailableSize.Width - subcellDesiredSize.Width);
						}
						else
						{
							if (false == IsAutoSize(curAvailableSize.Height))
								curAvailableSize.Height = Math.Max(0, curAvailableSize.Height - subcellDesiredSize.Height);
						}
						break;
					case LengthMode.Star:
						if (cell.SubcellsOrientation == Orientation.Horizontal)
						{
							if (subcell.Length == 0)
								subcellAvailableSize.Width = 0;
							else if (!IsAutoSize(curAvailableSize.Width))
								subcellAvailableSize.Width = (totalLengtStar == 0) ? 0 : curAvailableSize.Width * subcell.Length / totalLengtStar;
						}
						else
						{
							if (subcell.Length == 0)
								subcellAvailableSize.Height = 0;
							else if (!IsAutoSize(curAvailableSize.Height))
								subcellAvailableSize.Height = (totalLengtStar == 0) ? 0 : curAvailableSize.Height * subcell.Length / totalLengtStar;
						}
						subcellDesiredSize = MeasureCell(subcell, cell, subcellAvailableSize, renderParams);
						break;
				}

				if (cell.SubcellsOrientation == Orientation.Horizontal)
				{
					subcellsSize.Width += subcellDesiredSize.Width;
					subcellsSize.Height = Math.Max(subcellsSize.Height, subcellDesiredSize.Height);
				}
				else
				{
					subcellsSize.Width = Math.Max(subcellsSize.Width, subcellDesiredSize.Width);
					subcellsSize.Height += subcellDesiredSize.Height;
				}
			}

			// Here the axis is the cell's own stacking direction. A Fixed cell reports its Length
			// on that axis, and a Star cell fills a constrained available size, whatever its
			// children measured.
			if (cell.LengthMode == LengthMode.Fixed)
			{
				if (cell.SubcellsOrientation == Orientation.Horizontal)
				{
					subcellsSize.Width = cell.Length;
				}
				else
				{
					subcellsSize.Height = cell.Length;
				}
			}
			else
			{
				if (cell.LengthMode == LengthMode.Star)
				{
					if (cell.SubcellsOrientation == Orientation.Horizontal
						&& !IsAutoSize(availableSize.Width))
					{
							subcellsSize.Width = availableSize.Width;
					}

					if (cell.SubcellsOrientation == Orientation.Vertical
						&& !IsAutoSize(availableSize.Height))
					{
						subcellsSize.Height = availableSize.Height;
					}
				}

			}
			return subcellsSize;
		}

		/// <summary>
		/// Measures a leaf: the label object is asked for its content size inside the space left
		/// after margins. A NaN in the content size throws InvalidLayoutException. Fixed and Star
		/// modes then override the parent's stacking axis, as in MeasureCellSubcells.
		/// </summary>
		private static Size MeasureCellWidget(Cell cell, Cell parentCell, Size availableSize, LabelRenderParams renderParams)
		{
			Rect availableBounds = new Rect(0, 0, availableSize.Width, availableSize.Height);
			if (!IsAutoSize(availableBounds.Width))
				availableBounds.Width = Math.Max(0, availableBounds.Width - cell.ObjectMargin.Left - cell.ObjectMargin.Right);
			if (!IsAutoSize(availableBounds.Height))
				availableBounds.Height = Math.Max(0, availableBounds.Height - cell.ObjectMargin.Top - cell.ObjectMargin.Bottom);

			LabelObject.RenderParams objRenderParams = GetLabelObjectRenderParams(renderParams, availableBounds);

			Size objSize = cell.LabelObject.GetContentSize(objRenderParams);

			if (IsAutoSize(objSize.Width) || IsAutoSize(objSize.Height))
			{
				throw new InvalidLayoutException(Strings.InvalidWidgetContentSize, ExceptionId.InvalidLayout);
			}

			if (cell.LengthMode == LengthMode.Fixed)
			{
				if (parentCell.SubcellsOrientation == Orientation.Horizontal)
				{
					objSize.Width = cell.Length;
				}
				else
				{
					objSize.Height = cell.Length;
				}
			}
			else
			{
				if (cell.LengthMode == LengthMode.Star)
				{
					if (parentCell.SubcellsOrientation == Orientation.Horizontal
						&& !IsAutoSize(availableSize.Width))
					{
						objSize.Width = availableSize.Width;
					}

					if (parentCell.SubcellsOrientation == Orientation.Vertical
						&& !IsAutoSize(availableSize.Height))
					{
						objSize.Height = availableSize.Height;
					}
				}
			}

			// An Auto cell adds margins on both axes. Otherwise margins are added only across the
			// parent's axis, because the main-axis size already comes from Length or the available
			// space.
			if (cell.LengthMode == LengthMode.Auto)
			{
				objSize.Width += cell.ObjectMargin.Left + cell.ObjectMargin.Right;
				objSize.Height += cell.ObjectMargin.Top + cell.ObjectMargin.Bottom;
			}
			else
			{
				if (parentCell.SubcellsOrientation == Orientation.Horizontal)
				{
					objSize.Height += cell.ObjectMargin.Top + cell.ObjectMargin.Bottom;
				}
				else
				{
					objSize.Width += cell.ObjectMargin.Left + cell.ObjectMargin.Right;
				}
			}
			return objSize;
		}
		#endregion

		#region Arrange

		/// <summary>
		/// Stores the full rectangle as CellBounds, then shrinks the working rectangle by the
		/// border before placing the object or the subcells inside it.
		/// </summary>
		private void ArrangeCell(Cell cell, Rect finalRect)
		{
			cell.CellBounds = finalRect;

			//skip border
			finalRect.X += Math.Min(cell.BorderWidth, cell.CellBounds.Width);
			// The offset is capped at the cell's size so a border wider than the cell cannot push
			// the content past the cell.
			finalRect.Y += Math.Min(cell.BorderWidth, cell.CellBounds.Height);
			
			finalRect.Width = Math.Max(0, finalRect.Width - 2 * cell.BorderWidth);
			finalRect.Height = Math.Max(0, finalRect.Height - 2 * cell.BorderWidth);

			if (cell.LabelObject != null)
			{
				ArrangeCellLabelObject(cell, finalRect);
			}
			else
			{
				ArrangeCellSubcells(cell, finalRect);
			}
		}

		/// <summary>
		/// Stars share the main-axis space left after subtracting the measured sizes of every
		/// non-star subcell. Children are placed in their original order, not the measuring order,
		/// each one starting where the previous one ended, and each fills the full cross axis. For
		/// example, a width of 100 with one Auto child of 40 and stars weighted 1 and 1 gives 40,
		/// 30 and 30.
		/// </summary>
		private void ArrangeCellSubcells(Cell cell, Rect finalRect)
		{
			double totalLengthStar = cell.Subcells
				.Fold((c, r) => (c.LengthMode == LengthMode.Star) ? r + c.Length : r, 0.0);

			double availableSpaceForStars = cell.SubcellsOrientation == Orientation.Vertical ? finalRect.Size.Height : finalRect.Size.Width;
			foreach (Cell subcell in cell.Subcells)
			{
				if (subcell.LengthMode != LengthMode.Star)
				{
					if (cell.SubcellsOrientation == Orientation.Horizontal)
					{
						availableSpaceForStars -= subcell.DesiredSize.Width;
					}
					else
					{
						availableSpaceForStars -= subcell.DesiredSize.Height;
					}
				}
			}

			Rect subcellRect = finalRect;
			foreach (Cell subcell in cell.Subcells)
			{
				if (subcell.LengthMode == LengthMode.Star)
				{
					if (cell.SubcellsOrientation == Orientation.Horizontal)
					{
						subcellRect.Width = (totalLengthStar == 0) ? 0 : availableSpaceForStars * subcell.Length / totalLengthStar;
					}
					else
					{
						subcellRect.Height = (totalLengthStar == 0) ? 0 : availableSpaceForStars * subcell.Length / totalLengthStar;
					}
				}
				else
				{
					if (cell.SubcellsOrientation == Orientation.Horizontal)
						subcellRect.Width = subcell.DesiredSize.Width;
					else
						subcellRect.Height = subcell.DesiredSize.Height;
				}

				ArrangeCell(subcell, subcellRect);

				if (cell.SubcellsOrientation == Orientation.Horizontal)
				{
					subcellRect.X += subcellRect.Width;
				}
				else
				{
					subcellRect.Y += subcellRect.Height;
				}
			}
		}

		/// <summary>
		/// Object bounds are the arranged area minus the margins, with each size kept at zero or
		/// more.
		/// </summary>
		private static void ArrangeCellLabelObject(Cell cell, Rect finalRect)
		{
			Rect widgetBounds = finalRect;

			//move bounds according to margins
			widgetBounds.X += Math.Min(cell.ObjectMargin.Left, finalRect.Width);
			widgetBounds.Y += Math.Min(cell.ObjectMargin.Top, finalRect.Height);

			widgetBounds.Width = Math.Max(0, widgetBounds.Width - cell.ObjectMargin.Left - cell.ObjectMargin.Right);
			widgetBounds.Height = Math.Max(0, widgetBounds.Height - cell.ObjectMargin.Top - cell.ObjectMargin.Bottom);

			cell.ObjectBounds = widgetBounds;
		}

		/// <summary>
		/// Passes the label's render settings to the object along with its bounds. OverhangAfterFix
		/// is copied only from continuous-label render parameters.
		/// </summary>
		private static LabelObject.RenderParams GetLabelObjectRenderParams(LabelRenderParams labelTemplateRenderParams,
			Rect bounds)
		{
			LabelObject.RenderParams objParams = new LabelObject.RenderParams(
				labelTemplateRenderParams.RenderGraphics,
				labelTemplateRenderParams.PrinterResolution,
				labelTemplateRenderParams.IsPrinting,
				bounds,
				labelTemplateRenderParams.FlowDirection);

			if (labelTemplateRenderParams is ContinuousLabel.RenderParams)
				objParams.OverhangAfterFix = ((ContinuousLabel.RenderParams)labelTemplateRenderParams).OverhangAfterFix;

			return objParams;
		}
		#endregion

		#region Helpers

		/// <summary>
		/// Depth-first, parent before children, so results follow the tree's reading order. Cells
		/// without an object add nothing.
		/// </summary>
		private static void CollectLayoutInfo(Cell cell, ICollection<LayoutInfo> result)
		{
			if (cell.LabelObject != null)
			{
				result.Add(new LayoutInfo(cell.LabelObject, cell.ObjectBounds, cell.CellBounds));
			}
			foreach (Cell subcell in cell.Subcells)
			{
				CollectLayoutInfo(subcell, result);
			}
		}
		#endregion

		#region Static methods

		/// <summary>
		/// Lists objects from the stored tree, not a layout copy. An object shared by several cells
		/// appears once for each cell.
		/// </summary>
		public IEnumerable<LabelObject> LabelObjects
		{
			get
			{
				List<LabelObject> result = new List<LabelObject>();
				GetLabelObjects(RootCell, result);
				return result;
			}
		}

		private static void GetLabelObjects(Cell cell, ICollection<LabelObject> result)
		{
			if (cell.LabelObject != null)
			{
				result.Add(cell.LabelObject);
			}
			foreach (Cell subcell in cell.Subcells)
			{
				GetLabelObjects(subcell, result);
			}
		}

		/// <summary>
		/// Gets a laid-out tree from the template and flattens it into one entry per object-bearing
		/// cell.
		/// </summary>
		public IEnumerable<LayoutInfo> Layout(ContinuousLabel labelTemplate, ContinuousLabel.RenderParams renderParams)
		{
			Cell cell = labelTemplate.DoLayout(renderParams);

			List<LayoutInfo> result = new List<LayoutInfo>();

			CollectLayoutInfo(cell, result);

			return result;
		}

		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// Wraps the tree in a RootCell element, which the XmlRetriever constructor looks for when
		/// loading.
		/// </summary>
		public void Serialize(XmlComposer xmlComposer)
		{
            _rootCell.Serialize(new XmlComposer(xmlComposer.Add(Tags.RootCell), xmlComposer));
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Helper function which calculates the printing area for specified label
		/// </summary>
		public static Size GetLabelTemplateAvailableSize(ContinuousLabel labelTemplate, ContinuousLabel.RenderParams renderParams)
		{
			// Starts unconstrained on both axes. In Landscape the label length runs along the
			// width and the printable width runs along the height; Portrait swaps them. Only a
			// Fixed-length label constrains its length axis, reduced by leader and trailer: 500
			// minus 20 minus 30 leaves 450.
			Size availableSize = new Size(double.NaN, double.NaN);
			if (labelTemplate.PaperOrientation == PaperOrientation.Landscape)
			{
				if (labelTemplate.ContinuousLabelMode == LabelLengthMode.Fixed)
				{
					availableSize.Width = labelTemplate.ContinuousLabelLength - renderParams.ContinuousLabelMetrics.Leader -
										renderParams.ContinuousLabelMetrics.Trailer;
				}
				availableSize.Height = renderParams.ContinuousLabelMetrics.PrintableWidth;
			}
			else
			{
				if (labelTemplate.ContinuousLabelMode == LabelLengthMode.Fixed)
				{
					availableSize.Height = labelTemplate.ContinuousLabelLength - renderParams.ContinuousLabelMetrics.Leader -
										renderParams.ContinuousLabelMetrics.Trailer;
				}
				availableSize.Width = renderParams.ContinuousLabelMetrics.PrintableWidth;
			}
			return availableSize;
		}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Deep copy, cloning every label object through Cell.Clone.
		/// </summary>
		public object Clone()
		{
			CellLayoutManager clone = new CellLayoutManager();
            clone._rootCell = _rootCell.Clone() as Cell;
			return clone;
		}
		#endregion

		#region IEquatable Members

		public bool Equals(CellLayoutManager other)
		{
			if (ReferenceEquals(this, other)) return true;
			if (other == null) return false;
            // Compares the trees structurally through Cell.Equals.
            return _rootCell.Equals(other._rootCell);
		}
		#endregion

		#region IXmlSerializable Members


		public void WriteXml(XmlWriter writer)
		{
			Cell.SerializeCell(writer, RootCell);
		}

		/// <summary>
		/// Fills the existing root cell in place, reading an element named RootCell.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			Cell.DeserializeCell(RootCell, reader, Tags.RootCell);
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		#endregion

		#endregion

		#region Fields
		private Cell _rootCell;
		#endregion

	}
}
