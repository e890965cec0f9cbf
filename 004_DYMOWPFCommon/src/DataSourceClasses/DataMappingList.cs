/*
 * Keeps an observable collection of DataMapping objects and listens to each mapping's item list.
 * Item changes are re-raised as the collection's own change event, wrapped in a throwaway
 * DataMapping, unless SetBeginInvoke has turned forwarding off until SetEndInvoke. It also
 * serializes the AutoMappingOn flag and the mappings to XML, looks mappings up by target name, and
 * compares two collections into a MappingChanges. MappingChanges can then say whether only field,
 * only text or only auto-mapping changes happened. DataMappingList is the observable item list,
 * with ordered equality, filtered views by item type and a difference report.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using DYMO.CALROREX.Runtime;
using DYMO.Common;

namespace DYMO.WPFCommon.DataSourceClasses
{
	[Serializable]
	[XmlRoot("DataMappings")]
	public class DataMappingListCollection : ObservableCollection<DataMapping>, ICloneable, IXmlSerializable
	{
		/// <summary>
		/// One delegate instance per collection, so the same handler that was subscribed can later
		/// be unsubscribed.
		/// </summary>
		private NotifyCollectionChangedEventHandler _innerChangeHandler;

		private string _rootTag = "DataMappings";
		private string _autoMappingTag = "AutoMappingOn";
		private bool _autoMappingOn;

		[XmlIgnore]
		public bool IsBeginInvok = false;

		#region Construction

		public DataMappingListCollection()
		{
			_innerChangeHandler = new NotifyCollectionChangedEventHandler(InnerItemsChanged);
		}

		public DataMappingListCollection(IEnumerable<DataMapping> mappings)
            : base(mappings)
		{
			_innerChangeHandler = new NotifyCollectionChangedEventHandler(InnerItemsChanged);
			// The base constructor copies the mappings without going through InsertItem, so their
			// item lists are subscribed here instead.
			foreach (var item in mappings)
				item.Items.CollectionChanged += this._innerChangeHandler;
		}

		#endregion

		#region IXmlSerializable

		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Expects the root element, an optional AutoMappingOn element, then zero or more
		/// DataMapping elements. Each mapping is added through Add, so it gets subscribed.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			reader.ReadStartElement(_rootTag);
			if (reader.IsStartElement(_autoMappingTag))
				this.AutoMappingOn = reader.ReadElementContentAsBoolean();
			while (reader.IsStartElement(DataMapping.ROOTTAG))
			{
				DataMapping mapping = XMLSerializationHelpers.Deserialize<DataMapping>(reader);
				this.Add(mapping);
			}
			reader.ReadEndElement();
		}

		public bool IgnoreRootNode
		{ get; set; }

		public void WriteXml(XmlWriter writer)
		{
			bool endRootTag = false;
			// The root element is written only when the writer is not at the start of the write
			// and IgnoreRootNode is false; otherwise the surrounding serializer supplies it.
			if (!XMLHelpers.IsStartOfWrite(writer) && !IgnoreRootNode)
			{
				writer.WriteStartElement(_rootTag);
				endRootTag = true;
			}

			// Lower-casing gives "true" or "false", which ReadElementContentAsBoolean accepts,
			// whereas bool.ToString() gives "True".
			writer.WriteElementString(_autoMappingTag, this.AutoMappingOn.ToString().ToLower());
			foreach (DataMapping mapping in this)
				mapping.WriteXml(writer);

			if (endRootTag)
				writer.WriteEndElement();
		}
		#endregion

		#region Public properties

		public bool AutoMappingOn
		{
			get { return this._autoMappingOn; }
			set { this._autoMappingOn = value; }
		}
		#endregion

		#region Private methods

		/// <summary>
		/// The changed items are wrapped in a temporary mapping named "Unknown". The action is Add
		/// when there are new items and Remove when there are old items; when both exist, such as
		/// on Replace or Move, the action is Remove and the mapping holds both sets. With neither,
		/// the action is Reset with a null item, as a Reset event requires.
		/// </summary>
		private void InnerItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			DataMapping singleMapping = new DataMapping();
			singleMapping.TargetFieldName = "Unknown";
			NotifyCollectionChangedAction action = NotifyCollectionChangedAction.Reset;
			if (e.NewItems != null)
			{
				action = NotifyCollectionChangedAction.Add;
				foreach (object o in e.NewItems)
					singleMapping.Items.Add((DataMappingItem)o);
			}
			if (e.OldItems != null)
			{
				action = NotifyCollectionChangedAction.Remove;
				foreach (object o in e.OldItems)
					singleMapping.Items.Add((DataMappingItem)o);
			}
			if (action == NotifyCollectionChangedAction.Reset)
				singleMapping = null;
			var newE = new NotifyCollectionChangedEventArgs(action, singleMapping);
			// Forwarding is off while IsBeginInvok is set.
			if (!this.IsBeginInvok)
				this.OnCollectionChanged(newE);
		}

		/// <summary>
		/// Returns the first mapping whose target name matches exactly, or null.
		/// </summary>
		public DataMapping Mapping(string targetName)
		{
			DataMapping dataMapping = null;
			dataMapping = (from DataMapping mapping in this
						   where mapping.TargetFieldName == targetName
						   select mapping).FirstOrDefault();
			return dataMapping;
		}

		public void CleartemsFromPublic()
		{
			this.ClearItems();
		}
		#endregion

		#region Overrides

		/// <summary>
		/// Handlers are detached before the base clears the collection, while the mappings can
		/// still be enumerated.
		/// </summary>
		protected override void ClearItems()
		{
			foreach (DataMapping mapping in this)
				mapping.Items.CollectionChanged -= this._innerChangeHandler;
			base.ClearItems();
		}

		/// <summary>
		/// InsertItem and RemoveItem keep subscriptions matched to membership, so removed mappings
		/// no longer raise events through this collection.
		/// </summary>
		protected override void InsertItem(int index, DataMapping item)
		{
			base.InsertItem(index, item);
			item.Items.CollectionChanged += this._innerChangeHandler;
		}

		protected override void RemoveItem(int index)
		{
			this[index].Items.CollectionChanged -= this._innerChangeHandler;
			base.RemoveItem(index);
		}

		#endregion

		/// <summary>
		/// Returns the first field item of the first mapping that has any, in collection order, or
		/// null.
		/// </summary>
		public DataMappingFieldItem FirstFieldItem
		{
			get
			{
				DataMappingFieldItem fieldItem = null;
				foreach (DataMapping mapping in this)
				{
					IEnumerable<DataMappingFieldItem> fieldItems = mapping.Items.OfType<DataMappingFieldItem>();
					if (fieldItems.Count() >= 1)
					{
						fieldItem = fieldItems.First();
						break;
					}
				}
				return fieldItem;
			}
		}

		public void RemoveAllFieldItems()
		{
			foreach (DataMapping mapping in this)
			{
				// The matches are copied to an array before removal so the item list is not
				// modified while it is being enumerated. Each removal is forwarded as a change
				// event.
				DataMappingFieldItem[] fieldItems = mapping.Items.OfType<DataMappingFieldItem>().ToArray();
				for (int i = 0; i < fieldItems.Count(); i++)
					mapping.Items.Remove(fieldItems[i]);
			}
		}

		/// <summary>
		/// Returns the underlying list, so adding or removing through it skips the InsertItem and
		/// RemoveItem overrides and raises no change events.
		/// </summary>
		public IList<DataMapping> Mappings
		{ get { return this.Items; } }

		public int TotalItemCount
		{
			get
			{
				int totalItemCount = 0;
				foreach (DataMapping mapping in this)
				{
					totalItemCount += mapping.Items.Count;
				}
				return totalItemCount;
			}
		}

		public override bool Equals(object obj)
		{
			DataMappingListCollection other = obj as DataMappingListCollection;
			if (other == null)
				return false;
			MappingChanges changes;
			return EqualWithDetails(other, out changes);
		}

		/// <summary>
		/// The result starts true only when the mapping counts and AutoMappingOn match. The
		/// collection with more mappings is walked, or other when the counts are equal, and each
		/// mapping is looked up by target name in the other collection. The first mismatch adds its
		/// difference to changes and stops the loop, so changes holds at most one mapping. Example:
		/// this [A,B] and other [A] gives a clone of B, because B is not found in other.
		/// </summary>
		public bool EqualWithDetails(DataMappingListCollection other, out MappingChanges changes)
		{
			bool res = false;
			changes = new MappingChanges();
			DataMappingListCollection final = this as DataMappingListCollection;
			DataMappingListCollection start = other as DataMappingListCollection;

			if (this.Mappings.Count == other.Mappings.Count && this.AutoMappingOn == other.AutoMappingOn)
				res = true;
			else if (this.Mappings.Count > other.Mappings.Count)
			{
				res = false;
				final = this;
				start = other;
			}
			else
			{
				res = false;
				start = this;
				final = other;
			}

			if (this.AutoMappingOn != other.AutoMappingOn)
				changes.AutoMappingChanged = true;
			else
				changes.AutoMappingChanged = false;

			for (int i = 0; i < final.Mappings.Count; i++)
			{
				DataMapping sourceMapping = final.Mappings[i];
				DataMapping destMapping = start.Mapping((final[i] as DataMapping).TargetFieldName);

				DataMapping changedMapping;
				if (!(sourceMapping.EqualWithDetails(destMapping, out changedMapping)))
				{
					res = false;
					changes.Changes.Add(changedMapping);
					break;
				}
			}
			return res;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Deep copy. The clones are added through Mappings, so no change events are raised during
		/// the copy.
		/// </summary>
		public object Clone()
		{
			DataMappingListCollection mappingListCollection = new DataMappingListCollection();
			mappingListCollection.AutoMappingOn = this.AutoMappingOn;
			foreach (DataMapping dataMapping in this.Mappings)
				mappingListCollection.Mappings.Add((DataMapping)dataMapping.Clone());
			return mappingListCollection;
		}

		/// <summary>
		/// Each field item's FieldStyle, and each styled run of each text item, is replaced by a
		/// new style. The new style keeps the font and hue scale, with the colour blended from
		/// foreColor and backcolor by that hue scale. Text items get new TextData built from the
		/// restyled runs.
		/// </summary>
		public void UpDateColors(System.Windows.Media.Color foreColor, System.Windows.Media.Color backcolor)
		{
			foreach (DataMapping dm in this.Mappings)
			{
				foreach (DataMappingItem item in dm.Items)
				{
					if (item is DataMappingFieldItem)
					{
						DYMO.CALROREX.Runtime.TextStyle ts = (item as DataMappingFieldItem).FieldStyle.Clone() as TextStyle;
						(item as DataMappingFieldItem).FieldStyle = new TextStyle(ts.FontInfo, Tools.BlendWithColor(foreColor, backcolor, ts.HueScale), ts.HueScale);
					}
					else if (item is DataMappingTextItem && (item as DataMappingTextItem).Text.StyledText != null)
					{
						StyledText st = (item as DataMappingTextItem).Text.StyledText.Clone() as StyledText;
						StyledTextBuilder stb = new StyledTextBuilder();
						foreach (var el in st.Elements)
						{
							TextStyle origTs = el.Attributes as TextStyle;
							TextStyle ts = new TextStyle((origTs.Clone() as TextStyle).FontInfo, Tools.BlendWithColor(foreColor, backcolor, el.Attributes.HueScale), el.Attributes.HueScale);
							stb.Append(new StyledText(el.String, ts));
						}
						(item as DataMappingTextItem).Text = new TextData(stb.StyledText);
					}
				}
			}
		}

		internal void SetBeginInvoke()
		{
			IsBeginInvok = true;
		}

		internal void SetEndInvoke()
		{
			IsBeginInvok = false;
		}
	}

	/// <summary>
	/// Holds the mappings found to differ by EqualWithDetails, plus whether AutoMappingOn differed.
	/// </summary>
	public class MappingChanges
	{
		public MappingChanges()
		{
			this.Changes = new DataMappingListCollection();
		}

		public DataMappingListCollection Changes { get; set; }

		/// <summary>
		/// True only when some change has field items, no change has text or new-line items, and
		/// the auto-mapping flag is unchanged.
		/// </summary>
		public bool FieldMappingChangesOnly
		{
			get
			{
				bool res = false;
				bool hasFieldItems = false;
				bool hasTextItems = false;
				this.ChangeStats(out hasTextItems, out hasFieldItems);
				if (hasFieldItems && !hasTextItems && !this.AutoMappingChanged)
					res = true;
				return res;
			}
		}

		/// <summary>
		/// True only when there are text or new-line changes, no field changes, and the
		/// auto-mapping flag is unchanged.
		/// </summary>
		public bool TextMappingChangesOnly
		{
			get
			{
				bool res = false;
				bool hasFieldItems = false;
				bool hasTextItems = false;
				this.ChangeStats(out hasTextItems, out hasFieldItems);
				if (!hasFieldItems)
					if (hasTextItems && !this.AutoMappingChanged)
						res = true;
				return res;
			}
		}

		/// <summary>
		/// True only when the auto-mapping flag changed and no mapping carries text, new-line or
		/// field changes.
		/// </summary>
		public bool AutoMappingChangesOnly
		{
			get
			{
				bool res = false;
				bool hasFieldItems = false;
				bool hasTextItems = false;
				this.ChangeStats(out hasTextItems, out hasFieldItems);
				if (!hasFieldItems && !hasTextItems && this.AutoMappingChanged)
					res = true;
				return res;
			}
		}

		/// <summary>
		/// New-line items count as text changes.
		/// </summary>
		private void ChangeStats(out bool textChanges, out bool fieldChanges)
		{
			fieldChanges = false;
			textChanges = false;
			foreach (DataMapping mapping in Changes)
			{
				if (mapping.Items.TextItems.Count > 0)
					textChanges = true;
				if (mapping.Items.FieldItems.Count > 0)
					fieldChanges = true;
				if (mapping.Items.NewLineItems.Count > 0)
					textChanges = true;

			}
		}

		public bool AutoMappingChanged
		{
			get { return this._autoMappingChanged; }
			set { this._autoMappingChanged = value; }
		}

		private bool _autoMappingChanged = false;
	}

	[Serializable]
	public class DataMappingList : ObservableCollection<DataMappingItem>, ICloneable
	{
		public DataMappingList()
		{ }

		public DataMappingList(IEnumerable<DataMappingItem> items)
			: base(items)
		{ }

		/// <summary>
		/// Lists are equal only with the same count and pairwise equal items in the same order.
		/// </summary>
		public override bool Equals(object obj)
		{
			DataMappingList other = obj as DataMappingList;
			if (other == null)
				return false;

			bool res = false;

			if (this.Count == other.Count)
			{
				res = true;
				for (int i = 0; i < this.Count; i++)
				{
					if (!this[i].Equals(other[i]))
					{
						res = false;
						break;
					}
				}
			}
			return res;
		}

		/// <summary>
		/// Each call builds a new list, so adding to or removing from the result does not change
		/// this list.
		/// </summary>
		public DataMappingList TextItems
		{
			get
			{
				DataMappingList list = new DataMappingList();
				foreach (DataMappingItem item in this.Items)
				{
					DataMappingTextItem textItem = item as DataMappingTextItem;
					if (textItem != null)
						list.Add(textItem);
				}
				return list;
			}
		}
		public DataMappingList FieldItems
		{
			get
			{
				DataMappingList list = new DataMappingList();
				foreach (DataMappingItem item in this.Items)
				{
					DataMappingFieldItem fieldItem = item as DataMappingFieldItem;
					if (fieldItem != null)
						list.Add(fieldItem);
				}
				return list;
			}
		}

		/// <summary>
		/// Returns the first field item with the given name, or null.
		/// </summary>
		public DataMappingFieldItem FindFieldItem(string fieldName)
		{
			DataMappingFieldItem dfi = null;
			foreach (DataMappingItem item in this.Items)
			{
				DataMappingFieldItem fieldItem = item as DataMappingFieldItem;
				if (fieldItem != null && fieldItem.FieldName == fieldName)
				{
					dfi = fieldItem;
					break;
				}
			}
			return dfi;
		}

		public DataMappingList NewLineItems
		{
			get
			{
				DataMappingList list = new DataMappingList();
				foreach (DataMappingItem item in this.Items)
				{
					DataMappingNewLineItem newLineItem = item as DataMappingNewLineItem;
					if (newLineItem != null)
						list.Add(newLineItem);
				}
				return list;
			}
		}
		/// <summary>
		/// Returns the first item equal to the argument by Equals, or null.
		/// </summary>
		protected DataMappingItem FindItem(DataMappingItem item)
		{
			DataMappingItem foundItem = null;
			foreach (DataMappingItem dataMappingItem in this)
			{
				if (dataMappingItem.Equals(item))
				{
					foundItem = dataMappingItem;
					break;
				}
			}
			return foundItem;
		}

		/// <summary>
		/// Builds a multiset difference. Each item of this list removes one equal item from a clone
		/// of other, or is recorded as a change if none matches; whatever is left in the clone is
		/// appended. Example: [A,B] against [A,C] gives changes [B,C]. The same items in a
		/// different order give false with empty changes.
		/// </summary>
		public bool EqualWithDetails(DataMappingList other, out DataMappingList changes)
		{
			bool res = this.Equals(other);
			changes = new DataMappingList();
			if (!res)
			{
				DataMappingList clonedList = other.Clone() as DataMappingList;
				foreach (DataMappingItem item in this)
				{
					try
					{
						DataMappingItem itemFound = clonedList.FindItem(item);
						if (itemFound != null)
							clonedList.Remove(itemFound);
						else
							changes.Add(item);
					}
					catch (System.InvalidOperationException)
					{
						changes.Add(item);
					}
				}
				foreach (DataMappingItem item in clonedList)
				{
					changes.Add(item);
				}
			}
			return res;
		}
		
		public override int GetHashCode()
        {
            return base.GetHashCode();
        }

		#region ICloneable Members

		/// <summary>
		/// Deep copy: every item is cloned into the new list.
		/// </summary>
		public object Clone()
		{
			DataMappingList list = new DataMappingList();
			foreach (DataMappingItem item in this.Items)
				list.Add(item.Clone() as DataMappingItem);
			return list;
		}

		#endregion

		internal void RemoveFieldItem(DataMappingItem dataMappingItem)
		{
			this.Remove(dataMappingItem);
		}
	}
}
