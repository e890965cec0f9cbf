/*
 * Tracks the label roll in a LabelWriter through status reads. UpdatePrinterStatus sends a status
 * command and ValidateResult filters out unusable replies. The reply's bay status, label count and
 * SKU then set roll validity, labels remaining and the current consumable, and events are raised
 * when a read completes. A 5-second standby timer does status reads while the regular status timer
 * is stopped and non-active status is enabled. Subclasses may replace SendStatusCommand; the
 * default sends the read command through the decorator's command processor.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using DYMO.CrossPlatform.Common.Helpers;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Printers.Firmware.Lw5xx;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.PrinterCommands;
using IFirmwarePrinterManager = DYMO.LabelAPI.Public.Interfaces.IFirmwarePrinterManager;
using Timer = System.Timers.Timer;

namespace DYMO.LabelAPI.Printers
{
  internal class LabelWriterRollDetectionPrinterCommunication : LabelWriterPrinterCommunication, IRollStatus, IConsumableDetection, INonActiveStatus, ISupportFirmwareManagement
  {
    private Timer _nonActivePrinterStatusTimer;
    private readonly IFirmwarePrinterManager _firmwarePrinterManager;

    private bool _statusRequestPending;
    private string _driverName;
    private ERollValidity _rollValidity = ERollValidity.NotPresent;
    private int _labelsRemaining;
    private string _skuNumber;
    private ERollValidity _lastRollValidity;
    private bool isLabelInfoUpdated;
    private ILabelInfo<IPaperInfo> _currentConsumable;
    private ILabelInfo<IPaperInfo> _lastConsumable;
    private EPrintStatus _currentPrinterStatus;
    private bool _nonActiveStatusEnabled;

    public LabelWriterRollDetectionPrinterCommunication(string printerName,
                                                        string driverName,
                                                        IPrinterCommunicationDecorator printerCommDecorator,
                                                        IPrintDecorator printDecorator) :
      base(printerName, printerCommDecorator, printDecorator)
    {
      _driverName = driverName;

      // The standby timer starts here. StartStatusTimer stops it and StopStatusTimer restarts it,
      // so it runs only while the regular status timer is stopped.
      _nonActivePrinterStatusTimer = new Timer(5000);
      _nonActivePrinterStatusTimer.Elapsed += _nonActivePrinterStatusTimer_Elapsed;
      _nonActivePrinterStatusTimer.Start();

      // A decorator that throws NotImplementedException, such as the network one, leaves the
      // firmware manager with a null command processor.
      CommandProcessor commandProcessor;
      try
      {
        commandProcessor = PrinterCommunicationDecorator.GetCommandProcessor(this);
      }
      catch (NotImplementedException)
      {
        commandProcessor = null;
      }

      _firmwarePrinterManager = new Lw5xxFirmwarePrinterManager(commandProcessor, null);
    }

    /// <summary>
    /// Records the print status, then returns false for null or empty replies, Busy, Error (with
    /// one exception below), and unknown media in the bay with no SKU.
    /// </summary>
    private bool ValidateResult(ICommandResult<PrinterStatus> result)
    {
      if (result == null
         || result is EmptyCommandResult<PrinterStatus>
         || result.Result == null)
      {
        return false;
      }
      _currentPrinterStatus = result.Result.PrintStatus;
      switch (CurrentPrinterStatus)
      {
        case EPrintStatus.Error:
          // Error is accepted only for this driver name with NoMedia, so an empty bay on that
          // printer still updates the roll to NotPresent.
          if (DriverName != "DYMO LabelWriter 550" || result.Result.MainBayStatus != EBayStatus.NoMedia)
          {
            return false;
          }
          break;
        case EPrintStatus.Busy:
          return false;
      }

      if (result.Result.MainBayStatus == EBayStatus.MediaPresentStatusUnknown && string.IsNullOrEmpty(result.Result.InsertedSKU))
      {
        return false;
      }

      return true;
    }

    internal override async Task UpdatePrinterStatus()
    {
      // IsLabelInfoUpdated stays false when the read is skipped because the printer is
      // disconnected or another read is pending. Otherwise the finally block sets it back to true.
      IsLabelInfoUpdated = false;
      if (!IsConnected)
      {
        return;
      }

      // If a read is already in flight, this call returns at once instead of issuing a second
      // status command.
      if (_statusRequestPending)
      {
        return;
      }

      // aborted stays true when the command throws or validation fails. In that case the finally
      // block skips the consumable update and the events.
      var aborted = true;
      ILabelInfo<IPaperInfo> newConsumable = null;

      try
      {
        _statusRequestPending = true;
        var commandResult = await SendStatusCommand();

        aborted = commandResult == null;

        if (!ValidateResult(commandResult))
        {
          aborted = true;
          return;
        }

        // The previous validity is saved before the new one is set, so IsUnknownLabelInserted can
        // detect a change into Invalid.
        LastRollValidity = RollValidity;

        ERollValidity rollValidity;
        // Counterfeit media maps to Invalid, an empty bay to NotPresent, and any other bay status
        // to Valid.
        if (commandResult.Result.MainBayStatus == EBayStatus.MediaPresentCounterfeit)
        {
          rollValidity = ERollValidity.Invalid;
        }
        else if (commandResult.Result.MainBayStatus == EBayStatus.NoMedia)
        {
          rollValidity = ERollValidity.NotPresent;
        }
        else
        {
          rollValidity = ERollValidity.Valid;
        }

        LabelsRemaining = commandResult.Result.LabelCount;
        SkuNumber = commandResult.Result.InsertedSKU;

        // A consumable is looked up only for a valid roll with a SKU. Otherwise newConsumable
        // stays null, and CurrentConsumable is set to null.
        if (!string.IsNullOrEmpty(SkuNumber) && rollValidity == ERollValidity.Valid)
        {
          // can't call api's GetConsumable (it re-calls UpdatePrinterStatus).
          var currentConsumable = LabelInfoFactory.GetRegionableLabelInfoForPrinterBySKU(_driverName, SkuNumber);

          if (currentConsumable != null)
          {
            newConsumable = currentConsumable;
          }
          else
          {
            // check if it is custom label. Irrespective of the fact that whether printer reports 
            // valid (3) or unknown (10) status for custom sku inserted try to resolve sku
            // to libre. Make sure that printer doesn't print on such lables.
            rollValidity = CheckConsumableIsCustom(SkuNumber);
          }
        }
        RollValidity = rollValidity;
      }
      finally
      {
        _statusRequestPending = false;
        IsLabelInfoUpdated = true;
        // After a completed read, the consumable is applied and RollStatusChanged is raised.
        // UnknownLabelInserted fires only on the read where validity first becomes Invalid.
        if (!aborted)
        {
          CurrentConsumable = newConsumable;
          PublishRollStatusChangedEvent();
          if (IsUnknownLabelInserted)
            UnknownLabelInserted?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    protected virtual async Task<ICommandResult<PrinterStatus>> SendStatusCommand()
    {
      var getStatusCommand = PrinterStatusCommand<Lw550PrinterStatus>.GetReadCommand();
      return await PrinterCommunicationDecorator.GetCommandProcessor(this).ProcessCommand(getStatusCommand);
    }

    /// <summary>
    /// Returns NotPresent unless the region is Libre and the SKU is not found for the printer in
    /// any region. In that one case it records the SKU and returns ConsumableValid.
    /// </summary>
    protected ERollValidity CheckConsumableIsCustom(string insertedSku)
    {
      DYMOLog.Info($"User inserted SKU {insertedSku} which is not compatible with region {RegionHelper.Region}. Printer will report that no consumable is inserted");
      // Note: Workaround to mitigate issue where the printer will constantly report that
      // there is no label inserted even when the correct one is inserted. 
      if ((RegionHelper.Region != EDYMO_Region.Libre) || LabelInfoFactory.IsSkuFoundForPrinterRegionWide(_driverName, insertedSku))
        return ERollValidity.NotPresent;

      // Note: ConsumableValid needs to be returned so that LabelWriterStatusValidator checks for other statuses e.g Printf Fail.
      // This valid causes changes in LPM so that you can't read consumable from libre/c#
      SkuNumber = insertedSku; // c# test app does not show consumable information untill sku is received in rolvalidityresult of StatusValidationDelegate
      return ERollValidity.ConsumableValid;

    }

    protected string DriverName { get { return _driverName; } }

    private async void _nonActivePrinterStatusTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
      // Standby reads run only when Connected is false, IsConnected is true and non-active status
      // is enabled.
      var useStandByMonitoting = !Connected && IsConnected && NonActiveStatusEnabled;
      if (useStandByMonitoting)
      {
        // Exceptions are caught here because this async void handler has no caller to receive
        // them.
        try
        {
          await UpdatePrinterStatus();
        }
        catch (Exception ex)
        {
          DYMOLog.Info($"Standby status read failed: {ex.Message}");
        }
      }
    }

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

    public event ConsumableChangedDelegate ConsumableChanged;
    public event EventHandler RollStatusChanged;
    public event EventHandler UnknownLabelInserted;

    /// <summary>
    /// A property change is raised on every set, even when the count has not changed.
    /// </summary>
    public virtual int LabelsRemaining
    {
      get { return _labelsRemaining; }
      protected set
      {
        _labelsRemaining = value;
        OnPropertyChanged(nameof(LabelsRemaining));
      }
    }

    /// <summary>
    /// Unlike LabelsRemaining and RollValidity, SkuNumber and LastRollValidity raise no property
    /// change.
    /// </summary>
    public virtual string SkuNumber
    {
      get { return _skuNumber; }
      protected set
      {
        _skuNumber = value;
      }
    }

    public virtual ERollValidity RollValidity
    {
      get { return _rollValidity; }
      protected set
      {
        _rollValidity = value;
        OnPropertyChanged(nameof(RollValidity));
      }
    }

    public virtual ERollValidity LastRollValidity
    {
      get { return _lastRollValidity; }
      protected set
      {
        _lastRollValidity = value;
      }
    }

    public bool IsLabelInfoUpdated
    {
      get { return isLabelInfoUpdated; }
      protected set { isLabelInfoUpdated = value; }
    }

    /// <summary>
    /// True only right after a read moves validity into Invalid. The next read that is still
    /// Invalid sets LastRollValidity to Invalid and makes this false.
    /// </summary>
    public virtual bool IsUnknownLabelInserted
    {
      get { return RollValidity == ERollValidity.Invalid && LastRollValidity != ERollValidity.Invalid; }
    }

    public virtual ILabelInfo<IPaperInfo> CurrentConsumable
    {
      get { return _currentConsumable; }
      protected set
      {
        // When ComparisonHelper reports a difference, ConsumableChanged fires with the new value,
        // the previous non-null consumable and the SKU. _lastConsumable keeps the last non-null
        // value, so clearing to null does not erase it.
        if (!ComparisonHelper.AreEqual(_currentConsumable, value))
        {
          _currentConsumable = value;
          OnPropertyChanged(nameof(CurrentConsumable));
          PublishConsumableChangedEvent(value, _lastConsumable, _skuNumber);
          _lastConsumable = value ?? _lastConsumable;
        }
        else
        {
          // When the value stays null but a SKU is known, ConsumableChanged is raised again on
          // each completed read. An example is an inserted roll whose SKU has no matching label
          // info.
          if (_currentConsumable == null && !string.IsNullOrWhiteSpace(_skuNumber))
          {
            PublishConsumableChangedEvent(value, _lastConsumable, _skuNumber);
          }
        }
      }
    }
    public EPrintStatus CurrentPrinterStatus { get { return _currentPrinterStatus; } }
    public void PublishConsumableChangedEvent(ILabelInfo<IPaperInfo> consumable, ILabelInfo<IPaperInfo> lastConsumable, string skuNumber)
    {
      ConsumableChanged?.Invoke(consumable, lastConsumable, skuNumber);
    }

    public void PublishRollStatusChangedEvent()
    {
      RollStatusChanged?.Invoke(this, null);
    }

    public bool NonActiveStatusEnabled
    {
      get { return _nonActiveStatusEnabled; }
    }

    /// <summary>
    /// Acts only when the value changes. Enabling also does an immediate status read, which returns
    /// at once if the printer is not connected.
    /// </summary>
    public async Task SetNonActiveStatusEnabled(bool paramValue)
    {
      if (paramValue != _nonActiveStatusEnabled)
      {
        _nonActiveStatusEnabled = paramValue;
        if (paramValue)
        {
          await UpdatePrinterStatus();
        }
      }
    }

    public IFirmwarePrinterManager GetFirmwarePrinterManager()
    {
      return _firmwarePrinterManager;
    }
  }
}
