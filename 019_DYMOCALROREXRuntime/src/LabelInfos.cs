/*
 * Builds an in-memory catalogue of label descriptions from an embedded Labels.xml resource when
 * constructed. Each die-cut and continuous label element is wrapped in an XmlRetriever and turned
 * into the matching LabelInfo subclass, and all of them go into one list. The typed views and id
 * lookups filter that single list, which nothing changes after construction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    public class LabelInfos : IEnumerable<LabelInfo>
    {
        /// <summary>
        /// Holds die-cut entries first, then continuous ones, each group in document order, and
        /// enumeration and lookups see this order.
        /// </summary>
        private readonly List<LabelInfo> _labelInfos;

        public IEnumerable<DieCutLabelInfo> DieCutInfos
        {
            get
            {
                return
                    FP.Filter(
                        FP.Map(_labelInfos, li => li as DieCutLabelInfo),
                        li => li != null);
            }
        }

        public IEnumerable<ContinuousLabelInfo> ContinuousInfos
        {
            get
            {
                return
                    FP.Filter(
                        FP.Map(_labelInfos, li => li as ContinuousLabelInfo),
                        li => li != null);
            }
        }

        /// <summary>
        /// Generic form of the two typed views: each entry is cast with as, and entries that are
        /// not of type T are dropped.
        /// </summary>
        public IEnumerable<T> Infos<T>() where T : class
        {
            return
                    FP.Filter(
                        FP.Map(_labelInfos, li => li as T),
                        li => li != null);
        }

        public LabelInfos()
        {
            _labelInfos = new List<LabelInfo>();
            // Loading runs inside the constructor, so a failure to read or parse the resource
            // surfaces from new LabelInfos().
            LoadBuildInInfos();
        }

        private void LoadBuildInInfos()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Utils.GetResourceStream(@"Resources/Labels.xml").Stream);

            LoadInfosFromXml(doc);
        }

        private void LoadInfosFromXml(XmlNode doc)
        {
            // A fresh NumberFormatInfo does not depend on the machine's culture, and setting "."
            // and no group separator gives every XmlRetriever a fixed number format.
            NumberFormatInfo numberFormatInfo = new NumberFormatInfo();

            numberFormatInfo.NumberGroupSeparator = string.Empty;
            numberFormatInfo.NumberDecimalSeparator = ".";

            LoadLabelInfos(doc, numberFormatInfo);
        }

        private void LoadLabelInfos(XmlNode doc, IFormatProvider numberFormatInfo)
        {
            LoadDieCutLabels(doc, numberFormatInfo);
            LoadContinuousLabels(doc, numberFormatInfo);
        }

        private void LoadDieCutLabels(XmlNode doc, IFormatProvider numberFormatInfo)
        {
            // This absolute XPath matches only DieCutLabel elements directly under the root Labels
            // element.
            foreach (XmlElement node in doc.SelectNodes("/Labels/DieCutLabel"))
            {
                var xmlReader = new XmlRetriever(node, numberFormatInfo, (VersionNumber)null);
                LabelInfo info = new DieCutLabelInfo(xmlReader);
                _labelInfos.Add(info);
            }
        }

        private void LoadContinuousLabels(XmlNode doc, IFormatProvider numberFormatInfo)
        {
            foreach (XmlElement node in doc.SelectNodes("/Labels/ContinuousLabel"))
            {
                var xmlReader = new XmlRetriever(node, numberFormatInfo, (VersionNumber)null);
                LabelInfo info = new ContinuousLabelInfo(xmlReader);
                _labelInfos.Add(info);
            }
        }

        public LabelInfo GetLabelInfoById(string id)
        {
            // List.Find returns the first entry with that id, of either kind, or null when none
            // matches.
            return _labelInfos.Find(li => li.Id == id);
        }

        public DieCutLabelInfo GetDieCutLabelInfoById(string id)
        {
            // Searches only the die-cut view, so a continuous label with the same id is never
            // returned here.
            return FP.Find(DieCutInfos, li => li.Id == id).First;
        }

        public ContinuousLabelInfo GetContinuousLabelInfoById(string id)
        {
            return FP.Find(ContinuousInfos, li => li.Id == id).First;
        }

        public IEnumerator<LabelInfo> GetEnumerator()
        {
            return _labelInfos.GetEnumerator();
        }

        [NoCoverage]
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
