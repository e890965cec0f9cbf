/*
 * Tracks the loaded roll, the labels left and the roll's validity by polling the printer status
 * through the LW5xx gateway. Two paths feed UpdatePrinterStatus: a 5-second timer that runs only
 * while the printer is not actively connected, and explicit refresh calls. Both work only after
 * UpdateConnectionStatus has set IsWindowsConnected. The status is parsed into RollValidity,
 * LabelsRemaining and a region-filtered CurrentConsumable, and changes are reported through
 * property notifications and the ConsumableChanged, RollStatusChanged and UnknownLabelInserted
 * events. For network printers, connectivity is found from WMI and a ping.
 */
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.CrossPlatform.Common.Windows.Extensions;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Printing.PrintingSupport;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.LabelAPI.Windows.Helpers;
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Timers;

namespace DYMO.LabelAPI.Windows.Printers
{
  internal class LabelWriterRollDetectionPrinterCommunication : LabelWriterLegacyPrinterCommunication, IRollStatus, IConsumableDetection, INonActiveStatus, ISDKHelperMethods
  {
    public event ConsumableChangedDelegate ConsumableChanged;

    public event EventHandler RollStatusChanged;

    public event EventHandler UnknownLabelInserted;

    public LabelWriterRollDetectionPrinterCommunication(string printerName)
      : base(printerName, new PrinterCommunicationDecorator(), new RollDetectionPrintDecorator())
    {
      // The inactive-polling timer starts as soon as the object is built. StartStatusTimer and
      // StopStatusTimer later swap it with the base class's active timer.
      _nonActivePrinterStatusTimer = new Timer(5000);
      _nonActivePrinterStatusTimer.Elapsed += _nonActivePrinterStatusTimer_Elapsed;
      _nonActivePrinterStatusTimer.Start();
    }

    private Timer _nonActivePrinterStatusTimer;

    private ILabelInfo<IPaperInfo> _lastKnownRoll;

    private ERollValidity _lastRollValidity;

    internal override void UpdatePrinterStatus()
    {
      if (!IsWindowsConnected)
      {
        return;
      }

      // A plain flag that skips a request if another one is still in progress, for example from
      // the timer thread and a Task.Run call at the same time.
      if (_statusRequestPending)
      {
        return;
      }

      bool hadError = false;
      ILabelInfo<IPaperInfo> detectedLabelInfo = null;

      try
      {
        _statusRequestPending = true;
        byte[] responce = LW5xxCommunicationGateway.GetStatus(this.PrinterName, this.IsNetworkPrinter, false);

        // An empty or null response sets hadError. The finally block then leaves CurrentConsumable
        // unchanged and raises no RollStatusChanged.
        if (responce == null || responce.Length == 0)
        {
          hadError = true;
          return;
        }

        CommandResultStatusRollDetection cmdResult = new CommandResultStatusRollDetection();
        cmdResult.SetRawBytes(responce);

        if (cmdResult.MainBayStatus == CommandResultStatus.EMainBayStatus.CARTRIDGE_INSERTED_OTHER_FAMILY)
        {
          RollValidity = ERollValidity.Unknown;
        }
        else if (cmdResult.MainBayStatus == CommandResultStatus.EMainBayStatus.CARTRIDGE_REMOVED)
        {
          RollValidity = ERollValidity.NotInserted;
        }
        else
        {
          RollValidity = ERollValidity.Compatible;
        }

        LabelsRemaining = cmdResult.RemainingLabelCount;

        // An SKU is resolved only for a compatible roll, using the first label info that matches
        // both the SKU and the region. An SKU that is known but not allowed in this region is
        // reported as NotInserted.
        if (!String.IsNullOrEmpty(cmdResult.InsertedSKU) && RollValidity == ERollValidity.Compatible)
        {
          var resolvedLabel = LabelInfoFactory.GetAllLabelInfos().Where(p => p.SKU == cmdResult.InsertedSKU && IsRegionCompatible(p)).FirstOrDefault();

          if (resolvedLabel != null)
          {
            detectedLabelInfo = resolvedLabel;
          }
          else
          {
            detectedLabelInfo = null;
            RollValidity = ERollValidity.NotInserted;
            DYMOLog.Info($"User inserted SKU {cmdResult.InsertedSKU} which is not compatible with region {_regionHelper.Region}. Printer will report that no consumable is inserted");
          }
        }
        else
        {
          detectedLabelInfo = null;
        }

        // The event fires only on the change to Unknown, not on every poll while an unknown roll
        // stays inserted.
        if (RollValidity == ERollValidity.Unknown && _lastRollValidity != ERollValidity.Unknown)
        {
          UnknownLabelInserted?.Invoke(this, EventArgs.Empty);
        }

        _lastRollValidity = RollValidity;
      }
      finally
      {
        _statusRequestPending = false;

        // This also runs when something above throws. hadError is then still false, so
        // CurrentConsumable takes whatever detectedLabelInfo holds (null if the throw came before
        // the lookup) and RollStatusChanged is raised before the exception propagates.
        if (!hadError)
        {
          this.CurrentConsumable = detectedLabelInfo;

          RollStatusChanged?.Invoke(this, null);
        }
      }
    }

