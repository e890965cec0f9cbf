/*
 * Declares the COM interface chain for the add-in object: each interface from IDymoAddIn to
 * IDymoAddin6 inherits the one before and adds a block of members, so the last one carries all of
 * them. Every member has an explicit DispId that late-bound callers use to find it, and every
 * interface has its own GUID, so changing either value breaks clients built against the existing
 * numbers. The blocks use separate DispId ranges: 1 to 11, 301 to 306, 401 to 402, 201 to 206, 601
 * to 606 and 701 to 705.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.CALROREX.SDK
{
    [
        Guid("09DAFAE1-8EB0-11D2-8E5D-00A02415E90F")
    ]
    public interface IDymoAddIn
    {
        [DispId(1)]
        bool Open(string FileName);

        [DispId(2)]
        bool Save();

        [DispId(3)]
        bool SaveAs(string FileName);

        [DispId(4)]
        bool Print(long Copies, bool bShowDialog);

        [DispId(5)]
        void Hide();        // deprecated method

        [DispId(6)]
        void Show();        // deprecated method

        [DispId(7)]
        void SysTray(bool State);        // deprecated method

        [DispId(8)]
        void Quit();        // deprecated method

        [DispId(9)]
        string FileName { get; }

        [DispId(10)]
        bool SelectPrinter(string Printer);

        [DispId(11)]
        string GetDymoPrinters();
    }

    [
        Guid("BCABF570-E1B4-4D4A-B8B8-C46E632CF0B3")
    ]
    public interface IDymoAddIn2 : IDymoAddIn
    {
        /// <summary>
        /// The 300 range keeps these DispIds apart from the base interface's 1 to 11.
        /// </summary>
        [DispId(301)]
        string GetMRULabelFiles();
        [DispId(302)]
        bool Open2(string FileName);
        [DispId(303)]
        long GetMRULabelFileCount();
        [DispId(304)]
        string GetMRULabelFileName(long Index);
        [DispId(305)]
        bool OpenMRULabelFile(long Index);
        [DispId(306)]
        bool OpenMRULabelFileByName(string FileName);
    }

    [
        Guid("7E449759-5FB0-4CE6-AD4E-D7CD776A995D")
    ]
    public interface IDymoAddIn3 : IDymoAddIn2
    {
        [DispId(401)]
        bool Print2(long Copies, bool bShowDlg, long Tray);
        [DispId(402)]
        long GetCurrentPaperTray();
    }

    [
        Guid("BAEE49F8-741A-4D5F-B807-CD60F938C427")
    ]
    public interface IDymoAddIn4 : IDymoAddIn3
    {
        /// <summary>
        /// These DispIds sit in the 200 range, below those of the interfaces this one inherits
        /// from; what matters is that no number repeats across the chain, not their order.
        /// </summary>
        [DispId(201)]
        void StartPrintJob();
        [DispId(202)]
        void EndPrintJob();
        [DispId(203)]
        bool IsTwinTurboPrinter(string PrinterName);
        /// <summary>
        /// 206 follows 203 with no member at 204 or 205 anywhere in the chain.
        /// </summary>
        [DispId(206)]
        string GetCurrentPrinterName();
    }

    [
        Guid("A1CD66DC-6A1F-4FD6-A7EF-57D00E28E00A")
    ]
    public interface IDymoAddIn5 : IDymoAddIn4
    {
        [DispId(601)]
        bool SmartPasteFromClipboard();
        [DispId(602)]
        bool SmartPasteFromFile(string FileName);
        [DispId(603)]
        bool SmartPasteFromString(string StrBuf);
        [DispId(604)]
        bool OpenURL(string URLFileName);
        [DispId(605)]
        bool OpenStream(object Buffer);
        [DispId(606)]
        object SaveStream();
    }

    [
        Guid("0C7AADEF-16FC-400D-A827-3F7A93A94DF7")
    ]
    public interface IDymoAddin6 : IDymoAddIn5
    {
        /// <summary>
        /// Port is declared long here and narrowed to int by the implementing class.
        /// </summary>
        [DispId(701)]
        void SetupProxySettings(string protocol, string serverName, long Port, string proxyBypass, string userName, string password);
        [DispId(702)]
        void ClearProxySettings();
        /// <summary>
        /// This property shares its name with a SetupProxySettings parameter but is a separate
        /// member with its own DispId.
        /// </summary>
        [DispId(703)]
        bool proxyBypass { get; set; }
        [DispId(704)]
        bool IsPrinterOnline(string PrinterName);
        [DispId(705)]
        void SetGraphicsAndBarcodePrintMode(bool isModeOn);
    }
}
