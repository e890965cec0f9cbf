using System.Xml;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;

namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    /// <summary>
    /// The PrinterToken represents a small object from which a printer
    /// may be identified with deterministic certainty.
    /// </summary>
    public class PrinterToken : IDYMOXMLSerializable
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterToken" /> class.
        /// </summary>
        /// <param name="printer">The printer.</param>
        public PrinterToken(IPrinter printer) 
        {
            Printer = printer;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrinterToken" /> class.
        /// </summary>
        public PrinterToken() { }

        #endregion

        #region Constants
        private const string XMLROOT = "PrinterToken";
        private const string NAME = "Name";
        private const string DRIVERNAME = "DriverName";
        private const string ROLLSELECTION = "RollSelection";
        private const string NONE = "None";

        /// <summary>
        /// Separates name and driver name in the string form read by FromString.
        /// </summary>
        private string _delimiter = "$$";
        #endregion

        #region Overrides

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            var token = false;
            var printerToken = obj as PrinterToken;
            // Name and driver name must match, and roll selection must be either absent on both or
            // present and equal.
            if (printerToken != null && printerToken.DriverName.Equals(DriverName) && printerToken.Name.Equals(Name) && (!RollSelection.HasValue && !printerToken.RollSelection.HasValue || RollSelection.HasValue && printerToken.RollSelection.HasValue && RollSelection.Equals(printerToken.RollSelection)))
                token = true;
            return token;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        public override int GetHashCode()
        {
            // Uses the object's reference hash, so equal tokens can have different hash codes.
            return base.GetHashCode();
        }

        #endregion

        #region Printer
       
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets the driver name.
        /// </summary>
        /// <value>
        /// The name of the driver.
        /// </value>
        public string DriverName { get; set; }

        /// <summary>
        /// Represents the printer's preferred roll selection or default roll
        /// </summary>
        public ERollSelection? RollSelection { get; set; }

        /// <summary>
        /// The Printer.
        /// </summary>
        /// <value>
        /// The printer.
        /// </value>
        public IPrinter Printer
        {
            get
            {
                IPrinter matchedPrinter = null;
                foreach (var printer in ServiceLocator.Instance.CreateServiceFromInterface<IPrinterService>().Value.Printers)
                {
                    // The first printer matching both name and driver name is taken, subject to
                    // the roll check below.
                    if (printer.DriverName == DriverName && printer.Name == Name)
                    {
                        //if preferred roll is defined, handle the roll selection
                        if (RollSelection != null)
                        {
                            // This model has its roll switched to the stored choice instead of
                            // being skipped on a mismatch.
                            if (printer.DriverName == "DYMO LabelWriter 550 Twin Turbo")
                            {
                                //set roll selection and return the printer
                               ((IRollSelection) printer.PrinterCommunication).SetRollSelection((ERollSelection)RollSelection);
                                matchedPrinter = printer;
                                break;
                            }
                            // For other printers with a stored roll, the mismatch skips the
                            // printer, so the getter may return null.
                            if (!((IRollSelection)printer.PrinterCommunication).RollSelection.Equals(RollSelection))
                                continue; //right rolls are not in place
                                
                        }
                        matchedPrinter = printer;
                        break;
                    }
                }
                return matchedPrinter;
            }
            set
            {
                Name = value.Name;
                DriverName = value.DriverName;
                // Only communications supporting roll selection record a roll; others store null,
                // written as None.
                if(value.PrinterCommunication is IRollSelection)
                    RollSelection = ((IRollSelection)value.PrinterCommunication).RollSelection;
                else
                    RollSelection = null;
            }
        }
        #endregion

        #region IDYMOXMLSerializable members
        public void Serialize(XmlWriter writer)
        {
            writer.WriteStartElement(XMLROOT);
            writer.WriteElementString(NAME, Name);
            writer.WriteElementString(DRIVERNAME, DriverName);
            if (RollSelection != null)
                writer.WriteElementString(ROLLSELECTION, RollSelection.ToString());
            else
                writer.WriteElementString(ROLLSELECTION, NONE);
            writer.WriteEndElement();
        }

        public void Deserialize(XmlReader reader)
        {
            reader.ReadStartElement(XMLROOT);
            Name = reader.ReadElementContentAsString(NAME, "");
            DriverName = reader.ReadElementContentAsString(DRIVERNAME, "");
            var str = reader.ReadElementContentAsString(ROLLSELECTION, "");
            // None maps back to null; any other text must parse as an ERollSelection or Enum.Parse
            // throws.
            if (str == NONE)
                RollSelection = null;
            else
                RollSelection = (ERollSelection)System.Enum.Parse(typeof(ERollSelection), str);
            reader.ReadEndElement();
        }
        #endregion

        #region Overloaded Assignment
        public static PrinterToken FromString(string str)
        {
            PrinterToken printerToken = new PrinterToken();
            // The string must contain the delimiter; otherwise IndexOf returns -1 and Substring
            // throws. Roll selection is left null.
            int delimiterIndex = str.IndexOf(printerToken._delimiter);
            printerToken.Name = str.Substring(0, delimiterIndex);
            // Everything after the first delimiter becomes the driver name, delimiters included.
            printerToken.DriverName = str.Substring(delimiterIndex + printerToken._delimiter.Length);
            return printerToken;
        }
        #endregion
    }
}
