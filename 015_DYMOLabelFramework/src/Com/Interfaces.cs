/*
 * COM dispatch interfaces through which scripts and other COM clients drive the label framework;
 * each has a fixed GUID and is IDispatch-based, so late-bound callers reach members by name. They
 * follow the framework interfaces in Interfaces.cs but in COM-friendly shapes: indexed collections
 * with Count and an int indexer instead of generic enumerables, single non-overloaded methods, and
 * strings for XML parameters, label sets and image data. IFramework is the entry point: it lists
 * printers, prints and renders from XML, opens labels and creates the value objects (rects, fonts,
 * colors, thicknesses, labels) that other members take. IObjectSafety is imported from OLE, not
 * exported.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using DYMO.Label.Framework.Com.Interfaces;

namespace DYMO.Label.Framework.Com
{
    /// <summary>
    /// A COM client binds to this GUID, so changing it breaks clients registered against the
    /// interface.
    /// </summary>
    [Guid("B8897103-74E8-4E54-A948-E17D0DB2CCDD"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IFramework
    {
        IPrinters Printers { get; }
        IPrinters LabelWriterPrinters { get; }
        IPrinters TapePrinters { get; }
        IPrinter GetPrinterByName(string printerName);
        /// <summary>
        /// Everything is passed as strings: printer name, print parameters XML, label XML and label
        /// set XML.
        /// </summary>
        void PrintLabel(string printerName, string printParamsXml, string labelXml, string labelSetXml);
        string RenderLabel(string labelXml, string renderParamsXml, string printerName);
        string GetPrintersInfo();
        IRect CreateRect(double x, double y, double width, double height);
        IFontInfo CreateFont(string fontName, double fontSize, FontStyle fontStyle);
        IColor CreateColor(byte r, byte g, byte b);
        IColor CreateColorArgb(byte a, byte r, byte g, byte b);
        IColor BlackColor();
        IColor WhiteColor();
        IColor LightGrayColor();
        IColor GrayColor();
        IColor DarkGrayColor();
        IColor TransparentColor();
        IThickness CreateThickness(double left, double top, double right, double bottom);
        IDieCutLabel CreateDieCutLabel(string labelId, PaperOrientation paperOrientation);
        /// <summary>
        /// labelLength goes with lengthMode; the framework IContinuousLabel also separates auto
        /// length from SetFixedLengthMode.
        /// </summary>
        IContinuousLabel CreateContinuousLabel(string labelId, PaperOrientation paperOrientation, ContinuousLabelLengthMode lengthMode, double labelLength);
        void SetWebProxy(IWebProxy webProxy);
        ILabel OpenLabel(string uri);
        string LoadLabelXml(string uri);
        ILabel OpenLabelXml(string xml);
        string LoadImageAsPngBase64(string imageUri);
    }

    /// <summary>
    /// Deriving from the non-generic IEnumerable lets the interop layer expose GetEnumerator as the
    /// _NewEnum member that script for-each loops use.
    /// </summary>
    [Guid("EFE41905-D0BB-45EF-95F4-B5F4624FFC2D"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPrinters : IEnumerable
    {
        int Count { get; }
        /// <summary>
        /// Indexed by position, unlike the framework's name indexer; name lookup goes through
        /// GetPrinterByName and Contains.
        /// </summary>
        IPrinter this[int index] { get; }
        IPrinter GetPrinterByName(string printerName);
        bool Contains(string printerName);
    }

    [Guid("8197F1A0-1272-44DA-BD02-0BD0E087D2E6"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPrinter
    {
        string Name { get; }
        string ModelName { get; }
        bool IsConnected { get; }
        bool IsLocal { get; }
        string PrinterType { get; }
        /// <summary>
        /// Print jobs are created from a COM printer; the framework IPrinter has no such member.
        /// </summary>
        IPrintJob CreatePrintJob(IPrintParams printParams);
    }

    [Guid("1CCBDFF7-F944-4DB4-B827-41E2B398B254"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILabelWriterPrinter : IPrinter
    {
        /// <summary>
        /// Reached only by clients that query the printer for this derived interface.
        /// </summary>
        bool IsTwinTurbo { get; }
    }

    [Guid("43F8F8AD-41DE-4890-9FA8-F96E94EF7FE1"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITapePrinter : IPrinter
    {
        bool IsAutoCutSupported { get; }
    }

    [Guid("472D2424-7839-4A5B-92E9-A7D90CFCCE02"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPrintJob
    {
        void AddLabel(ILabel label);
        void Print();
    }

    [Guid("E450254A-D7F3-4D0F-8281-00751FBAC92B"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILabel
    {
        /// <summary>
        /// IStringList instead of IEnumerable&lt;string&gt;, since generic interfaces cannot be
        /// exposed to COM.
        /// </summary>
        IStringList ObjectNames { get; }
        ILabelObjects Objects { get; }
        ILabelObject GetObjectByName(string objectName);
        string GetObjectText(string objectName);
        void SetObjectText(string objectName, string text);
        void SaveToFile(string fileName);
        string SaveToXml();
        /// <summary>
        /// One Print taking strings replaces the framework's six overloads, which COM would export
        /// under renamed members.
        /// </summary>
        void Print(string printerName, string printParamsXml, string labelSetXml);
    }

    [Guid("4B4B78BD-F177-4048-9A40-7EA776D41FC4"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDieCutLabel : ILabel
    {
        string LabelType { get; }
        /// <summary>
        /// Object positions are read and written by name through methods where the framework uses
        /// the ObjectBounds indexers.
        /// </summary>
        IRect GetObjectPosition(string objectName);
        void SetObjectPosition(string objectName, IRect position);
        void AddObject(ILabelObject obj, IRect bounds);
        void DeleteObject(ILabelObject obj);
        void MoveObject(ILabelObject obj, double x, double y);
        void ResizeObject(ILabelObject obj, double width, double height);
        void BringToFront(ILabelObject obj);
        void SendToBack(ILabelObject obj);
    }

    [Guid("6B47DEC1-995E-413D-9380-DE219CB1D337"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IContinuousLabel : ILabel
    {
        string LabelType { get; }
        ContinuousLabelLengthMode LengthMode { get; }
        void SetAutoLengthMode();
        void SetFixedLengthMode(double fixedLength);
        double GetFixedLength();
        /// <summary>
        /// Root of the cell tree; each cell holds Subcells laid out along SubcellsOrientation.
        /// </summary>
        IContinuousLabelCell RootCell { get; }
    }

    [Guid("2FB9E124-5FB0-403B-AD0A-8D0F0C492A3C"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IContinuousLabelCell
    {
        IContinuousLabelCellList Subcells { get; }
        ContinuousSubcellsOrientation SubcellsOrientation { get; set; }
        ContinuousLabelCellSizeMode SizeMode { get; }
        void SetAutoSize();
        void SetFixedSize(double fixedSize);
        /// <summary>
        /// Each sizing call selects one SizeMode; GetFixedSize and GetProportionalRatio read the
        /// value that mode uses.
        /// </summary>
        void SetProportionalSize(double ratio);
        double GetFixedSize();
        double GetProportionalRatio();
        ILabelObject LabelObject { get; set; }
        IThickness ObjectMargin { get; set; }
        double BorderWidth { get; set; }
        DashStyle BorderStyle { get; set; }
        IColor BorderColor { get; set; }
    }

    [Guid("2D1135BD-B035-4E00-82AC-75CCE0830E4F"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IStyledText : IEnumerable
    {
        int BlockCount { get; }
        IStyledTextBlock this[int index] { get; }
        string Text { get; }
    }

    [Guid("E8080684-CFAD-4C6B-BA9A-3ED37C9DFE63"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IStyledTextBuilder
    {
        /// <summary>
        /// Distinct method names where the framework overloads Append and chains; ToStyledText
        /// stands for the framework's StyledText property.
        /// </summary>
        void AppendBlock(IStyledTextBlock block);
        void Append(string text, IFontInfo font, IColor textColor);
        IStyledText ToStyledText();
    }

    [Guid("F7F0D692-B682-40D7-AD37-72C6F661A259"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILabelRecordBuilder
    {
        void AddText(string objectName, string text);
        void AddTextMarkup(string objectName, string textMarkup);
        void AddStyledText(string objectName, IStyledText styledText);
        void AddImage(string objectName, string imageUri);
        /// <summary>
        /// Image data arrives as a base64 PNG string where the framework ILabelRecordBuilder takes
        /// a Stream.
        /// </summary>
        void AddImagePngBase64(string objectName, string base64Image);
    }

    [Guid("E0A0D7FD-0165-4D0A-9C80-68C8CA438BE1"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IStringList : IEnumerable
    {
        string this[int index] { get; }
        int Count { get; }
    }

    [Guid("6D4832F5-B7B6-41F8-834C-BB7C6FAB538C"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebProxy
    {
        string Address { get; set; }
        bool BypassOnLocal { get; set; }
        /// <summary>
        /// Bypass entries are given as an IStringList, matching the other string collections here.
        /// </summary>
        IStringList BypassList { get; set; }
        string UserName { get; set; }
        string Password { get; set; }
        string Domain { get; set; }
    }

    /// <summary>
    /// The OLE interface through which a browser asks whether a control is safe for scripting.
    /// </summary>
    [ComImport, Guid("CB5BDC81-93C1-11CF-8F20-00805F2CD064"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectSafety
    {
        /// <summary>
        /// PreserveSig makes the HRESULT come back as an int instead of being thrown as an
        /// exception.
        /// </summary>
        [PreserveSig]
        int GetInterfaceSafetyOptions(ref Guid riid, out int pdwSupportedOptions, out int pdwEnabledOptions);

        [PreserveSig]
        int SetInterfaceSafetyOptions(ref Guid riid, int dwOptionSetMask, int dwEnabledOptions);
    }
}

namespace DYMO.Label.Framework.Com.Interfaces
{
    /// <summary>
    /// Separate namespace, imported at the top so the first namespace's interfaces can refer to
    /// these types.
    /// </summary>
    [Guid("B9C80650-FBC2-4876-8C56-F3AF1CC4F665"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILabelObjects : IEnumerable
    {
        int Count { get; }
        ILabelObject this[int index] { get; }
        ILabelObject GetObjectByName(string objectName);
        ILabelObject GetObjectByIndex(int index);
    }

    [Guid("9DF3AC1A-2086-4EB0-9992-48F4B15D77CD"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ILabelSetBuilder
    {
        /// <summary>
        /// Each call returns a builder for one record; Xml reads the set as a string.
        /// </summary>
        ILabelRecordBuilder AddRecord();
        string Xml { get; }
    }

    [Guid("0AC8281E-B8A5-4F97-9219-666D531E2B50"), ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IContinuousLabelCellList : IEnumerable
    {
        int Count { get; }
        IContinuousLabelCell this[int index] { get; }
    }

}
