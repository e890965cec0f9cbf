/*
 * Holds Windows-specific state for a locally attached LabelWriter: its status, whether Windows
 * reports it as connected, and its network and shared flags. These are queried through
 * PrintingSupportGateway and PrinterHelpers. RefreshPrinterConnection updates the connection
 * first, then the status. Subclasses override both steps and keep that order.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Windows.Extensions;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Printing.PrintingSupport;
using DYMO.LabelAPI.Windows.Helpers;
using System;
using System.Windows;

namespace DYMO.LabelAPI.Windows.Printers
{
  internal class LabelWriterLegacyPrinterCommunication : BaseLabelWriterLegacyPrinterCommunication, IWindowsDeviceConnected
  {
    private bool _isWindowsConnected;

    public LabelWriterLegacyPrinterCommunication(string printerName)
      : this(printerName, new PrinterCommunicationDecorator(), new LabelWriterPrintDecorator())
    {
    }

    public LabelWriterLegacyPrinterCommunication(string printerName, IPrinterCommunicationDecorator printerCommunicationDecorator, IPrintDecorator printDecorator) : base(printerName, printerCommunicationDecorator, printDecorator)
    {
    }

    internal override void UpdatePrinterStatus()
    {
      Status = PrintingSupportGateway.GetLabelWriterStatus(PrinterName, isNetworked: false);
    }

    /// <summary>
    /// For shared printers IsWindowsConnected is never updated here, so it keeps its previous
    /// value, which starts as false.
    /// </summary>
    protected override void UpdateConnectionStatus()
    {
      if (!IsSharedPrinter)
      {
        this.IsWindowsConnected = PrintingSupportGateway.IsPrinterConnected(PrinterName);
      }
    }

    internal override DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom)
    {
      var offsets = base.GetLabelOffsets(label, out custom);

      // there is no difference between vertical paddings on portrait-directed labels 
      // so we will always set padding.Y = 0 in this cases
      if (custom && label.Orientation == ELabelOrientation.Portrait && offsets.Y != 0)
      {
        offsets = new DYMOPoint(offsets.X, 0);
      }

      return offsets;
    }

    public event EventHandler<bool> IsWindowsConnectedChanged;

    public bool IsWindowsConnected
    {
      get
      {
        return _isWindowsConnected;
      }
      internal set
      {
        // Read as (!_isWindowsConnected) == value, which is true only when the new value differs.
        // The event and PropertyChanged therefore fire only on an actual change.
        if (!_isWindowsConnected == value)
        {
          _isWindowsConnected = value;
          if (IsWindowsConnectedChanged != null)
          {
            IsWindowsConnectedChanged(this, _isWindowsConnected);
          }

          OnPropertyChanged(nameof(IsWindowsConnected));
        }
      }
    }

    public bool IsNetworkPrinter
    {
      // This is not cached: each read queries the gateway again.
      get
      {
        return PrintingSupportGateway.IsPrinterNetworked(PrinterName);
      }
    }

    public bool IsSharedPrinter
    {
      get
      {
        return PrinterHelpers.IsSharedPrinter(this);
      }
    }

    public void RefreshPrinterConnection()
    {
      UpdateConnectionStatus();
      UpdatePrinterStatus();
    }
  }
}
