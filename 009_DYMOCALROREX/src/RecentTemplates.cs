using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Xml;

using System.Linq;

using DYMO.Common;
using DYMO.CALROREX.Runtime;
using XmlComposer = DYMO.CALROREX.Runtime.XmlComposer;

namespace DYMO.CALROREX
{
    /// <summary>
    /// A most-recent-first list of saved label templates, capped at MaxRecent. Every change raises
    /// a single Reset notification rather than item-level events.
    /// </summary>
    public class RecentTemplates: IEnumerable<TemplateInfo>, INotifyCollectionChanged
    {
        #region Internal logic & data

        private static class Tags
        {
            internal const string RecentTemplates = "RecentTemplates";
            internal const string Template = "Template";
            internal const string FileName = "FileName";
        }

        private const int MaxRecent = Consts.RecentTemplatesMaxCount;

        /// <summary>
        /// Index 0 is the newest entry.
        /// </summary>
        List<TemplateInfo> _templates;

        public RecentTemplates()
        {
            _templates = new List<TemplateInfo>();
        }

        #endregion

        #region Interface INotifyCollectionChanged

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void NotifyCollectionChanged() 
        {
            if (CollectionChanged != null)
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion

        #region Load & save

        public void Load(string fileName)
        {
            Trace.TraceInformation("RecentTemplates.Load({0})", fileName);

            //
            // If the file does not exist - it means there's nothing to load and we do nothing.  
            //

            if (!File.Exists(fileName))
            {
                Trace.TraceWarning("Unable to load recent templates: '{0}' does not exists", fileName);
                return;
            }
            
            //
            // Load and parse file.
            // 

            XmlDocument xmlDocument = new XmlDocument();

            // An IOException leaves the document empty, so the loop finds nothing and the current
            // list is replaced by an empty one.
            try
            {
                Tools.LoadXmlFromFile(xmlDocument, fileName);
            }
            catch (IOException e)
            {
                Trace.TraceWarning("Loading recent templates from '{0}' failed: {1}", fileName, ExceptionUtils.GetExceptionTraceInfo(e));
            }

            List<TemplateInfo> templates = new List<TemplateInfo>();

            //
            // Parsing the recent templates elements list
            //
            string path = string.Format(@"/{0}/{1}", Tags.RecentTemplates, Tags.Template);
            foreach (XmlElement element in xmlDocument.SelectNodes(path))
            {
                //
                // There must a be FileName element.
                //
                XmlElement fileNameElement = element[Tags.FileName];
                if (fileNameElement == null)
                {
                    Trace.TraceWarning("RecentTemplates.Load(): missed Tags.FileName, skip item");
                    continue;
                }

                //
                // Templates with non-existing file name are not added to the list.
                //
                string elementFileName = fileNameElement.InnerText;
                if (!File.Exists(elementFileName))
                {
                    Trace.TraceWarning("RecentTemplates.Load(): file '{0}' does not exist, skip it", elementFileName);
                    continue;
                }

                Trace.TraceInformation("RecentTemplates.Load(): added template file '{0}'", elementFileName);
                templates.Add(new TemplateInfo(elementFileName, false, true, MarketRegion.All));
            }

            // The new list is swapped in whole and notified once after parsing, so listeners never
            // see a half-built list.
            _templates = templates;
            NotifyCollectionChanged();
        }

        public void Save(string fileName)
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlElement root = xmlDocument.CreateElement(Tags.RecentTemplates);
            xmlDocument.AppendChild(root);

            NumberFormatInfo nfi = new NumberFormatInfo();
            XmlComposer composer = new XmlComposer("", root, nfi);

            foreach (TemplateInfo info in _templates)
            {
                // Entries without a file name are not written, so they are gone after the next
                // Load.
                if (!string.IsNullOrEmpty(info.FileName))
                {
                    XmlComposer templateElement = new XmlComposer(composer.Add(Tags.Template), composer);
                    templateElement.Add(Tags.FileName, info.FileName);
                }
            }

            Tools.SaveXmlDocument(xmlDocument, fileName, System.Text.Encoding.UTF8);
        }

        #endregion