    protected override void UpdateConnectionStatus()
    {
      // For network printers, the WMI printer is found by name, and its port's HostAddress is read
      // from Win32_TCPIPPrinterPort and pinged with a 2-second timeout. If no printer matches the
      // name, IsWindowsConnected is left as it was. Any exception sets it to false.
      if (IsNetworkPrinter)
      {
        try
        {
          var queryResult = new ManagementObjectSearcher("SELECT * from Win32_Printer").Get().Cast<ManagementObject>().ToList()
                                                                                        .FirstOrDefault(f => f.GetPropertyValue("Name").ToString() == this.PrinterName);
          if (queryResult != null)
          {
            var portName = queryResult.GetPropertyValue("PortName").ToString();
            // The port name is escaped for a WQL string literal. For example, a port named a"b is
            // queried as a\"b, and each backslash is doubled.
            var escapedPortName = portName.Replace("\\", "\\\\").Replace("\"", "\\\"");
            var printerIpAddress = new ManagementObjectSearcher(string.Format("SELECT * from Win32_TCPIPPrinterPort WHERE name = \"{0}\"", escapedPortName))
                                                               .Get().Cast<ManagementObject>().ToList().First().GetPropertyValue("HostAddress").ToString();
            Ping pingSender = new Ping();
            PingReply reply = pingSender.Send(printerIpAddress, 2000);
            IsWindowsConnected = reply.Status == IPStatus.Success;
          }
        }
        catch (Exception ex)
        {
          IsWindowsConnected = false;
          DYMOLog.Error(ex);
        }
      }
      else
      {
        base.UpdateConnectionStatus();
      }
    }

    /// <summary>
    /// Active polling replaces inactive polling, and stopping active polling starts the inactive
    /// timer again. The two timers do not both run through these calls.
    /// </summary>
    internal override void StartStatusTimer()
    {
      base.StartStatusTimer();
      _nonActivePrinterStatusTimer.Stop();
    }

    internal override void StopStatusTimer()
    {
      base.StopStatusTimer();
      _nonActivePrinterStatusTimer.Start();
    }

    public override void Dispose()
    {
      _nonActivePrinterStatusTimer.Stop();
      base.Dispose();
    }

    /// <summary>
    /// Timer function used to deal with non-active printer status polling
    /// Printer status will be polled only if Windows IsConnected and NonActiveStatusEnabled are true
    /// </summary>
    private void _nonActivePrinterStatusTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      // Connected is the active connection, so this timer polls only while the printer is idle,
      // Windows sees it, and inactive status is enabled.
      if (!this.Connected && IsWindowsConnected && NonActiveStatusEnabled)
      {
        UpdatePrinterStatus();
      }
    }

    private bool _statusRequestPending;

    private int _labelsRemaining;

    /// <summary>
    /// The number of labels remaining on the current consumable
    /// </summary>
    public int LabelsRemaining
    {
      get
      {
        return _labelsRemaining;
      }
      private set
      {
        _labelsRemaining = value;
        OnPropertyChanged(nameof(LabelsRemaining));
      }
    }

    private ERollValidity _rollValidity = ERollValidity.NotInserted;

    public ERollValidity RollValidity
    {
      get
      {
        return _rollValidity;
      }
      private set
      {

        _rollValidity = value;
        OnPropertyChanged(nameof(RollValidity));
      }
    }

    private ILabelInfo<IPaperInfo> _currentConsumable;

    public ILabelInfo<IPaperInfo> CurrentConsumable
    {
      get
      {
        return _currentConsumable;
      }
      private set
      {
        // ConsumableChanged receives the new roll and the last non-null roll. Inserting A gives
        // (A, null), removing it gives (null, A), and then inserting B gives (B, A), because a
        // null value never overwrites _lastKnownRoll.
        if (!ComparisonHelper.AreEqual(_currentConsumable, value))
        {
          _currentConsumable = value;
          OnPropertyChanged(nameof(CurrentConsumable));
          ConsumableChanged?.Invoke(value, _lastKnownRoll);

          _lastKnownRoll = value ?? _lastKnownRoll;
        }
      }
    }

    private bool _nonActiveStatusEnabled;

    public bool NonActiveStatusEnabled
    {
      get
      {
        return _nonActiveStatusEnabled;
      }
      set
      {
        if (value != _nonActiveStatusEnabled)
        {
          _nonActiveStatusEnabled = value;

          // Enabling inactive status triggers one immediate poll on the thread pool instead of
          // waiting up to 5 seconds for the timer. Disabling it triggers nothing.
          if (value)
          {
            Task.Run(() =>
            {
              UpdatePrinterStatus();
            });
          }
        }
      }
    }

    /// <summary>
    /// Triggers a connection status and printer status check. 
    /// </summary>
    /// <returns>Information about the currently loaded consumable</returns>
    public ILabelInfo<IPaperInfo> GetCurrentConsumable()
    {
      UpdateConnectionStatus();
      UpdatePrinterStatus();
      return CurrentConsumable;
    }

    /// <summary>
    /// Triggers a connection status and printer status check.
    /// </summary>
    public void RefreshPrinterStatus()
    {
      UpdateConnectionStatus();
      UpdatePrinterStatus();
    }

    /// <summary>
    /// One instance is shared by all instances of this class and supplies the region used to filter
    /// SKUs.
    /// </summary>
    private static WindowsRegioneHelper _regionHelper = new WindowsRegioneHelper();

    private bool IsRegionCompatible(ILabelInfo<IPaperInfo> labelInfo)
    {
      return labelInfo.Region == EDYMO_Region.GLOBAL || labelInfo.Region == _regionHelper.Region;
    }
  }
}
