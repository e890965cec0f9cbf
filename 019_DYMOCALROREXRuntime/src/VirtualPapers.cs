/*
 * Reads a table of virtual papers from an embedded XML resource into a static singleton and
 * answers which die-cut or continuous papers a printer driver supports. Paper groups, each with an
 * Id, hold the full paper descriptions. Printer groups list driver names, plus the names of the
 * papers they accept from one paper group. A lookup finds the printer group whose driver list
 * contains the driver name, then the paper group with that group's PaperGroupId, then filters or
 * searches it by paper name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// Links the driver names of one printer family to the paper names it may use, tagged with the
    /// id of the paper group those names belong to.
    /// </summary>
    [NoCoverage]
    public class PrinterGroup
    {
        private readonly IEnumerable<string> _drivers;
        private readonly IdList<string> _papers;

        public PrinterGroup(IEnumerable<string> drivers, IdList<string> papers)
        {
            _drivers = drivers;
            _papers = papers;
        }

        public IEnumerable<string> Drivers
        {
            get { return _drivers; }
        }

        public IdList<string> Papers
        {
            get { return _papers; }
        }
    }

    public class VirtualPapers
    {
        #region Constants & Data

        private readonly List<IdList<DieCutPaperInfo>> _dieCutPaperGroups;
        private readonly List<IdList<ContinuousPaperInfo>> _continuousPaperGroups;
        private readonly List<PrinterGroup> _printerGroups;
        private readonly PaperGroups<DieCutPaperInfo> _dieCutPapers;
        private readonly PaperGroups<ContinuousPaperInfo> _continuousPapers;

        /// <summary>
        /// Built by the static field initializer, so the XML resource is read once; an exception
        /// thrown while loading reaches callers wrapped in a TypeInitializationException.
        /// </summary>
        public static VirtualPapers Instance = new VirtualPapers();
        #endregion

        #region Properties

        public PaperGroups<DieCutPaperInfo> DieCutPapers
        {
            get { return _dieCutPapers; }
        }

        public PaperGroups<ContinuousPaperInfo> ContinuousPapers
        {
            get { return _continuousPapers; }
        }

        public IEnumerable<PrinterGroup> PrinterGroups
        {
            get { return _printerGroups; }
        }

        #endregion

        #region Constructors

        private VirtualPapers()
        {
            _dieCutPaperGroups = new List<IdList<DieCutPaperInfo>>();
            _continuousPaperGroups = new List<IdList<ContinuousPaperInfo>>();
            _printerGroups = new List<PrinterGroup>();
            // Fills the three lists from the XML; the two wrappers below hold these same list
            // objects.
            Load(_dieCutPaperGroups, _continuousPaperGroups, _printerGroups);
            _dieCutPapers = new PaperGroups<DieCutPaperInfo>(this, _dieCutPaperGroups);
            _continuousPapers = new PaperGroups<ContinuousPaperInfo>(this, _continuousPaperGroups);
        }

        #endregion

        #region PaperGroups

        /// <summary>
        /// Exposes one kind of paper group, die-cut or continuous, for enumeration and for lookup
        /// by driver name. The indexers delegate to the owning VirtualPapers, because the printer
        /// groups live there.
        /// </summary>
        public class PaperGroups<T> : IEnumerable<IdList<T>> where T : class, IPaperInfo
        {
            private readonly VirtualPapers _virtualPapers;
            private readonly IEnumerable<IdList<T>> _paperGroups;

            internal PaperGroups(
                VirtualPapers virtualPapers,
                IEnumerable<IdList<T>> paperGroups)
            {
                _virtualPapers = virtualPapers;
                _paperGroups = paperGroups;
            }

            /// <summary>
            /// Returns null, not an empty sequence, when no printer group lists the driver name.
            /// </summary>
            public IEnumerable<T> this[string driverName]
            {
                get { return _virtualPapers.GetPaperInfos(driverName, _paperGroups); }
            }

            /// <summary>
            /// Returns null when the driver is unknown or when its printer group does not list the
            /// paper name.
            /// </summary>
            public T this[string driverName, string paperName]
            {
                get { return _virtualPapers.GetPaperInfo(driverName, paperName, _paperGroups); }
            }

            public IEnumerator<IdList<T>> GetEnumerator()
            {
                return _paperGroups.GetEnumerator();
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        #endregion

        #region Methods

        private static void Load(
            ICollection<IdList<DieCutPaperInfo>> paperGroups,
            ICollection<IdList<ContinuousPaperInfo>> continuousPaperGroups,
            ICollection<PrinterGroup> printerGroups)
        {
            var xmlDoc = new XmlDocument();
            xmlDoc.Load(Utils.GetResourceStream("Resources/VirtualPapers.xml").Stream);
            // Both paper passes walk the same PaperGroup elements, die-cut papers from Paper
            // children and continuous ones from ContinuousPaper children. As a result, every
            // PaperGroup element adds one entry to each list, possibly an empty one.
            LoadPaperGroups(xmlDoc, paperGroups, "Paper");
            LoadPaperGroups(xmlDoc, continuousPaperGroups, "ContinuousPaper");
            LoadPrinterGroups(xmlDoc, printerGroups);
        }

        private static void LoadPrinterGroups(XmlNode doc, ICollection<PrinterGroup> printerGroups)
        {
            var printerGroupNodes = doc.SelectNodes("/VirtualPapers/PrinterGroups/PrinterGroup");
            foreach (XmlNode printerGroupNode in printerGroupNodes)
            {
                printerGroups.Add(LoadPrinterGroup(printerGroupNode));
            }
        }

        private static PrinterGroup LoadPrinterGroup(XmlNode printerGroupNode)
        {
            // Load driver names
            var driverNames = new List<string>();
            var driverNameNodes = printerGroupNode.SelectNodes("DriverNames/DriverName");
            foreach (XmlNode driverNameNode in driverNameNodes)
            {
                driverNames.Add(driverNameNode.InnerText);
            }

            // Load paper names
            var paperNames = new List<string>();
            var paperNameNodes = printerGroupNode.SelectNodes("Papers/PaperName");
            foreach (XmlNode paperNameNode in paperNameNodes)
            {
                paperNames.Add(paperNameNode.InnerText);
            }

            // The group id comes from the PaperGroupId attribute of the Papers element; if that
            // element or attribute is absent, reading it throws a NullReferenceException.
            var paperNodes = printerGroupNode.SelectSingleNode("Papers");
            var papers = new IdList<string>(paperNodes.Attributes["PaperGroupId"].Value, paperNames);
            return new PrinterGroup(driverNames, papers);
        }

        private static void LoadPaperGroups<T>(
            XmlNode doc, 
            ICollection<IdList<T>> paperGroups,
            string paperTag) where T : class
        {
            var paperGroupNodes = doc.SelectNodes("/VirtualPapers/PaperGroups/PaperGroup");
            foreach (XmlNode paperGroupNode in paperGroupNodes)
            {
                paperGroups.Add(LoadPaperGroup<T>(paperGroupNode, paperTag));
            }
        }

        private static IdList<T> LoadPaperGroup<T>(XmlNode paperGroupNode, string paperTag) where T: class
        {
            var papers = new List<T>();
            // Selects the direct child elements with the given tag, in document order.
            var paperNodes = paperGroupNode.SelectNodes(paperTag);
            foreach (XmlElement paperNode in paperNodes)
            {
                papers.Add(LoadPaper<T>(paperNode));
            }

            return new IdList<T>(paperGroupNode.Attributes["Id"].Value, papers);
        }

        private static T LoadPaper<T>(XmlElement paperNode) where T: class
        {
            // The retriever is given a number format whose decimal separator is a dot rather than
            // the current culture's separator.
            var nfi = new NumberFormatInfo { NumberDecimalSeparator = "." };
            var r = new XmlRetriever(paperNode, nfi, null);
            // T is compared by exact type, so a subclass such as CustomPaper falls through to the
            // exception at the end. The false argument marks papers loaded here as not
            // driver-defined.
            if (typeof (T) == typeof (DieCutPaperInfo))
            {
                return new DieCutPaperInfo(
                    paperNode.Attributes["Name"].Value,
                    r.AsSize("Size").ToPixels(),
                    r.AsSize("PrintableSize").ToPixels(),
                    r.AsPoint("PrintableOrigin").ToPixels(),
                    r.AsPoint("Offset").ToPixels(),
                    false) as T;
            }

            if (typeof (T) == typeof (ContinuousPaperInfo))
            {
                // This constructor rejects a negative leader or trailer, a non-positive width or
                // printable width, or a printable width larger than the width, so one bad resource
                // entry fails the whole load.
                return new ContinuousPaperInfo(
                    paperNode.Attributes["Name"].Value,
                    r.AsDouble("Leader").ToPixels(),
                    r.AsDouble("Trailer").ToPixels(),
                    r.AsDouble("Width").ToPixels(),
                    r.AsDouble("PrintableWidth").ToPixels(),
                    r.AsPoint("Offset").ToPixels()) as T;
            }

            throw new ArgumentException(Strings.VirtualPaper_InvalidPaperInfoType);
        }

        private T GetPaperInfo<T>(
            string driverName, string paperName, 
            IEnumerable<IdList<T>> paperGroups) where T : class, IPaperInfo
        {
            var printerGroup = FP.Find(_printerGroups, pg => FP.Exists(pg.Drivers, driverName)).First;
            // With no matching printer group the default value is returned, which is null for
            // these class types.
            if (printerGroup == null)
            {
                return default(T);
            }

            // Checking the printer's name list first means a paper that exists in the group but is
            // not listed for this printer is not returned.
            if (!FP.Exists(printerGroup.Papers, paperName))
            {
                return default(T);
            }

            var paperGroup = FP.Find(paperGroups, pg => pg.Id == printerGroup.Papers.Id).First;
            // Paper names are compared with string ==, which is ordinal and case-sensitive.
            return FP.Find(paperGroup, pi => pi.Name == paperName).First;
        }

        private IEnumerable<T> GetPaperInfos<T>(string driverName, IEnumerable<IdList<T>> paperGroups)
            where T : class, IPaperInfo
        {
            var printerGroup = FP.Find(_printerGroups, pg => FP.Exists(pg.Drivers, driverName)).First;
            if (printerGroup == null)
            {
                return null;
            }

            var printerPapers = printerGroup.Papers;
            var paperGroup = FP.Find(paperGroups, pg => pg.Id == printerPapers.Id).First;
            // Evaluated lazily on each enumeration, keeping the paper group's order. For example,
            // papers A, B, C with a printer list of C, A yield A then C. The name check is a
            // linear search of the printer's list.
            return paperGroup.Where(pi => printerPapers.Contains(pi.Name));
        }

        #endregion
    }
}
