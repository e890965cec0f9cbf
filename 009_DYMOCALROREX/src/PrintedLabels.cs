/*
 * Keeps a bounded most-recently-used list of printed labels, each with its template file and print
 * count, and reports changes through INotifyCollectionChanged. Add either moves a matching entry
 * to the front, or saves the template to disk and inserts a new entry, deleting the file of any
 * entry pushed out of the list. Load and Save round-trip the list through an XML file, and the
 * remove methods delete backing files as well as dropping entries. Bulk operations raise a single
 * Reset, while single adds and removes raise precise events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using XmlComposer = DYMO.CALROREX.Runtime.XmlComposer;
using XmlRetriever = DYMO.CALROREX.Runtime.XmlRetriever;

namespace DYMO.CALROREX {
	/// <summary>
	/// A MRU list of printed label info records.
	/// </summary>
	public class PrintedLabels : IEnumerable<PrintedLabelInfo>, INotifyCollectionChanged {
		/// <summary>
		/// Capacity is Consts.PrintedLabelsMaxCount; its Add reports the entry it displaced and
		/// that entry's index, which drive file deletion and the change events.
		/// </summary>
		private readonly MruList<PrintedLabelInfo> _mruList;
		private readonly String _storageFolder = String.Empty;
		public PrintedLabels(String storageFolder) {
			_storageFolder = storageFolder;
			_mruList = new MruList<PrintedLabelInfo>(Consts.PrintedLabelsMaxCount);
		}

		#region IEnumerable<PrintedLabelInfo> Members

		IEnumerator<PrintedLabelInfo> IEnumerable<PrintedLabelInfo>.GetEnumerator() {
			return ((IEnumerable<PrintedLabelInfo>)_mruList).GetEnumerator();
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator() {
			return ((IEnumerable<PrintedLabelInfo>)this).GetEnumerator();
		}

		#endregion

		#region INotifyCollectionChanged Members

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Used after bulk changes, where per-item events would be impractical; Reset tells
		/// listeners to re-read the whole list.
		/// </summary>
		private void NotifyCollectionChanged() {
			if (CollectionChanged != null) {
				CollectionChanged(
					this,
					new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)
					);
			}
		}

		/// <summary>
		/// Turns one insertion at the front into events: a re-added item that was at index 3 gives
		/// Move from 3 to 0, one already at 0 gives nothing, a different displaced item at index 9
		/// gives Remove at 9 then Add at 0, and no displaced item gives just Add at 0.
		/// </summary>
		private void NotifyCollectionChangedOnAdd(
			PrintedLabelInfo info,
			PrintedLabelInfo removedInfo,
			int removedIndex
			) {
			if (CollectionChanged == null)
				return;

			if (removedInfo != null) {
				if (info == removedInfo) {
					if (removedIndex != 0) {
						CollectionChanged(
							this,
							new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, info, 0, removedIndex)
							);
					}
				} else {
					CollectionChanged(
						this,
						new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedInfo, removedIndex)
						);
					CollectionChanged(
						this,
						new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, info, 0)
						);
				}
			} else
				CollectionChanged(
					this,
					new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, info, 0)
					);
		}

		private void NotifyCollectionChangedOnRemove(PrintedLabelInfo info, int index) {
			if (CollectionChanged == null)
				return;

			CollectionChanged(
				this,
				new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, info, index)
				);
		}

		#endregion

		/// <summary>
		/// Entries whose file no longer exists are skipped with a warning; a count that is not an
		/// integer makes Int32.Parse throw. Loaded entries start with no template object, only the
		/// file name.
		/// </summary>
		public void Load(String fileName) {
			Trace.TraceInformation("PrintedLabels.Load({0})", fileName);

			XmlDocument doc = new XmlDocument();
			Tools.LoadXmlFromFile(doc, fileName);

			List<PrintedLabelInfo> infos = new List<PrintedLabelInfo>();

			foreach (XmlElement elemInfo in doc.SelectNodes(
				String.Format("/{0}/{1}", Tags.PrintedLabelInfos, Tags.Info)
				)) {
				String filename = elemInfo[Tags.FileName].InnerText;
				if (!File.Exists(filename)) {
					Trace.TraceWarning("PrintedLabels.Load: file '{0}' does not exist, skipped", filename);
					continue;
				}
				infos.Add(new PrintedLabelInfo(null, filename, Int32.Parse(elemInfo[Tags.PrintedLabelsCount].InnerText)));
			}

			// Entries are saved in list order and each Add places its entry at the front, so
			// adding in reverse restores the saved order.
			infos.Reverse();
			foreach (PrintedLabelInfo info in infos)
				_mruList.Add(info);

			NotifyCollectionChanged();
		}

		public void Save(String fileName) {
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement(Tags.PrintedLabelInfos);
			doc.AppendChild(root);

			// A new NumberFormatInfo carries invariant settings, so numbers written through the
			// composer do not depend on the current culture.
			NumberFormatInfo nfi = new NumberFormatInfo();
			XmlComposer c = new XmlComposer(String.Empty, root, nfi), c2;

			foreach (PrintedLabelInfo info in _mruList) {
				if (String.IsNullOrEmpty(info.FileName))
					// do not save a label forever, only if user saves a printed label explicitly
					continue;
				c2 = new XmlComposer(c.Add(Tags.Info), c);
				c2.Add(Tags.FileName, info.FileName);
				c2.Add(Tags.PrintedLabelsCount, info.PrintedLabelsCount);

			}
			Tools.SaveXmlDocument(doc, fileName, Encoding.UTF8);
		}

		/// <summary>
		/// An entry counts as the same when its print count matches and the template compares
		/// equal; it is then only moved to the front, and fileName is not written.
		/// </summary>
		public void Add(Label labelTemplate, String fileName, int printedLabelsCount) {
			PrintedLabelInfo existing = FP.Find<PrintedLabelInfo>(
				_mruList,
				delegate(PrintedLabelInfo info)
				{
					return (info.PrintedLabelsCount == printedLabelsCount && labelTemplate.Equals(info.LabelTemplate));
				}
			).First;
			if (existing != null) {
				Triple<PrintedLabelInfo, bool, int>
					existingAdd = _mruList.Add(existing);
				NotifyCollectionChangedOnAdd(existing, existingAdd.First, existingAdd.Third);
				return;
			}

			// The template is written before insertion, so the new entry's file exists by the time
			// it enters the list.
			labelTemplate.Save(fileName);
			PrintedLabelInfo info2 = new PrintedLabelInfo(labelTemplate, fileName, printedLabelsCount);
			Triple<PrintedLabelInfo, bool, int> info2Add = _mruList.Add(info2);
			PrintedLabelInfo removedInfo = info2Add.First;

			// An entry pushed out by the capacity limit takes its file with it; entries without a
			// file name have nothing to delete.
			if (removedInfo != null && !String.IsNullOrEmpty(removedInfo.FileName))
				File.Delete(removedInfo.FileName);
			NotifyCollectionChangedOnAdd(info2, removedInfo, info2Add.Third);
		}

		/// <summary>
		/// The file is deleted even when info is not in the list; an event fires only when the list
		/// reports a removal, using the index it returns.
		/// </summary>
		public void Remove(PrintedLabelInfo info) {
			if (info != null)
				Utils.DeleteFileSafe(info.FileName);

			Pair<bool, int> result = _mruList.Remove(info);
			if (result.First)
				NotifyCollectionChangedOnRemove(info, result.Second);
		}

		public void RemoveAll() {
			foreach (PrintedLabelInfo info in _mruList)
				Utils.DeleteFileSafe(info.FileName);
			_mruList.Clear();
			NotifyCollectionChanged();
		}

		public void RemoveBrokenAndUnsupported(Printers printers) {

			// Removals are collected first because the list cannot be changed while it is being
			// enumerated.
			List<PrintedLabelInfo> toBeRemoved = new List<PrintedLabelInfo>();
			foreach (PrintedLabelInfo info in _mruList) {
				// Entries whose template cannot be obtained also lose their file, while entries
				// whose label type no printer supports keep their file and only leave the list.
				Label template = info.LabelTemplate;
				if (template == null) {
#pragma warning disable 618
					Utils.DeleteFileSafe(info.FileName);
#pragma warning restore 618
					toBeRemoved.Add(info);
					continue;
				}
				if (!printers.IsLabelTypeSupported(template.Info))
					toBeRemoved.Add(info);
			}

			// Listeners get one Reset for the whole batch, and none at all when nothing was
			// removed.
			if (toBeRemoved.Count == 0)
				return;

			foreach (PrintedLabelInfo info in toBeRemoved)
				_mruList.Remove(info);
			NotifyCollectionChanged();
		}

		private static class Tags {
			internal const String
				PrintedLabelInfos = "PrintedLabelInfos",
				Info = "Info",
				FileName = "FileName",
				PrintedLabelsCount = "PrintedLabelsCount";
		}
	}
}
