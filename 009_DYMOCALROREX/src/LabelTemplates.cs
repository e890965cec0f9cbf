/*
 * Keeps an editable, observable list of label template entries and reads it from, or writes it to,
 * XML made of LabelTemplate elements. Load adds to the existing entries without clearing them. It
 * parses FileName and IsBuiltIn plus the optional MarketRegion, UpgradeVersion and UpgradeAddFirst
 * attributes, and it drops user-defined entries whose file is missing. Save writes only FileName,
 * IsBuiltIn and MarketRegion, so a save followed by a load loses the upgrade settings. Lookups by
 * id go through each entry's LabelTemplate.Info.Id, and the ICollection members pass straight
 * through to the backing collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using DYMO.Common;
using DYMO.CALROREX.Runtime;
using XmlComposer = DYMO.CALROREX.Runtime.XmlComposer;
using DYMO.WPFCommon;

namespace DYMO.CALROREX
{
    public class LabelTemplates : ICollection<TemplateInfo>
    {
        /// <summary>
        /// The Templates property returns this same instance, so callers see every Add, Insert,
        /// Remove and Clear made here as collection change notifications.
        /// </summary>
        private readonly ObservableCollection<TemplateInfo> _templates;

        /// <summary>
        /// Colection of templates information
        /// </summary>
        public IEnumerable<TemplateInfo> Templates
        {
            get { return _templates; }
        }

        public LabelTemplates()
        {
            _templates = new ObservableCollection<TemplateInfo>();
        }

        /// <summary>
        /// Entries are appended, so calling Load twice on the same object duplicates every entry.
        /// Entries with no FileName or IsBuiltIn are skipped with a warning.
        /// </summary>
        public void Load(Stream stream)
        {
            var document = new XmlDocument();
            document.Load(stream);

            foreach (XmlElement element in document.SelectNodes("/Templates/LabelTemplate"))
            {
                if (element.Attributes["FileName"] == null || element.Attributes["IsBuiltIn"] == null)
                {
                    Trace.TraceWarning("LabelTemplates.Load(): FileName or IsBuiltIn atributes are missed '{0}', skiped", element.OuterXml);
                    continue;
                }
                var filename = element.Attributes["FileName"].Value;
                
                // bool.Parse accepts only "true" or "false", ignoring case and surrounding
                // whitespace. Any other value throws, which stops the load and keeps the entries
                // already added.
                var isBuiltIn = bool.Parse(element.Attributes["IsBuiltIn"].Value);
                //if MarketRegion print attribute is not specified in xml, specify ALL
                var region = MarketRegion.All;
                if (element.Attributes["MarketRegion"] != null)
                {
                    try
                    {
                        // The match ignores case, so "all" parses. An unparsable name logs an
                        // error and leaves region as All.
                        region = (MarketRegion) Enum.Parse(typeof (MarketRegion), element.Attributes["MarketRegion"].Value, true);
                    }
                    catch (ArgumentException ex)
                    {
                        Trace.TraceError("unable to parse string '{0}' as MarketRegion enum: {1}", element.Attributes["MarketRegion"].Value, ExceptionUtils.GetExceptionTraceInfo(ex));
                    }
                }

                //this field is used for the label upgrade
                Version upgradeVersion = null;
                if (element.Attributes["UpgradeVersion"] != null)
                {
                    try
                    {
                        upgradeVersion = new Version(element.Attributes["UpgradeVersion"].Value);

                        // A major version of 0, for example "0.9", counts as no upgrade. A string
                        // such as "3" or "abc" makes the Version constructor throw, so the error
                        // is logged and the value stays null.
                        if (upgradeVersion.Major == 0)
                        {
                            upgradeVersion = null;
                        }
                    } // error is not critical - just print an error
                    catch (Exception ex)
                    {
                        Trace.TraceError("Unable to parse UpgradeVersion: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
                        upgradeVersion = null;
                    }
                }
                //this field is optional
                //this action will move the template to the top of the list
                var upgradeAddFirst = false;
                if (element.Attributes["UpgradeAddFirst"] != null)
                {
                    // This has the same bool.Parse rule as IsBuiltIn, so a bad value here also
                    // aborts the load.
                    upgradeAddFirst = bool.Parse(element.Attributes["UpgradeAddFirst"].Value);
                }

                // Built-in entries are added without a file check. A relative user path is checked
                // against the process's current directory.
                if (!isBuiltIn && !File.Exists(filename))
                {
                    Trace.TraceInformation("LabelTemplates.Load(): user-defined template file is not existed '{0}', skiped", filename);
                    continue;
                }

                _templates.Add(new TemplateInfo(filename, isBuiltIn, region, upgradeVersion, upgradeAddFirst));
                Trace.TraceInformation("LabelTemplates.Load(): Loaded template info ('{0}', {1})", filename, isBuiltIn);
            }
        }

        public void Save(Stream stream)
        {
            var document = new XmlDocument();
            document.AppendChild(document.CreateElement("Templates"));

            var composer = new XmlComposer("", document.DocumentElement, null);
            foreach (var ti in _templates)
            {
                //ignore unknown templates
                if (string.IsNullOrEmpty(ti.FileName)) continue;

                // IsBuiltIn.ToString() gives "True" or "False", which bool.Parse reads back.
                // UpgradeVersion and UpgradeAddFirst are not written, so a reload turns them into
                // null and false.
                composer.Add("LabelTemplate", new Dictionary<string, string> { 
                    { "FileName", ti.FileName }, 
                    { "IsBuiltIn", ti.IsBuiltIn.ToString() },
                    { "MarketRegion", ti.MarketRegion.ToString() },
                });
            }

            // Disposing this XmlTextWriter also closes the stream that was passed in, so the
            // caller cannot keep using that stream after Save.
            using (var writer = new XmlTextWriter(stream, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 1;
                writer.IndentChar = '\t';
                document.Save(writer);
            }
        }

        public Label GetLabelTemplateById(string id)
        {
            var ti = GetTemplateInfoById(id);
            if (ti == null) return null;
            return ti.LabelTemplate;
        } 

        /// <summary>
        /// This scans entries in order and returns the first one whose LabelTemplate.Info.Id equals
        /// id. GetLabelTemplateById depends on a null result when nothing matches.
        /// </summary>
        public TemplateInfo GetTemplateInfoById(string id)
        {
            return FP.Find(_templates, ti => ti.LabelTemplate.Info.Id == id).First;
        } 

        #region IEnumerable realization

        public IEnumerator<TemplateInfo> GetEnumerator()
        {
            return _templates.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region ICollection realization

        public void Add(TemplateInfo item)
        {
            _templates.Add(item);
        }

        /// <summary>
        /// Add template and move it to the top of the list
        /// </summary>
        /// <param name="item"></param>
        public void AddFirst(TemplateInfo item)
        {
            // Inserting at index 0 shifts every existing entry down by one, and the collection
            // raises a single Add notification at position 0.
            _templates.Insert(0, item);
        }

        public void Clear()
        {
            _templates.Clear();
        }

        public bool Contains(TemplateInfo item)
        {
            return _templates.Contains(item);
        }

        public void CopyTo(TemplateInfo[] array, int arrayIndex)
        {
            _templates.CopyTo(array, arrayIndex);
        }

        public bool Remove(TemplateInfo item)
        {
            return _templates.Remove(item);
        }

        public int Count
        {
            get { return _templates.Count; }
        }

        /// <summary>
        /// This returns false, because every mutator here writes directly to the backing
        /// collection.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion
    }
}
