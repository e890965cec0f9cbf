/*
 * Builds and caches the label papers described by an embedded XML resource, keyed by printer
 * driver name. The static constructor parses the resource once. Each PrinterGroup maps its driver
 * names to one PaperGroup's papers minus its exclusions, and lists holding a roll paper also
 * receive the custom papers. AddCustomPapers clears both caches, so the next read reparses the
 * resource and rebuilds the flat list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI
{
    public static class PaperInfoFactory
    {
        #region Private Fields

        private const string PAPERS_PATH = "DYMO.LabelAPI.Resources.Papers.xml";

        /// <summary>
        /// Driver name to that driver's papers; null means the resource is parsed again on next
        /// access.
        /// </summary>
        private static Dictionary<string, IEnumerable<IPaperInfo>> _papers;
        /// <summary>
        /// Papers added through AddCustomPapers, unique by Name; null until the first call.
        /// </summary>
        private static List<IPaperInfo> _customPapers;
        /// <summary>
        /// Flat list built lazily by AllPapers and reset whenever custom papers change.
        /// </summary>
        private static List<IPaperInfo> _allPapers;

        #endregion

        #region Private Properties

        private static Dictionary<string, IEnumerable<IPaperInfo>> Papers
        {
            get
            {
                if (_papers == null) LoadPapers();
                return _papers;
            }
        }

        #endregion

        #region Constructors

        static PaperInfoFactory()
        {
            LoadPapers();
        }

        #endregion

        #region Public API

        internal static void AddCustomPapers(List<IPaperInfo> customs)
        {
            if (_customPapers == null) _customPapers = new List<IPaperInfo>();

            foreach (IPaperInfo info in customs)
            {
                AddNoDuplicate(info, _customPapers);
            }

            // Both caches are dropped so the custom papers reach the per-driver lists, which only
            // LoadPapers fills, as well as the flat list.
            _allPapers = null;
            _papers = null;
        }

        /// <summary>
        /// A paper with the same Name is removed and the new one appended, so the last one added
        /// wins and moves to the end.
        /// </summary>
        private static void AddNoDuplicate(IPaperInfo info, List<IPaperInfo> coll)
        {
            IPaperInfo dup = coll.FirstOrDefault(a => a.Name == info.Name);

            if (dup != null) coll.Remove(dup);

            coll.Add(info);
        }

        public static IEnumerable<IPaperInfo> AllPapers
        {
            get
            {
                // Concatenates every driver's list in dictionary order, then the custom papers.
                if (_allPapers == null)
                {
                    _allPapers = new List<IPaperInfo>();

                    foreach (var p in Papers.Keys)
                    {
                        _allPapers.AddRange(Papers[p]);
                    }

                    if (_customPapers != null)
                    {
                        _allPapers.AddRange(_customPapers);
                    }
                }

                return _allPapers;
            }
        }

        public static IEnumerable<IPaperInfo> PapersByPlatform(EPaperPlatform platform)
        {
            return AllPapers.Where(p => p.Platform == platform);
        }

        public static IPaperInfo GetPaperInfoByName(string name)
        {
            // First throws InvalidOperationException when no paper has exactly this name, rather
            // than returning null.
            return AllPapers.First(p => p.Name == name);
        }

        public static IEnumerable<IPaperInfo> GetPaperInfosForPrinter(string driverName)
        {
            // An unknown driver yields an empty list rather than an exception.
            if (Papers.ContainsKey(driverName)) return Papers[driverName];
            return new List<IPaperInfo>();
        }

        #endregion

        #region Private API

        private static void LoadPapers()
        {
            using (new ScopeInvariantLocale())
            {
                XDocument papers;
                using (var stream = typeof(PaperInfoFactory).GetTypeInfo().Assembly.GetManifestResourceStream(PAPERS_PATH))
                {
                    papers = XDocument.Load(stream);
                }

                // Only the outer sequence is materialised. Each group's Papers stays a deferred
                // query, so every enumeration below parses its elements again and yields new
                // IPaperInfo objects per driver.
                var collOfPapers = papers.Descendants("PaperGroup").Select(item => new
                {
                    Id = item.Attribute("Id").Value,
                    Papers = item.Elements().Select(p => IPaperInfoFromXElement(p))
                }).ToArray();

                // Each PrinterGroup needs DriverNames and ExcludedPapers elements, since First
                // throws when either is absent.
                var collOfPrinters = papers.Descendants("PrinterGroup").Select(item => new
                {
                    PaperGroupId = item.Attribute("PaperGroupId").Value,
                    DriverNames = item.Descendants("DriverNames").First().Descendants().Select(p => p.Value),
                    ExcludedPapers = item.Descendants("ExcludedPapers").First().Descendants().Select(p => p.Value)
                }).ToArray();

                _papers = new Dictionary<string, IEnumerable<IPaperInfo>>();

                foreach (var printerGroup in collOfPrinters)
                {
                    foreach (string driverName in printerGroup.DriverNames)
                    {
                        // First throws if no PaperGroup carries the referenced Id; exclusions
                        // compare against paper Name exactly.
                        var papers2 = collOfPapers.Where(p => p.Id == printerGroup.PaperGroupId).First().Papers
                            .Where(item => !printerGroup.ExcludedPapers.Contains(item.Name)).ToList();

                        // Custom papers are appended only to lists containing a roll paper, and
                        // only those added before this parse.
                        if (papers2.FirstOrDefault(p => p.Platform == EPaperPlatform.Roll) != null && _customPapers != null)
                        {
                            papers2.AddRange(_customPapers);
                        }

                        // Dictionary.Add throws ArgumentException if a driver name appears in two
                        // printer groups.
                        _papers.Add(driverName, papers2.ToArray());
                    }
                }
            }
        }

        private static IPaperInfo IPaperInfoFromXElement(XElement element)
        {
            if (element.Name == "Paper") return DieCutPaperInfoFromXElement(element);

            return ContinuousPaperInfoFromXElement(element);
        }

        private static DieCutPaperInfo DieCutPaperInfoFromXElement(XElement element)
        {
            string name = element.Attribute("Name").Value;

            var size = element.Element("Size");
            var printableSize = element.Element("PrintableSize");
            var printableOrigin = element.Element("PrintableOrigin");
            var offset = element.Element("Offset");

            DYMOSize paperSize = new DYMOSize(size.Attribute("Width").Value.AsFloat(),
                size.Attribute("Height").Value.AsFloat());

            DYMOSize printableSize2 = new DYMOSize(printableSize.Attribute("Width").Value.AsFloat(),
                printableSize.Attribute("Height").Value.AsFloat());

            DYMOPoint printableOrigin2 = new DYMOPoint(printableOrigin.Attribute("X").Value.AsFloat(),
                printableOrigin.Attribute("Y").Value.AsFloat());

            // Only the offset is converted at once; size, printable size and origin stay in twips
            // until the margins are derived.
            DYMOPoint offset2 = new DYMOPoint(offset.Attribute("X").Value.AsFloat().TwipsToInches(),
                offset.Attribute("Y").Value.AsFloat().TwipsToInches());

            float marginLeft = printableOrigin2.X.TwipsToInches();
            // Right margin is the width left after the printable width and the left origin; width
            // 3000, printable width 2700 and origin X 150 leave 150 twips before conversion.
            float marginRight = (paperSize.Width - printableSize2.Width - printableOrigin2.X).TwipsToInches();
            float marginTop = printableOrigin2.Y.TwipsToInches();
            float marginBottom = (paperSize.Height - printableSize2.Height - printableOrigin2.Y).TwipsToInches();

            LabelMargin paperMargin = new LabelMargin(marginLeft, marginRight, marginTop, marginBottom);

            ELabelOrientation orientation;
            // Only the exact, case-sensitive text Portrait selects portrait; any other value gives
            // landscape.
            if (element.Element("DefaultOrientation").Value.Equals("Portrait")) orientation = ELabelOrientation.Portrait;
            else orientation = ELabelOrientation.Landscape;

            return new DieCutPaperInfo(paperMargin, paperSize.Width.TwipsToInches(), paperSize.Height.TwipsToInches(),
                offset2, name, EPaperPlatform.Roll, orientation);
        }

        private static ContinuousPaperInfo ContinuousPaperInfoFromXElement(XElement element)
        {
            string name = element.Attribute("Name").Value;
            // Enum.Parse throws if the TapeWidth text names no ETapeWidth member.
            ETapeWidth tapeWidth = (ETapeWidth)Enum.Parse(typeof(ETapeWidth), element.Attribute("TapeWidth").Value);

            var leader = element.Element("Leader");
            var trailer = element.Element("Trailer");
            var width = element.Element("Width");
            var printableWidth = element.Element("PrintableWidth");

            float marginTop = leader.Value.AsFloat().TwipsToInches();
            float marginBottom = trailer.Value.AsFloat().TwipsToInches();
            float paperWidth = width.Value.AsFloat().TwipsToInches();
            float paperPrintableWidth = printableWidth.Value.AsFloat().TwipsToInches();
            // The non-printable width is split evenly: width 1440 and printable width 1080 twips
            // leave 180 twips per side, expressed in inches.
            float marginLeftRight = (paperWidth - paperPrintableWidth) / 2f;

            return new ContinuousPaperInfo(new LabelMargin(marginLeftRight, marginLeftRight, marginTop, marginBottom),
                paperWidth, name, EPaperPlatform.D1, tapeWidth);
        }

        #endregion
    }
}
