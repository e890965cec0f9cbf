using System;
using System.Linq;


namespace DYMO.CALROREX.SDK
{
    //
    // Represents a Label object, similar to a TextBox in MS Word
    //
    // string LabelID [readonly]   : string that identifies a Label
    // IDLSLabelObjectList LabelObjectList [readonly]
    //      : a list of label objects used to update dynamic information
    //
    // bool SaveAsFile(string fileName) : writes the label to disk
    // void AddTextDataSource(IDLSLabelObject labelObject, IDLSTextDataList dataList)
    //      : call when you have a Text Object that is dynamic and need the array of strings
    //        returned from that object's PostScript file
    //
    // bool RemoveTextDataSource(IDLSLabelObject labelObject)
    //      : call to remove the data list
    // bool IsSupportedByPrinter(IDLSPrinter printer) 
    //      : call before calling print to make sure your label and printer are compatible
    // bool Print(string printJobTitle, IDLSPrinter printer, int copies, bool isRightToLeft)
    //      : call to print to the printer
    // bool PrintOnTray(string printJobTitle, IDLSPrinter printer, CALROREXPrinterTray tray, int copies, bool isRightToLeft)
    //      : call to print to the printer and to the specified tray

    interface IDLSLabel
    {
        /// <summary>
        /// Objects on the layout, used to find the ones whose text can be changed.
        /// </summary>
        IDLSLabelObjectList LabelObjectList { get; }
        string LabelID { get; }
        /// <summary>
        /// The result reports success, so callers check it rather than expecting an exception.
        /// </summary>
        bool SaveAsFile(string fileName);
        /// <summary>
        /// Links a list of strings to one object on the label.
        /// </summary>
        void AddTextDataSource(IDLSLabelObject labelObject, IDLSTextDataList dataList);
        /// <summary>
        /// Returns false when the object had no list attached.
        /// </summary>
        bool RemoveTextDataSource(IDLSLabelObject labelObject);
        /// <summary>
        /// Removes every list added through AddTextDataSource.
        /// </summary>
        void ClearDataSources();
        /// <summary>
        /// Call this before Print or PrintOnTray, because those assume the label and printer match.
        /// </summary>
        bool IsSupportedByPrinter(IDLSPrinter printer);
        bool Print(string printJobTitle, IDLSPrinter printer, int copies, bool isRightToLeft);
        /// <summary>
        /// Tray choices are the twin-turbo ones in CALROREXPrinterTray.
        /// </summary>
        bool PrintOnTray(string printJobTitle, IDLSPrinter printer, CALROREXPrinterTray tray, int copies, bool isRightToLeft);
    }
}
