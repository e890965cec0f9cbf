/*
 * Adapts runtime printers, label types, labels and label objects to the IDLS interfaces, and
 * runtime barcode and circular-text objects to the ISDK interfaces of the nested namespace. The
 * printer, label-type and label-object lists copy their entries into a private List when built,
 * and their index lookups return null when out of range. A label from the class factory keeps a
 * map from object name to a list of text lines. Printing turns that map into one text record per
 * line and chooses print parameters from the runtime printer's class. The ISDK wrappers share a
 * die-cut label, read and move object bounds through it, and scale coordinates by 15.
 */
namespace DYMO.CALROREX.SDK
{
    using DYMO.Common;
    using DYMO.CALROREX.Runtime;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Read-only view over one runtime printer. Each property asks the wrapped object on every read
    /// and caches nothing.
    /// </summary>
    internal class CALROREXPrinter : IDLSPrinter
    {
        private DYMO.CALROREX.Runtime.Printer _printer;

        public CALROREXPrinter(DYMO.CALROREX.Runtime.Printer printer)
        {
            this._printer = printer;
        }

        public string Name
        {
            get
            {
                return this._printer.Name;
            }
        }

        public string DriverName
        {
            get
            {
                return this._printer.DriverName;
            }
        }

        public CALROREXPrinterType Type
        {
            get
            {
                // The tape check runs first. A LabelWriter with roll switching reports the twin
                // type. Every other printer, including one that is neither class, falls through to
                // the plain LabelWriter value.
                if (this._printer is DYMO.CALROREX.Runtime.TapePrinter)
                {
                    return CALROREXPrinterType.CALROREXTapePrinter;
                }
                DYMO.CALROREX.Runtime.LabelWriterPrinter printer = this._printer as DYMO.CALROREX.Runtime.LabelWriterPrinter;
                if ((printer != null) && printer.IsRollSwitchingSupported)
                {
                    return CALROREXPrinterType.CALROREXLabelWriterTwinTurbo;
                }
                return CALROREXPrinterType.CALROREXLabelWriter;
            }
        }

        public bool IsOnline
        {
            get
            {
                return this._printer.IsConnected;
            }
        }

        public bool IsLocal
        {
            get
            {
                return this._printer.IsLocal;
            }
        }
    }

    /// <summary>
    /// Holds the printers found at construction or at the last Refresh. Printers added or removed
    /// later do not show until Refresh is called again.
    /// </summary>
    [ComVisible(false), Guid("7E287B9C-D4DA-44b6-A7A2-5DB28C8D1299")]
    internal class CALROREXPrinterList : IDLSPrinterList
    {
        private List<CALROREXPrinter> _list = new List<CALROREXPrinter>();

        public CALROREXPrinterList()
        {
            // Filling the list here means Count and the lookups work without a separate Refresh
            // call.
            this.Refresh();
        }

        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        /// <summary>
        /// Each read builds a new Printers collection. CALROREXLabel enumerates it by name, so
        /// printing and support checks see the current printers rather than this list's copy.
        /// </summary>
        public static DYMO.CALROREX.Runtime.Printers Printers
        {
            get
            {
                return new DYMO.CALROREX.Runtime.Printers((PrinterCategory) 0x13);
            }
        }

        public void Refresh()
        {
            // Clearing first prevents duplicates on repeated Refresh calls and keeps indices in
            // step with the fresh enumeration.
            this._list.Clear();
            foreach (DYMO.CALROREX.Runtime.Printer printer in Printers)
            {
                this._list.Add(new CALROREXPrinter(printer));
            }
        }

        public IDLSPrinter Printer(int index)
        {
            // Out-of-range indices, negatives included, yield null rather than throwing.
            if ((index >= 0) && (index < this._list.Count))
            {
                return this._list[index];
            }
            return null;
        }

