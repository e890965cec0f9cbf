/*
 * Builds, on first access, one shared table of printer models keyed by model name. The table is
 * read from an XML resource embedded in this assembly, and each Printer element becomes one
 * PrinterInfo. Printers looks up installed drivers here to filter and classify them.
 */
namespace DYMO.CALROREX.Runtime.PrinterSupport
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml;

    public class PrinterInfoDictionary : Dictionary<string, PrinterInfo>
    {
        private static PrinterInfoDictionary _instance = null;

        public static PrinterInfoDictionary Instance
        {
            get
            {
                // Created lazily. If LoadFromXml throws, _instance stays null and the next access
                // tries again.
                if (_instance == null)
                {
                    _instance = new PrinterInfoDictionary();
                }
                return _instance;
            }
        }

        private PrinterInfoDictionary()
        {
            LoadFromXml();
        }

        private void LoadFromXml()
        {
            XmlDocument doc = new System.Xml.XmlDocument();
            // With no resolver set, loading does not fetch external DTDs or entities referenced by
            // the resource.
            doc.XmlResolver = null;
            doc.Load(Assembly.GetExecutingAssembly().GetManifestResourceStream("DYMO.CALROREX.Runtime.Resources.DYMOPrintingSupport.xml"));

            XmlNodeList printerNodeList = doc.SelectNodes("DYMOPrintingSupport/Printers/Printer");
            foreach (XmlNode printerNode in printerNodeList)
            {
                string driverName = "";
                int alignedLeader = 0;
                string driverType = "";
                bool isPnp = false;
                bool supportsAutoCut = false;
                bool supportsRS = false;

                // Child elements are matched by exact, case-sensitive name, and unknown ones are
                // ignored. A missing element keeps its default, so a Printer with no ModelName is
                // keyed by an empty string.
                foreach (XmlNode node in printerNode.ChildNodes)
                {
                    if (node.Name.Equals("ModelName"))
                    {
                        driverName = node.InnerText;
                    }
                    else if (node.Name.Equals("DriverType"))
                    {
                        driverType = node.InnerText;
                    }
                    else if (node.Name.Equals("AlignedLeader"))
                    {
                        // TryParse already yields 0 on failure; this branch makes that explicit.
                        // Example: 'abc' gives 0.
                        if (!int.TryParse(node.InnerText, out alignedLeader))
                        {
                            alignedLeader = 0; ;
                        }
                    }
                    else if (node.Name.Equals("Attributes"))
                    {
                        // Only the presence of each attribute element matters, not its content.
                        // Example: <Attributes><AutoCut/><Pnp/></Attributes> sets AutoCut and Pnp
                        // to true and leaves roll switching false.
                        foreach (XmlNode attributeNode in node.ChildNodes)
                        {
                            if (attributeNode.Name.Equals("AutoCut"))
                            {
                                supportsAutoCut = true;
                            }
                            else if (attributeNode.Name.Equals("Pnp"))
                            {
                                isPnp = true;
                            }
                            else if (attributeNode.Name.Equals("RollSwitching"))
                            {
                                supportsRS = true;
                            }
                        }
                    }
                }

                // Dictionary.Add throws ArgumentException on a repeated model name, which ends the
                // load and leaves the singleton unset.
                this.Add(driverName, new PrinterInfo(driverName, driverType, isPnp, supportsAutoCut, supportsRS, alignedLeader));
            }
        }
    }
}