        #region Processing of labels

        /// <summary>
        /// Saves labelTemplate to the file from getFileNameFunc and puts it first. Duplicates are
        /// compared after StripVariableLabelData on both sides. A template that differs only in
        /// variable data therefore replaces the older entry, and the older file is deleted.
        /// </summary>
        public TemplateInfo Add(Label labelTemplate, Func<string> getFileNameFunc)
        {
            //
            // Looking for duplicates
            //
            Label strippedLabelTemplate = LabelTemplateUtils.StripVariableLabelData(labelTemplate);
            // Entries whose LabelTemplate is null never match.
            var fp = FP.Find(_templates, ti => ti.LabelTemplate != null && LabelTemplateUtils.StripVariableLabelData(ti.LabelTemplate).Equals(strippedLabelTemplate));
            TemplateInfo oldInfo = fp.First;
            if (oldInfo != null)
            {
                //
                // Was found. We should delete it's file, and remove it from the list (so it will be written to
                // the file again).
                //
                Utils.DeleteFileSafe(oldInfo.FileName);
                _templates.Remove(oldInfo);
            }

            //
            // If we already have >= 24 items, we need to delete (24-1)-nth one
            //
            if (_templates.Count >= MaxRecent)
            {
                // Removing from the end keeps the lower indices valid. It trims to MaxRecent - 1
                // entries to leave room for the insert. With 24 entries, index 23 is removed and
                // its file deleted, and the insert brings the count back to 24.
                for (int i = _templates.Count - 1; i >= (MaxRecent - 1); i--)
                {
                    Utils.DeleteFileSafe(_templates[i].FileName);
                    _templates.RemoveAt(i);
                }
            }

            //
            // Save the label to a file.
            //
            string fileName = getFileNameFunc();
            // getFileNameFunc is called once, only after the duplicate and the overflow entries
            // have been removed.
            labelTemplate.Save(fileName);

            TemplateInfo info = new TemplateInfo(labelTemplate, fileName);

            //
            // And insert the new item at zero position
            // 
            _templates.Insert(0, info);
            NotifyCollectionChanged();
            
            return info;
        }

        public void Add(Label labelTemplate, string fileName)
        {
            //
            // Wrap fileName into always returning function and call full version. 
            // 
            Add(labelTemplate, () => fileName);
        }

        #endregion

        #region Processing of recent templates

        /// <summary>
        /// The file is deleted even when info is not in the list. The notification fires only if
        /// the list actually changed.
        /// </summary>
        public void Remove(TemplateInfo info)
        {
            //
            // Delete the file
            //
            if (info != null)
                Utils.DeleteFileSafe(info.FileName);

            //
            // Remove the item from the list
            //
            if (_templates.Remove(info))
                NotifyCollectionChanged();
        }

        /// <summary>
        /// Remove broken label from recent list.
        /// Pdlus, remove labes that not supported by current printer
        /// </summary>
        public void RemoveBrokenAndUnsupported(Printers printers)
        {
            // Items are collected first because removing from _templates inside the foreach would
            // invalidate its enumerator.
            var removeList = new List<TemplateInfo>();

            foreach (TemplateInfo ti in _templates)
            {
                Label label = ti.LabelTemplate;
                //
                // If the item is broken - remove it and delete file 
                // 
                if (label == null)
                {
                    Utils.DeleteFileSafe(ti.FileName);
                    removeList.Add(ti);
                    continue;
                }

                //
                // If the template is not supported by the currently installed printers remove the item from the list.
                // 
                if (!printers.IsLabelTypeSupported(label.Info))
                {
                    // Unlike broken items, unsupported ones keep their file on disk; only the list
                    // entry goes.
                    removeList.Add(ti);
                    continue;
                }

            }

            // No notification is raised when nothing was removed.
            if (removeList.Count == 0)
                return;

            foreach (TemplateInfo ti in removeList)
            {
                _templates.Remove(ti);
            }
            NotifyCollectionChanged();
        }

        #endregion 

#region Implementation of IEnumerable

        public IEnumerator<TemplateInfo> GetEnumerator()
        {
            return _templates.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

#endregion
    }
}