        public IDLSPrinter PrinterByName(string name)
        {
            foreach (CALROREXPrinter printer in this._list)
            {
                // String equality is ordinal and case-sensitive. The first match in enumeration
                // order wins, and null is returned when nothing matches.
                if (printer.Name == name)
                {
                    return printer;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Wraps one runtime label object. Its typed constructors accept only address, text, barcode
    /// and circular-text objects, which is why CALROREXLabelObjectList skips every other kind.
    /// </summary>
    internal class CALROREXLabelObject : IDLSLabelObject
    {
        private DYMO.CALROREX.Runtime.LabelObject _labelObj;

        public CALROREXLabelObject(DYMO.CALROREX.Runtime.AddressObject labelObj)
        {
            this._labelObj = labelObj;
        }

        public CALROREXLabelObject(DYMO.CALROREX.Runtime.TextObject labelObj)
        {
            this._labelObj = labelObj;
        }

        public CALROREXLabelObject(DYMO.CALROREX.Runtime.BarcodeObject labelObj)
        {
            this._labelObj = labelObj;
        }

        public CALROREXLabelObject(DYMO.CALROREX.Runtime.CircularTextObject labelObj)
        {
            this._labelObj = labelObj;
        }

        public CALROREXLabelObjectType Type
        {
            get
            {
                // The checks run in this order and the first match wins. A runtime object that
                // matches more than one test reports the earliest type listed.
                if (this._labelObj is DYMO.CALROREX.Runtime.AddressObject)
                {
                    return CALROREXLabelObjectType.Address;
                }
                if (this._labelObj is DYMO.CALROREX.Runtime.TextObject)
                {
                    return CALROREXLabelObjectType.Text;
                }
                if (this._labelObj is DYMO.CALROREX.Runtime.BarcodeObject)
                {
                    return CALROREXLabelObjectType.Barcode;
                }
                if (this._labelObj is DYMO.CALROREX.Runtime.CircularTextObject)
                {
                    return CALROREXLabelObjectType.CircularText;
                }
                return CALROREXLabelObjectType.Text;
            }
        }

        public string Name
        {
            get
            {
                return this._labelObj.Name;
            }
        }

        /// <summary>
        /// Reads go through TextData.Text, while writes assign the runtime object's Data property
        /// directly.
        /// </summary>
        public string TextData
        {
            get
            {
                return this._labelObj.TextData.Text;
            }
            set
            {
                this._labelObj.Data = value;
            }
        }

        public bool IsVariable
        {
            get
            {
                return this._labelObj.IsVariable;
            }
        }
    }

    internal class CALROREXLabelObjectList : IDLSLabelObjectList
    {
        private List<DYMO.CALROREX.SDK.CALROREXLabelObject> _list = new List<DYMO.CALROREX.SDK.CALROREXLabelObject>();

        public CALROREXLabelObjectList(DYMO.CALROREX.Runtime.Label label)
        {
            // Objects of any other runtime class are skipped, so an index here can differ from
            // that object's index in label.LabelObjects. For example, if the label holds an
            // unsupported object and then a text object, the text object is index 0 here.
            foreach (DYMO.CALROREX.Runtime.LabelObject labelObject in label.LabelObjects)
            {
                if (labelObject is DYMO.CALROREX.Runtime.AddressObject)
                {
                    this._list.Add(new DYMO.CALROREX.SDK.CALROREXLabelObject(labelObject as DYMO.CALROREX.Runtime.AddressObject));
                    // The continue statements make sure each object is wrapped at most once, even
                    // if it would pass more than one type test.
                    continue;
                }
                if (labelObject is DYMO.CALROREX.Runtime.TextObject)
                {
                    this._list.Add(new DYMO.CALROREX.SDK.CALROREXLabelObject(labelObject as DYMO.CALROREX.Runtime.TextObject));
                    continue;
                }
                if (labelObject is DYMO.CALROREX.Runtime.BarcodeObject)
                {
                    this._list.Add(new DYMO.CALROREX.SDK.CALROREXLabelObject(labelObject as DYMO.CALROREX.Runtime.BarcodeObject));
                    continue;
                }
                if (labelObject is DYMO.CALROREX.Runtime.CircularTextObject)
                {
                    this._list.Add(new DYMO.CALROREX.SDK.CALROREXLabelObject(labelObject as DYMO.CALROREX.Runtime.CircularTextObject));
                }
            }
        }

        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        public IDLSLabelObject LabelObject(int index)
        {
            if ((index >= 0) && (index < this._list.Count))
            {
                return this._list[index];
            }
            return null;
        }

        /// <summary>
        /// The name comparison is ordinal. With duplicate names the lowest index wins, and null
        /// means no match.
        /// </summary>
        public IDLSLabelObject LabelObjectByName(string objectName)
        {
            IDLSLabelObject found = null;
            for (int i = 0; i < this._list.Count; i++)
            {
                DYMO.CALROREX.SDK.CALROREXLabelObject labelObject = this._list[i];
                if (labelObject.Name == objectName)
                {
                    found = labelObject;
                    break;
                }
            }
            return found;
        }
    }

    internal class CALROREXLabelType : IDLSLabelType
    {
        private string _name;
        private string _id;

        /// <summary>
        /// Name and id are copied at construction, so the wrapper keeps these values even if the
        /// source LabelType changes later.
        /// </summary>
        public CALROREXLabelType(DYMO.CALROREX.LabelType labelType)
        {
            this._name = labelType.UserFriendlyName;
            this._id = labelType.LabelInfo.Info.Id;
        }

        public string Name
        {
            get
            {
                return this._name;
            }
        }

        public string Id
        {
            get
            {
                return this._id;
            }
        }
    }

    [ComVisible(false), Guid("05649584-8471-47f9-8DF1-08D083272A65")]
    internal class CALROREXLabelTypeList : IDLSLabelTypeList
    {
        private List<CALROREXLabelType> _list = new List<CALROREXLabelType>();
        /// <summary>
        /// Built once, when the class is first used, and shared by every instance and by the static
        /// LabelTypes property. Each new list copies wrappers from this one shared source.
        /// </summary>
        private static readonly DYMO.CALROREX.LabelTypes _labelTypes = new DYMO.CALROREX.LabelTypes(new DYMO.CALROREX.Printers());

        public CALROREXLabelTypeList()
        {
            foreach (DYMO.CALROREX.LabelType type in _labelTypes.Types)
            {
                this._list.Add(new CALROREXLabelType(type));
            }
        }

        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        public static DYMO.CALROREX.LabelTypes LabelTypes
        {
            get
            {
                return _labelTypes;
            }
        }

        public IDLSLabelType LabelType(int index)
        {
            if ((index >= 0) && (index < this._list.Count))
            {
                return this._list[index];
            }
            return null;
        }
    }

    /// <summary>
    /// Pairs a runtime label with the text data sources that Print merges into records.
    /// </summary>
    internal class CALROREXLabel : IDLSLabel
    {
        private DYMO.CALROREX.Runtime.Label _label;
        /// <summary>
        /// Keyed by label object name. Each list supplies one value per printed record for that
        /// object.
        /// </summary>
        private Dictionary<string, IDLSTextDataList> _dataSources = new Dictionary<string, IDLSTextDataList>();
        private DYMO.CALROREX.SDK.CALROREXLabelObjectList _labelObjList;

        public CALROREXLabel(DYMO.CALROREX.Runtime.Label label)
        {
            this._label = label;
            // The object list is built only once, here. Objects added to the runtime label
            // afterwards do not appear in LabelObjectList.
            this._labelObjList = new DYMO.CALROREX.SDK.CALROREXLabelObjectList(label);
        }

        public void AddTextDataSource(IDLSLabelObject labelObject, IDLSTextDataList dataList)
        {
            if ((labelObject != null) && (dataList != null))
            {
                // Dictionary.Add throws ArgumentException if a source is already registered under
                // this object name. A null object or list is ignored silently. To replace a
                // source, call RemoveTextDataSource first.
                this._dataSources.Add(labelObject.Name, dataList);
            }
        }

        public void ClearDataSources()
        {
            this._dataSources.Clear();
        }

        public bool IsSupportedByPrinter(IDLSPrinter printer)
        {
            // Matches by name against a freshly enumerated printer collection and returns false
            // when no current printer has that name. A null printer argument throws
            // NullReferenceException when Name is read.
            foreach (DYMO.CALROREX.Runtime.Printer printer2 in CALROREXPrinterList.Printers)
            {
                if (printer.Name == printer2.Name)
                {
                    return printer2.IsLabelTypeSupported(this._label.Info);
                }
            }
            return false;
        }

        public IDLSLabelObjectList LabelObjectList
        {
            get
            {
                return this._labelObjList;
            }
        }

        public string LabelID
        {
            get
            {
                return this._label.Info.Id;
            }
        }

        public bool Print(string printJobTitle, IDLSPrinter printer, int copies, bool isRightToLeft)
        {
            // Resolves the interface printer to the current runtime printer by name, then prints
            // with automatic roll selection. An unknown name returns false without printing.
            foreach (DYMO.CALROREX.Runtime.Printer printer2 in CALROREXPrinterList.Printers)
            {
                if (printer.Name == printer2.Name)
                {
                    return this.Print(printJobTitle, printer2, RollSelection.Auto, copies, isRightToLeft);
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the merged data set, picks print parameters from the runtime printer's class, and
        /// hands both to the runtime label.
        /// </summary>
        private bool Print(string printJobTitle, DYMO.CALROREX.Runtime.Printer printer, RollSelection roll, int copies, bool isRightToLeft)
        {
            DYMO.CALROREX.Runtime.TextSet aset = null;
            // With no data sources, aset stays null and is passed on as null in the print
            // parameters.
            if (this._dataSources.Count > 0)
            {
                aset = new DYMO.CALROREX.Runtime.TextSet();
                // Starting at int.MinValue lets the first Max call take the first list's count. At
                // least one source exists here, so the result is the longest list's length.
                int recordCount = int.MinValue;
                foreach (KeyValuePair<string, IDLSTextDataList> pair in this._dataSources)
                {
                    recordCount = Math.Max(recordCount, pair.Value.Count);
                }
                // One record is built per index up to the longest list. For example, source A with
                // 3 lines and source B with 1 line give 3 records, and B's field is empty text in
                // records 1 and 2.
                for (int i = 0; i < recordCount; i++)
                {
                    DYMO.CALROREX.Runtime.TextRecord trec = new DYMO.CALROREX.Runtime.TextRecord();
                    foreach (KeyValuePair<string, IDLSTextDataList> pair2 in this._dataSources)
                    {
                        if (i < pair2.Value.Count)
                        {
                            trec.Fields.Add(pair2.Key, new DYMO.CALROREX.Runtime.TextData(pair2.Value.GetTextData(i)));
                        }
                        else
                        {
                            trec.Fields.Add(pair2.Key, new DYMO.CALROREX.Runtime.TextData(""));
                        }
                    }
                    aset.Records.Add(trec);
                }
            }
            DYMO.CALROREX.Runtime.LabelPrintParams pp = null;
            if (printer is DYMO.CALROREX.Runtime.LabelWriterPrinter)
            {
                // Every branch titles the job as the given title followed by the label id in
                // parentheses, so "Orders" with id "L1" becomes "Orders (L1)". Every branch also
                // maps isRightToLeft to a FlowDirection. Only the LabelWriter branch uses the roll
                // and derives print quality from the label and the printer.
                pp = new DYMO.CALROREX.Runtime.LabelWriterPrintParams("", copies, aset, printJobTitle + " (" + this._label.Info.Id + ")", isRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight, roll, LabelTemplateUtils.LabelWriterPrintQualityToPrintQuality(LabelWriterPrintQuality.Auto, this._label, printer), MediaType.Default);
            }
            else if (printer is DYMO.CALROREX.Runtime.TapePrinter)
            {
                pp = new DYMO.CALROREX.Runtime.TapePrintParams("", copies, aset, printJobTitle + " (" + this._label.Info.Id + ")", isRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight, TapeAlignment.Left, TapeCutMode.AutoCut, TapeCasetteColor.BlackOnWhite);
            }
            else if (printer is DZPrinter)
            {
                pp = new DYMO.CALROREX.Runtime.DZPrintParams("", copies, aset, printJobTitle + " (" + this._label.Info.Id + ")", isRightToLeft ? FlowDirection.RightToLeft : FlowDirection.LeftToRight, TapeAlignment.Left, TapeCutMode.AutoCut, TapeCasetteColor.BlackOnWhite, false, false);
            }
            // A printer of any other class leaves pp null, so nothing prints and false is
            // returned. Otherwise true is returned as soon as the runtime Print call returns.
            if (pp != null)
            {
                this._label.Print(printer, pp, true);
                return true;
            }
            return false;
        }

        public bool PrintOnTray(string printJobTitle, IDLSPrinter printer, CALROREXPrinterTray tray, int copies, bool isRightToLeft)
        {
            foreach (DYMO.CALROREX.Runtime.Printer printer2 in CALROREXPrinterList.Printers)
            {
                if (printer.Name == printer2.Name)
                {
                    RollSelection roll;
                    // Any tray value other than the two twin-roll values selects the roll
                    // automatically.
                    switch (tray)
                    {
                        case CALROREXPrinterTray.TwinTurboLeftTray:
                            roll = RollSelection.Right;
                            break;

                        case CALROREXPrinterTray.TwinTurboRightTray:
                            roll = RollSelection.Left;
                            break;

                        default:
                            roll = RollSelection.Auto;
                            break;
                    }
                    return this.Print(printJobTitle, printer2, roll, copies, isRightToLeft);
                }
            }
            return false;
        }

        public bool SaveAsFile(string fileName)
        {
            // Returns true whenever Save returns. Any exception from Save propagates to the
            // caller.
            this._label.Save(fileName);
            return true;
        }

        public bool RemoveTextDataSource(IDLSLabelObject labelObject)
        {
            if (labelObject == null)
            {
                return false;
            }
            // Returns false for a null object and when no source was registered under its name.
            return this._dataSources.Remove(labelObject.Name);
        }
    }

    /// <summary>
    /// Ordered text lines for one label object. Index i becomes that object's field in printed
    /// record i.
    /// </summary>
    [Guid("6F9B7C52-6F04-4659-909F-99566EC379A9"), ComVisible(false)]
    internal class CALROREXTextDataList : IDLSTextDataList
    {
        private List<string> _list = new List<string>();

        public IEnumerable<string> Records
        {
            get
            {
                // This is the live backing list, not a copy. Calling AddTextData or RemoveTextData
                // while enumerating it makes the enumerator throw InvalidOperationException.
                return this._list;
            }
        }

        public int Count
        {
            get
            {
                return this._list.Count;
            }
        }

        public string GetTextData(int index)
        {
            // An out-of-range index returns the empty string, the same value Print uses to pad
            // shorter lists.
            if ((index >= 0) && (index < this._list.Count))
            {
                return this._list[index];
            }
            return string.Empty;
        }

        public void SetTextData(int index, string textData)
        {
            // An out-of-range index is ignored. This method never grows the list; AddTextData does
            // that.
            if ((index >= 0) && (index < this._list.Count))
            {
                this._list[index] = textData;
            }
        }

        public void AddTextData(string textData)
        {
            this._list.Add(textData);
        }

        public void RemoveTextData(int index)
        {
            // Removing an entry shifts every later entry down by one, so each lands in the
            // previous record when printed.
            if ((index >= 0) && (index < this._list.Count))
            {
                this._list.RemoveAt(index);
            }
        }

        public void Clear()
        {
            this._list.Clear();
        }
    }

    [Guid("E31E7C80-2C9D-494b-A3FF-A0D2D51C1D4E"), ComVisible(false)]
    internal class DLSSDKClassFactory : IDLSSDKClassFactory
    {
        public IDLSLabel LoadLabelFromFile(string fileName)
        {
            return LoadDLSSDKLabel(fileName);
        }

        public static IDLSLabel LoadDLSSDKLabel(string fileName)
        {
            // Returns null instead of a wrapper when the runtime loader returns null.
            IDLSLabel label = null;
            DYMO.CALROREX.Runtime.Label label2 = DYMO.CALROREX.Runtime.Label.Load(fileName);
            if (label2 != null)
            {
                label = new DYMO.CALROREX.SDK.CALROREXLabel(label2);
            }
            return label;
        }

        /// <summary>
        /// This overload wraps a runtime label that is already loaded, and passes null through as
        /// null.
        /// </summary>
        public static IDLSLabel LoadDLSSDKLabel(DYMO.CALROREX.Runtime.Label label)
        {
            IDLSLabel label2 = null;
            if (label != null)
            {
                label2 = new DYMO.CALROREX.SDK.CALROREXLabel(label);
            }
            return label2;
        }
    }
}

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    using DYMO.Common;
    using DYMO.CALROREX.Legacy;
    using DYMO.CALROREX.Runtime;
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Exposes a runtime barcode object through integer-coded properties. Each value is converted
    /// by LWLReader helpers in both directions.
    /// </summary>
    [ComVisible(false)]
    internal class CoBarCodeObj : CoLabelObject, ISDKBarCodeObj, ISDKLabelObject
    {
        /// <summary>
        /// The value ObjType reports for a barcode wrapper.
        /// </summary>
        private const int ThisObjectType = 5;
        private DYMO.CALROREX.Runtime.BarcodeObject _runtimeObject;

        internal CoBarCodeObj(DieCutLabel label, DYMO.CALROREX.Runtime.BarcodeObject runtimeObject) : base(label, runtimeObject)
        {
            this._runtimeObject = runtimeObject;
        }

        /// <summary>
        /// Copies ObjectInfos into a List so Find can be used. Any exception during the copy or
        /// search is swallowed and yields null, the same result as no match. The first object whose
        /// name equals objName wins.
        /// </summary>
        private object GetLinkedObjectByName(DieCutLabel label, string objName)
        {
            DieCutLabel.ObjectInfo info = null;
            try
            {
                List<DieCutLabel.ObjectInfo> objectInfos = new List<DieCutLabel.ObjectInfo>(label.ObjectInfos);
                info = objectInfos.Find(delegate (DieCutLabel.ObjectInfo obj) {
                    return obj.LabelObject.Name == objName;
                });
            }
            catch (Exception)
            {
            }
            if (info == null)
            {
                return null;
            }
            return info.LabelObject;
        }

        /// <summary>
        /// Used by the Link setter. Finds the first object whose GetHashCode equals obj_id and
        /// returns its name, or the empty string when none matches or an exception occurs.
        /// </summary>
        private string GetLinkedObjectByID(DieCutLabel label, int obj_id)
        {
            DieCutLabel.ObjectInfo info = null;
            try
            {
                List<DieCutLabel.ObjectInfo> objectInfos = new List<DieCutLabel.ObjectInfo>(label.ObjectInfos);
                info = objectInfos.Find(delegate (DieCutLabel.ObjectInfo obj) {
                    return obj.LabelObject.GetHashCode() == obj_id;
                });
            }
            catch (Exception)
            {
            }
            if (info == null)
            {
                return string.Empty;
            }
            return info.LabelObject.Name;
        }

        public string Text
        {
            get
            {
                return this._runtimeObject.BarcodeText;
            }
            set
            {
                this._runtimeObject.BarcodeText = value;
            }
        }

        public string Font
        {
            get
            {
                // Fonts cross this interface as strings, so their format is whatever
                // FontInfoToString writes and StringIntoFontInfo parses.
                return LWLReader.FontInfoToString(this._runtimeObject.BarcodeHRTFont);
            }
            set
            {
                this._runtimeObject.BarcodeHRTFont = LWLReader.StringIntoFontInfo(value);
            }
        }

        public int TextPos
        {
            get
            {
                return LWLReader.BarcodeHRTPositionToInt32(this._runtimeObject.BarcodeHRTPosition);
            }
            set
            {
                this._runtimeObject.BarcodeHRTPosition = LWLReader.PascalHRPositionToCommonType(value);
            }
        }

        public int BCType
        {
            get
            {
                return LWLReader.BarcodeTypeToInt32(this._runtimeObject.BarcodeType);
            }
            set
            {
                this._runtimeObject.BarcodeType = LWLReader.PascalBarcodeTypeToCommonType(value);
            }
        }

        public int Size
        {
            get
            {
                return LWLReader.BarcodeSizeToInt32(this._runtimeObject.BarcodeSize);
            }
            set
            {
                this._runtimeObject.BarcodeSize = LWLReader.PascalBarcodeSizeToCommonType(value);
            }
        }

        public int Justify
        {
            get
            {
                return LWLReader.BarcodeAlignmentToInt32(this._runtimeObject.BarcodeAlignment);
            }
            set
            {
                // Convert.ToByte throws OverflowException for values outside 0 to 255, before the
                // alignment is assigned.
                this._runtimeObject.BarcodeAlignment = LWLReader.PascalJustifyEnumToCommonAlignment(Convert.ToByte(value));
            }
        }

        /// <summary>
        /// The integer link is the linked object's hash code, recomputed on every read. It is 0
        /// when there is no linked name or no object with that name.
        /// </summary>
        public int Link
        {
            get
            {
                if (!string.IsNullOrEmpty(this._runtimeObject.LinkedObjectName))
                {
                    object linkedObject = this.GetLinkedObjectByName(this._label, this._runtimeObject.LinkedObjectName);
                    if (linkedObject != null)
                    {
                        return linkedObject.GetHashCode();
                    }
                }
                return 0;
            }
            set
            {
                // An id that matches no object's hash code stores an empty name, which the getter
                // then reports as 0.
                this._runtimeObject.LinkedObjectName = this.GetLinkedObjectByID(this._label, value);
            }
        }

        public override int ObjType
        {
            get
            {
                return ThisObjectType;
            }
        }
    }

    /// <summary>
    /// Holds no state of its own. Every property reads or writes the wrapping CoCircularTextObj's
    /// runtime object at the moment of the call.
    /// </summary>
    [ComVisible(false)]
    internal class CircularTextAttributes : ISDKCircularTextAttributes
    {
        private CoCircularTextObj _wrapper;

        internal CircularTextAttributes(CoCircularTextObj wrapper)
        {
            this._wrapper = wrapper;
        }

        /// <summary>
        /// Codes: 0 is ArcTextTop at the top, 1 is ArcTextTop at the bottom, 2 is ArcTextBottom, 3 is CircularText. ArcTextTop
        /// with any other alignment reads as 0. CircularText reads as 3 whatever its alignment, and
        /// every other mode reads as 2.
        /// </summary>
        private int DisplayModeToInt32(DYMO.CALROREX.Runtime.CircularTextObject.DysplayMode mode, DYMO.CALROREX.Runtime.CircularTextObject.CircleTextAlignment alignment)
        {
            switch (mode)
            {
                case DYMO.CALROREX.Runtime.CircularTextObject.DysplayMode.ArcTextTop:
                    if (alignment == DYMO.CALROREX.Runtime.CircularTextObject.CircleTextAlignment.CenterAtTop)
                    {
                        return 0;
                    }
                    if (alignment == DYMO.CALROREX.Runtime.CircularTextObject.CircleTextAlignment.CenterAtBottom)
                    {
                        return 1;
                    }
                    return 0;

                case DYMO.CALROREX.Runtime.CircularTextObject.DysplayMode.CircularText:
                    return 3;
            }
            return 2;
        }

        /// <summary>
        /// Writes mode and alignment together, and any value outside 0 to 3 leaves both unchanged.
        /// Code 2 stores CenterAtTop and code 3 stores CenterAtBottom. The getter ignores alignment
        /// for both modes, so each code reads back as written.
        /// </summary>
        private void SetRuntimeObjectModeAndAlignment(int FDisplayMode)
        {
            DYMO.CALROREX.Runtime.CircularTextObject rtObject = this._wrapper.RuntimeObject;
            if (FDisplayMode == 0)
            {
                rtObject.Mode = DYMO.CALROREX.Runtime.CircularTextObject.DysplayMode.ArcTextTop;
                rtObject.CircleAlignment = DYMO.CALROREX.Runtime.CircularTextObject.CircleTextAlignment.CenterAtTop;
            }
            else if (FDisplayMode == 1)
            {
                rtObject.Mode = DYMO.CALROREX.Runtime.CircularTextObject.DysplayMode.ArcTextTop;
                rtObject.CircleAlignment = DYMO.CALROREX.Runtime.CircularTextObject.CircleTextAlignment.CenterAtBottom;
            }
            else if (FDisplayMode == 2)
            {
                rtObject.Mode = DYMO.CALROREX.Runtime.CircularTextObject.DysplayMode.ArcTextBottom;
                rtObject.CircleAlignment = DYMO.CALROREX.Runtime.CircularTextObject.CircleTextAlignment.CenterAtTop;
            }
            else if (FDisplayMode == 3)
            {
                rtObject.Mode = DYMO.CALROREX.Runtime.CircularTextObject.DysplayMode.CircularText;
                rtObject.CircleAlignment = DYMO.CALROREX.Runtime.CircularTextObject.CircleTextAlignment.CenterAtBottom;
            }
        }

        public string Text
        {
            get
            {
                return this._wrapper.RuntimeObject.Text;
            }
            set
            {
                this._wrapper.RuntimeObject.Text = value;
            }
        }

        public string Font
        {
            get
            {
                return LWLReader.FontInfoToString(this._wrapper.RuntimeObject.Font);
            }
            set
            {
                this._wrapper.RuntimeObject.Font = LWLReader.StringIntoFontInfo(value);
            }
        }

        public bool Mirrored
        {
            get
            {
                return this._wrapper.RuntimeObject.IsMirrored;
            }
            set
            {
                this._wrapper.RuntimeObject.IsMirrored = value;
            }
        }

        public int DisplayMode
        {
            get
            {
                return this.DisplayModeToInt32(this._wrapper.RuntimeObject.Mode, this._wrapper.RuntimeObject.CircleAlignment);
            }
            set
            {
                this.SetRuntimeObjectModeAndAlignment(value);
            }
        }

        /// <summary>
        /// Colors cross this interface as packed RGB integers. CoLabelObject's helpers drop alpha
        /// on read and set it to 255 on write.
        /// </summary>
        public int TextColor
        {
            get
            {
                return CoLabelObject.ColorToInt32(this._wrapper.RuntimeObject.ForegroundColor);
            }
            set
            {
                this._wrapper.RuntimeObject.ForegroundColor = CoLabelObject.Int32ToColor(value);
            }
        }

        public int BackGroundColor
        {
            get
            {
                return CoLabelObject.ColorToInt32(this._wrapper.RuntimeObject.BackgroundColor);
            }
            set
            {
                this._wrapper.RuntimeObject.BackgroundColor = CoLabelObject.Int32ToColor(value);
            }
        }

        public bool CenteredOnLabel
        {
            get
            {
                // Only Center reads as true. Writing false always stores Left, so any other
                // non-center alignment is replaced rather than kept.
                if (this._wrapper.RuntimeObject.TextAlignment == DYMO.CALROREX.Runtime.TextAlignment.Center)
                {
                    return true;
                }
                return false;
            }
            set
            {
                if (value)
                {
                    this._wrapper.RuntimeObject.TextAlignment = DYMO.CALROREX.Runtime.TextAlignment.Center;
                }
                else
                {
                    this._wrapper.RuntimeObject.TextAlignment = DYMO.CALROREX.Runtime.TextAlignment.Left;
                }
            }
        }
    }

    /// <summary>
    /// Base for the ISDK object wrappers. It keeps the die-cut label and the runtime object, and
    /// maps geometry through the label's ObjectInfos, multiplying by 15 on read and by 1/15 on
    /// write.
    /// </summary>
    [ComVisible(false)]
    internal abstract class CoLabelObject : ISDKLabelObject
    {
        protected DieCutLabel _label;
        protected DYMO.CALROREX.Runtime.LabelObject _labelObj;

        protected CoLabelObject(DieCutLabel label, DYMO.CALROREX.Runtime.LabelObject labelObj)
        {
            this._label = label;
            this._labelObj = labelObj;
        }

        public static int ColorToInt32(System.Windows.Media.Color color)
        {
            // Packs R into bits 16 to 23, G into bits 8 to 15 and B into bits 0 to 7, dropping
            // alpha. For example, R=1, G=2, B=3 gives 65536 + 512 + 3 = 66051.
            return ((color.R << 0x10) | ((ushort) (color.G << 8))) | color.B;
        }

        /// <summary>
        /// Compares with == against each ObjectInfo's object and returns null when the object is
        /// not on the label. A null result makes the geometry getters return 0 and the setters do
        /// nothing.
        /// </summary>
        protected static DieCutLabel.ObjectInfo GetObjectInfo(DieCutLabel label, DYMO.CALROREX.Runtime.LabelObject obj)
        {
            DieCutLabel.ObjectInfo info = null;
            foreach (DieCutLabel.ObjectInfo info2 in label.ObjectInfos)
            {
                if (info2.LabelObject == obj)
                {
                    info = info2;
                    break;
                }
            }
            return info;
        }

        public static System.Windows.Media.Color Int32ToColor(int color)
        {
            byte a = 0xff;
            // Casting to byte keeps only the low eight bits of each shift, so bits above 23 are
            // ignored. 66051 gives R=1, G=2, B=3 with alpha 255.
            byte r = (byte) (color >> 0x10);
            byte g = (byte) (color >> 8);
            byte b = (byte) color;
            return System.Windows.Media.Color.FromArgb(a, r, g, b);
        }

        public int Height
        {
            get
            {
                DieCutLabel.ObjectInfo objectInfo = GetObjectInfo(this._label, this._labelObj);
                if (objectInfo != null)
                {
                    // Bounds are multiplied by 15 and rounded by Convert.ToInt32, which rounds
                    // halves to even. A height of 2.5 gives 37.5, which is reported as 38.
                    return Convert.ToInt32(objectInfo.Bounds.Height * 15.0);
                }
                return 0;
            }
            set
            {
                DieCutLabel.ObjectInfo objectInfo = GetObjectInfo(this._label, this._labelObj);
                if (objectInfo != null)
                {
                    Rect bounds = objectInfo.Bounds;
                    // Divides by 15 and moves the object while keeping the other three bounds, so
                    // 30 becomes 2.0. Each setter rereads the current bounds, so setting X and
                    // then Width keeps the new X.
                    this._label.Move(this._labelObj, new Rect(bounds.X, bounds.Y, bounds.Width, value * 0.06666666666666667));
                }
            }
        }

        public string Name
        {
            get
            {
                return this._labelObj.Name;
            }
            set
            {
                this._labelObj.Name = value;
            }
        }

        public abstract int ObjType { get; }

        public int Rotation
        {
            get
            {
                switch (this._labelObj.Rotation)
                {
                    case WidgetRotation.Rotation0:
                        return 0;

                    case WidgetRotation.Rotation90:
                        return 90;

                    case WidgetRotation.Rotation180:
                        return 180;

                    case WidgetRotation.Rotation270:
                        return 270;
                }
                // Any rotation value outside the four listed reads as 0.
                return 0;
            }
            set
            {
                // Values other than 0, 90, 180 and 270 are ignored, so 45 or -90 leave the
                // rotation unchanged.
                if (value == 0)
                {
                    this._labelObj.Rotation = WidgetRotation.Rotation0;
                }
                else if (value == 90)
                {
                    this._labelObj.Rotation = WidgetRotation.Rotation90;
                }
                else if (value == 180)
                {
                    this._labelObj.Rotation = WidgetRotation.Rotation180;
                }
                else if (value == 270)
                {
                    this._labelObj.Rotation = WidgetRotation.Rotation270;
                }
            }
        }

        public int Width
        {
            get
            {
                DieCutLabel.ObjectInfo objectInfo = GetObjectInfo(this._label, this._labelObj);
                if (objectInfo != null)
                {
                    return Convert.ToInt32(objectInfo.Bounds.Width * 15.0);
                }
                return 0;
            }
            set
            {
                DieCutLabel.ObjectInfo objectInfo = GetObjectInfo(this._label, this._labelObj);
                if (objectInfo != null)
                {
                    Rect bounds = objectInfo.Bounds;
                    this._label.Move(this._labelObj, new Rect(bounds.X, bounds.Y, value * 0.06666666666666667, bounds.Height));
                }
            }
        }

        public int X
        {
            get
            {
                DieCutLabel.ObjectInfo objectInfo = GetObjectInfo(this._label, this._labelObj);
                if (objectInfo != null)
                {
                    return Convert.ToInt32(objectInfo.Bounds.Left * 15.0);
                }
                return 0;
            }
            set
            {
                DieCutLabel.ObjectInfo objectInfo = GetObjectInfo(this._label, this._labelObj);
                if (objectInfo != null)
                {
                    Rect bounds = objectInfo.Bounds;
                    // Writing X replaces Left and keeps the width, so the right edge moves by the
                    // same amount.
                    this._label.Move(this._labelObj, new Rect(value * 0.06666666666666667, bounds.Y, bounds.Width, bounds.Height));
                }
            }
        }

        public int Y
        {
            get
            {
                DieCutLabel.ObjectInfo objectInfo = GetObjectInfo(this._label, this._labelObj);
                if (objectInfo != null)
                {
                    // X and Y read Left and Top, so together they give the object's upper-left
                    // corner in the same scaled units as Width and Height.
                    return Convert.ToInt32(objectInfo.Bounds.Top * 15.0);
                }
                return 0;
            }
            set
            {
                DieCutLabel.ObjectInfo objectInfo = GetObjectInfo(this._label, this._labelObj);
                if (objectInfo != null)
                {
                    Rect bounds = objectInfo.Bounds;
                    this._label.Move(this._labelObj, new Rect(bounds.X, value * 0.06666666666666667, bounds.Width, bounds.Height));
                }
            }
        }
    }
}
