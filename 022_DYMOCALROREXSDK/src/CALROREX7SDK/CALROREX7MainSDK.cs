/*
 * Declares the contracts of a label SDK in two layers. The low-level layer's label engine opens,
 * saves, draws and prints a label, and its print object finds, adds, reorders and deletes the
 * objects on that label. The high-level layer works on whole label files, printers and named
 * fields instead. Objects on a label are addressed by int handles that LabelObject turns into an
 * ISDKLabelObject, and per-kind interfaces extend that base with their own properties.
 * Text-bearing objects hand out their formatting through a separate attributes object.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DYMO.CALROREX.Runtime;
using System.Drawing;
using Diagnostics = System.Diagnostics;
using Printing = System.Printing;

namespace DYMO.CALROREX.SDK.CALROREX7SDK
{
    /// <summary>
    /// Conversion factors between twips and DIPs. A twip is 1/1440 inch and a DIP is 1/96 inch, so
    /// one inch is 96 DIPs or 1440 twips, a ratio of 15.
    /// </summary>
    static class Constants
    {
        public const double ctTwipsPerDIP = 15.0;	 // twips per DIP
        /// <summary>
        /// Floating-point division keeps this near 0.0667, where integer 1/15 would give 0; for
        /// example, 300 twips times this gives 20 DIPs.
        /// </summary>
        public const double ctDIPsPerTwip = 1.0 / 15.0;	 // DIPs per twip
    }

    #region IDymoLowLevelSDK

    /// <summary>
    /// Entry to the low-level layer; every other low-level interface is reached through
    /// LabelEngine.
    /// </summary>
    public interface IDymoLowLevelSDK
    {
        // get access to the ISDKLabelEngine object
        ISDKLabelEngine LabelEngine { get; }
    }

    public interface ISDKLabelEngine
    {
        /// <summary>
        /// These accessors are methods, not properties, returning the label name list, info on the
        /// current label and the print object that manages its contents.
        /// </summary>
        ISDKLabelList LabelNames();
        ISDKLblInfo LabelInfo();
        ISDKPrintObject PrintObject();

        // Commands...
        void NewLabel(string LabelType);
        bool OpenFile(string FileName);
        bool SaveFile(string FileName);
        /// <summary>
        /// PrintLabelEx takes these same arguments plus a tray.
        /// </summary>
        bool PrintLabel(string DeviceName, string Port, int Quantity, bool bShowDialog);
        bool Output(int DC);
        bool OutputXY(int DC, int X, int Y);
        void DrawLabel(int DC);
        /// <summary>
        /// Zoom and Shadow are write-only, so callers that need the current value must keep their
        /// own copy.
        /// </summary>
        int Zoom { set; }
        bool Shadow { set; }
        int ValidateBarCode(string Text, int BCType);

        // 7.0 API...
        bool PrintLabelEx(string DeviceName, string Port, int Quantity, bool bShowDlg, int Tray);
        /// <summary>
        /// The buffer is typed as object, so this contract fixes no stream format; SaveStream
        /// returns the same loose type.
        /// </summary>
        bool OpenStream(object Buffer);
        object SaveStream();
        void StartPrintJob();
        void EndPrintJob();
    }

    public interface ISDKLblInfo
    {
        string LabelName { get; }
        string PaperName { get; }
        int PaperWidth { get; }
        int PaperHeight { get; }
        int BitmapWidth { get; }
        int BitmapHeight { get; }
        int LabelCount { get; }
        int LabelWidth { get; }
        int LabelHeight { get; }
        bool Modified { get; }
    }

    public interface ISDKPrintObject
    {
        /// <summary>
        /// ObjectsAt returns a list of every handle at the point, while ObjectAt returns a single
        /// int.
        /// </summary>
        ISDKObjectsAtEnum ObjectsAt(int X, int Y);
        ISDKObjectList Objects();
        ISDKLabelObject LabelObject(int Obj);
        int ObjectAt(int X, int Y);
        ISDKVarObjectList VarObjects();
        int FindObj(string Name);
        void BringToFront(int Obj);
        void SendToBack(int Obj);
        void Delete(int Obj);
        /// <summary>
        /// Returns an int, the same kind of handle that Delete, BringToFront, SendToBack and
        /// LabelObject take.
        /// </summary>
        int AddObject(int ObjType, string Name, int X, int Y, int Width, int Height, int Rotation);
        bool CopyToClipboard(object objectIDs);
        bool PasteFromClipboard();
    }


    /// <summary>
    /// The label, object, objects-at and variable-object lists all share one shape: an int indexer,
    /// Count and non-generic IEnumerable, so foreach yields items typed as object that need a cast.
    /// </summary>
    public interface ISDKLabelList : IEnumerable
    {
        string this[int Index] { get; }
        int Count { get; }
    }



    /// <summary>
    /// Base of all nine per-kind object interfaces declared here, holding name, position, size and
    /// rotation as ints.
    /// </summary>
    public interface ISDKLabelObject
    {
        int ObjType { get; }
        string Name { get; set; }
        int X { get; set; }
        int Y { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        int Rotation { get; set; }
    }


    public interface ISDKTextObj : ISDKLabelObject
    {
        bool IsVariable { get; set; }
        ISDKTextAttributes TextAttributes();
    }

    /// <summary>
    /// Circular text returns ISDKCircularTextAttributes instead of ISDKTextAttributes, which has a
    /// single Font and no Justify, VJustify or RichText.
    /// </summary>
    public interface ISDKCircularTextObj : ISDKLabelObject
    {
        ISDKCircularTextAttributes TextAttributes();
        bool IsVariable
        {
            get;
            set;
        }
    }

    public interface ISDKObjectsAtEnum : IEnumerable
    {
        int this[int Index] { get; }
        int Count { get; }
    }

    public interface ISDKObjectList : IEnumerable
    {
        int this[int Index] { get; }
        int Count { get; }
    }

    public interface ISDKVarObjectList : IEnumerable
    {
        int this[int Index] { get; }
        int Count { get; }
    }

    public interface ISDKAddressObj : ISDKLabelObject
    {
        int BarCodePosition { get; set; }
        bool b9DigitOnly { get; set; }

        ISDKTextAttributes TextAttributes();
    }

    public interface ISDKCounterObj : ISDKLabelObject
    {
        string PreText { get; set; }
        string PostText { get; set; }
        int Start { get; set; }
        int Current { get; set; }
        int MinWidth { get; set; }
        int Increment { get; set; }
        bool UseLeadingZeros { get; set; }

        ISDKTextAttributes TextAttributes();
    }

    public interface ISDKDateTimeObj : ISDKLabelObject
    {
        string PreText { get; set; }
        string PostText { get; set; }
        int Format { get; set; }
        bool IncludeTime { get; set; }
        bool b24Hour { get; set; }

        ISDKTextAttributes TextAttributes();
    }

    public interface ISDKBarCodeObj : ISDKLabelObject
    {
        string Text { get; set; }
        string Font { get; set; }
        int TextPos { get; set; }
        int BCType { get; set; }
        int Size { get; set; }
        int Justify { get; set; }
        int Link { get; set; }
    }

    public interface ISDKGraphicObj : ISDKLabelObject
    {
        int GraphicSource { get; set; }
        string ImageFileName { get; set; }
        int BitmapHandle { get; set; }
        int PaletteHandle { get; set; }
        int WindowHandle { set; }
        int Border { get; set; }
        int BorderColor { get; set; }

        void GrabClipboard();
        /// <summary>
        /// Sets the source together with every possible input (file, bitmap, palette, window, and a
        /// URL with its type string) in one call.
        /// </summary>
        void SetGraphicSource(int GraphicSource, string FileName, int BitmapHandle,
                                  int PaletteHandle, int WindowHandle, string imageURL, string imageTypeStr);
    }

    public interface ISDKLineObj : ISDKLabelObject
    {
        int Length { get; set; }
        int Orientation { get; set; }
        int Thickness { get; set; }
        int LineColor { get; set; }
    }

    public interface ISDKRectObj : ISDKLabelObject
    {
        bool bFilled { get; set; }
        int Border { get; set; }
        int BorderColor { get; set; }
        int FillColor { get; set; }
    }



    #endregion

    #region IDymoHighLevelSDK
    /// <summary>
    /// Entry to the high-level layer, which addresses labels by file name and fields by name or
    /// index rather than by object handles.
    /// </summary>
    public interface IDymoHighLevelSDK
    {
        ISDKDymoAddin DymoAddin { get; }
        ISDKDymoLabels DymoLabels { get; }
    }

    public interface ISDKDymoAddin
    {
        bool Open(string FileName);
        bool Save();
        bool SaveAs(string FileName);
        bool Print(int Copies, bool bShowDialog);
        string CurrentFileName { get; }
        bool SelectPrinter(string Printer);
        /// <summary>
        /// Printers and recent files both come back as one string; GetMRULabelFileCount and
        /// GetMRULabelFileName give indexed access to the recent-file list instead.
        /// </summary>
        string GetDymoPrinters();
        string GetMRULabelFiles();


        bool Open2(string FileName);
        int GetMRULabelFileCount();
        string GetMRULabelFileName(int Index);
        bool OpenMRULabelFile(int Index);
        bool OpenMRULabelFileByName(string FileName);
        /// <summary>
        /// Print2 adds a tray to Print, and GetCurrentPaperTray reads the tray back as an int.
        /// </summary>
        bool Print2(int Copies, bool bShowDlg, int Tray);
        int GetCurrentPaperTray();
        void StartPrintJob();
        void EndPrintJob();

        bool IsTwinTurboPrinter(string PrinterName);
        string GetCurrentPrinterName();
        bool SmartPasteFromClipboard();
        bool SmartPasteFromFile(string FileName);
        bool SmartPasteFromString(string StrBuf);
        bool OpenURL(string URLFileName);
        bool OpenStream(object Buffer);
        object SaveStream();
        void SetupProxySettings(string protocol, string serverName, int Port, string proxyBypass,
                                         string userName, string password);
        void ClearProxySettings();
        bool ProxyBypass { get; set; }
        bool IsPrinterOnline(string PrinterName);
        void SetGraphicsAndBarcodePrintMode(bool isModeOn);
    }


	public interface ISDKDymoLabels
	{
        /// <summary>
        /// Address fields are chosen by index, with AddressFieldCount giving how many there are,
        /// while the other members take a field or object name.
        /// </summary>
        bool SetAddress(int AddrIdx, string Address);
		
		bool SetField(string Field, string Text);
		void PostNet(int Index, string Position);
		string GetText(string Field);
		string GetObjectNames(bool bVariableOnly);
		int AddressFieldCount { get; }

		// 7.0 API
		bool PasteFromClipboard(string ObjectName); 
		bool SetImageFile(string ObjectName, string FileName); 
		bool PasteImageFromClipboard(string ObjectName); 
		bool SetImageURL(string ObjectName, string imageURL, string imageTypeStr); 
    }
    #endregion
	

	#region ISDKTextAttributes

    /// <summary>
    /// In DateTimeAndCounterTextAttributes, Text, Font_2 and RichText read as empty strings and
    /// ignore writes; there Font_1 is converted through LWLReader to and from the counter's or
    /// date/time object's font.
    /// </summary>
    public interface ISDKTextAttributes
    {
        string Text { get; set; }
        string Font_1 { get; set; }
        string Font_2 { get; set; }
        int Justify { get; set; }
        int VJustify { get; set; }
        bool Mirrored { get; set; }
        bool Vertical { get; set; }
        int TextColor { get; set; }
        int BackGroundColor { get; set; }
        string RichText { get; set; }
        bool ShadowEffect { get; set; }
        bool OutlineEffect { get; set; }			
    }


	public interface ISDKCircularTextAttributes
	{
        string Text
        {
            get;
            set;
        }

        string Font
        {
            get;
            set;
        }

        bool Mirrored
        {
            get;
            set;
        }

        //DisplayMode
        int DisplayMode
        {
            get;
            set;
        }

        int TextColor
        {
            get;
            set;
        }

        int BackGroundColor
        {
            get;
            set;
        }

        bool CenteredOnLabel
        {
            get;
            set;
        }

    }


	#endregion
}
