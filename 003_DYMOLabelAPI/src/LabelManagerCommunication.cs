/*
 * Drives a mobile label printer by sending commands through CommandProcessor over the
 * communication protocol and keeping the latest status reply in StatusResult. HandleStatusResult
 * compares each new status with the previous one: it sets State, raises battery, charging,
 * consumable and power-supply events on change, and folds several hardware conditions into one
 * error ID that it writes back into the new status. GetPrintLock and CheckPrinterStatus each query
 * the printer and replace StatusResult. The reported media type is an index into
 * CartridgeLabelNames, whose name selects the matching label info. Cutter moves pause idle status
 * polling around their command.
 */
using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace DYMO.LabelAPI
{
  internal class LabelManagerCommunication : BasePrinterCommunication<CommandResultStatus>, ILabelManagerCommunication, IConsumableDetection, IPowerSupply, IBattery, ICutter, IPrinterError, IPrinterVersion
  {
    /// <summary>
    /// Logged just before Print refuses a job because the main bay reports no media.
    /// </summary>
    private const string ERROR_PRINT_WITHOUT_MEDIA = "the printer must have media to print";
    /// <summary>
    /// Same names, index for index, as the CartridgeLabelNames table below.
    /// </summary>
    private const string MEDIA_TYPE_0 = "empty";
    private const string MEDIA_TYPE_1 = "24mm D1";
    private const string MEDIA_TYPE_2 = "19mm D1";
    private const string MEDIA_TYPE_3 = "12mm D1";
    private const string MEDIA_TYPE_4 = "6mm D1";
    private const string MEDIA_TYPE_5 = "9mm D1";
    private const string MEDIA_TYPE_6 = "24mm D1";
    private const string MEDIA_TYPE_7 = "19mm D1";
    private const string MEDIA_TYPE_8 = "12mm D1";
    private const string MEDIA_TYPE_9 = "6mm D1";
    private const string MEDIA_TYPE_10 = "9mm D1";
    private const string MEDIA_TYPE_11 = "24mm D1";
    private const string MEDIA_TYPE_12 = "19mm D1";
    private const string MEDIA_TYPE_13 = "12mm D1";
    private const string MEDIA_TYPE_14 = "6mm D1";
    private const string MEDIA_TYPE_15 = "9mm D1";

    public LabelManagerCommunication(string connectionString, string driverName, ICommunicationsProtocol commsProtocol)
      : base(connectionString, driverName, commsProtocol)
    {
      // Gives the status-based getters, such as IBattery.BatteryLevel and IPowerSupply.Status, an
      // object to read before any reply has arrived.
      StatusResult = new CommandResultStatus();
    }

    public override EPrinterModel PrinterModel => EPrinterModel.MobileLabeler;

    public override int MaxLineSize => 31;

    public override bool KeepConnectionAlive => true;
    
    public override Task Print(ILabel<ILayoutManager> label, PrintParameters printParameters, IResolution resolution)
    {
      // Checks the cached status rather than querying the printer, and throws before the base
      // Print runs, so nothing is sent for the job.
      if (StatusResult.MainBayStatus == CommandResultStatus.EMainBayStatus.NoMedia)
      {
        DYMOLog.Info(ERROR_PRINT_WITHOUT_MEDIA);
        throw new DYMOPrinterException(Resources.Localization.PrinterExceptionsLoc.DPENoCassetteInPrinter);
      }
      return base.Print(label, printParameters, resolution);
    }

    #region BasePrinterCommunicationBase

    protected override void HandleStatusResult(CommandResultStatus oldValue, CommandResultStatus newValue)
    {
      // Starts from the error the printer reported, which stays unless one of the rules below
      // replaces it.
      CommandResultStatus.EErrorID targetError = newValue.ErrorID; // default
      // With either status missing nothing is compared, so no events fire and ErrorID is not
      // rewritten.
      if (newValue != null && oldValue != null)
      {
        // Return printer status
        switch (newValue.PrintStatus)
        {
          // These values are set in the upper layer in order to drive upper-layer state
          case CommandResultStatus.EPrintStatus.Idle:
            // Print statuses other than these three leave State as it was.
            State = EPrintState.Idle;
            break;
          case CommandResultStatus.EPrintStatus.Printing:
            State = EPrintState.Printing;
            break;
          case CommandResultStatus.EPrintStatus.Error:
            State = EPrintState.Error;
            // Uses the error as it arrived, before the rules below may replace it with a derived
            // one.
            ErrorMessage = DisplayAttributeHelper.GetDisplayName(newValue.ErrorID);
            break;
        }

        // check battery level changed (bug 38884) - raise event
        if (newValue.BatteryLevel != oldValue.BatteryLevel)
        {
          // Each of these events fires only when its field differs between the old and new status.
          OnBatteryLevelChanged(newValue.BatteryLevel);
        }

        // check charging status changed (bug 38884) - raise event
        if (newValue.ChargingStatus != oldValue.ChargingStatus)
        {
          // Only Charging maps to true here, while IsCharging also counts TrickleCharging; a
          // change from Charging to TrickleCharging therefore raises false.
          OnChargingStatusChanged(newValue.ChargingStatus == CommandResultStatus.EChargingStatus.Charging);
        }

        // check cartridge status changed - raise event
        if (newValue.MainBayMediaType != oldValue.MainBayMediaType)
        {
          // Passes the raw media-type index; OnConsumableChanged turns it into label info for
          // subscribers.
          OnConsumableChanged(newValue.MainBayMediaType);
        }

        if (newValue.EPSStatus != oldValue.EPSStatus)
        {
          OnEPSStatusChanged(newValue.EPSStatus);
        }

        // ====================================
        // DYMO Mobile Labeler specific...

        // Return printer errors
        if (newValue.ErrorID == CommandResultStatus.EErrorID.DYMONotConnected)      // converted to error in connection layer
        {                                                                           //   - here, the targetError is replaced with the more specific error #
          // A lost connection takes precedence, and none of the hardware checks below run.
          targetError = CommandResultStatus.EErrorID.DYMONotConnected;
        }
        else
        {
          // Later checks overwrite earlier ones, so the priority is door open, then low battery,
          // then cutter, then print head. An overheated head with the bay open ends as DoorOpen.
          if (newValue.PrintHeadStatus == CommandResultStatus.EPrintHeadStatus.Overheated)
          {
            targetError = CommandResultStatus.EErrorID.DYMOPrintHeadError;
          }
          // A cutter that is not idle while no print is running counts as being in the wrong
          // position.
          if ((newValue.PrintStatus != CommandResultStatus.EPrintStatus.Printing) &&
              (newValue.CutterStatus != CommandResultStatus.ECutterStatus.Idle))
          {
            targetError = CommandResultStatus.EErrorID.DYMOCutterWrongPosition;
          }
          // Battery level matters only when the external power supply is not present.
          if (newValue.EPSStatus != Public.Interfaces.EPowerSupply.Present)
          {
            if ((newValue.BatteryStatus == CommandResultStatus.EBatteryStatus.TooLowEmpty) ||
                (newValue.BatteryStatus == CommandResultStatus.EBatteryStatus.CriticallyLow))
            {
              targetError = CommandResultStatus.EErrorID.DYMOBatteryTooLow;
            }
          }
          if (newValue.MainBayStatus == CommandResultStatus.EMainBayStatus.BayOpenMediaPresenceUnknown)
          {
            targetError = CommandResultStatus.EErrorID.DoorOpen;
          }
        }
        // Writes the derived error into the new status object, so anything that later reads this
        // object sees it instead of the raw printer value.
        newValue.ErrorID = targetError; // assign new targetError to the result also!

        // raise event in case we have a new error...
        if (targetError != oldValue.ErrorID)
        {
          // Compares with the previous object's ErrorID. That value is already derived if the
          // object passed through this method earlier.
          OnPrinterErrorChanged(targetError);
        }
      }
    }

    /// <summary>
    /// tries to get a print lock to avoid power off
    /// </summary>
    /// <returns>true if the print lock is set successfully</returns>
    protected override bool GetPrintLock()
    {
      // Sends the status command with LockPrinter set. Success needs job ID 0, an idle print
      // status, an OK head, an idle cutter and no error.
      bool retVal = false;
      var commandProcessor = new CommandProcessor<CommandStatus, CommandResultStatus>(CommunicationProtocol)
      {
        CommandValue = { LockPrinter = true }
      };
      // Allows up to five attempts. A delay follows every failed attempt, including the last, so a
      // printer that stays busy costs about 15 seconds.
      int retry = 5;
      while (retry-- > 0 && !retVal)
      {
        // Each attempt replaces StatusResult, so the last reply stays available to the status
        // getters after the loop.
        StatusResult = commandProcessor.ProcessCommand();
        if (StatusResult != null)
        {
          // Good condition - no error, printer is idle and can be locked!!
          retVal = StatusResult.PrintJobID == 0 && (StatusResult.PrintStatus == CommandResultStatus.EPrintStatus.Idle) && (StatusResult.PrintHeadStatus == CommandResultStatus.EPrintHeadStatus.Ok) && (StatusResult.CutterStatus == CommandResultStatus.ECutterStatus.Idle) && StatusResult.ErrorID == CommandResultStatus.EErrorID.NotApplicable;
        }
        // Handle Retry
        // ------------
        // Retry only in case of no error -> e.g. when media run out or cutter position wrong (which also end in print idle)
        if (!retVal)
        {
          // Exit in case we have an error or printing state!!
          if (StatusResult.PrintHeadStatus != CommandResultStatus.EPrintHeadStatus.Ok || StatusResult.CutterStatus == CommandResultStatus.ECutterStatus.Jammed || StatusResult.CutterStatus == CommandResultStatus.ECutterStatus.Jammed)
          {
            // Stops retrying at once when the head is not OK or the cutter is jammed, because
            // waiting is not expected to clear those.
            break;
          }
          // Blocks the calling thread for the whole wait.
          Task.Delay(3000).Wait(); // wait 3.0 seconds
        }
      }
      return retVal;
    }

    /// <summary>
    /// Queries the printer once and maps the reply onto State. Any error ID, an error print status,
    /// an overheated head or a jammed cutter means Error before printing or idle is considered. It
    /// returns true on a reply and false on a printer exception.
    /// </summary>
    protected override bool CheckPrinterStatus()
    {
      bool retVal = true;
      var commandProcessor = new CommandProcessor<CommandStatus, CommandResultStatus>(CommunicationProtocol);

      try
      {
        StatusResult = commandProcessor.ProcessCommand();

        // Return printer status
        if (StatusResult.ErrorID != CommandResultStatus.EErrorID.NotApplicable || StatusResult.PrintStatus == CommandResultStatus.EPrintStatus.Error || StatusResult.PrintHeadStatus == CommandResultStatus.EPrintHeadStatus.Overheated || StatusResult.CutterStatus == CommandResultStatus.ECutterStatus.Jammed)
        {
          State = EPrintState.Error;
        }
        else if (StatusResult.PrintStatus == CommandResultStatus.EPrintStatus.Printing)
        {
          State = EPrintState.Printing;
        }
        else if (StatusResult.PrintStatus == CommandResultStatus.EPrintStatus.Idle)
        {
          State = EPrintState.Idle;
        }
        else
        {
          // that's unexpected!!
          DYMOLog.Info("unexpected printer state");
        }
        // Any reply, even one showing an error, counts as being connected.
        Connected = true;
      }
      catch (DYMOPrinterException pe)
      {
        DYMOLog.Error(pe, "CheckPrinterStatus() - DYMOPrinterException: " + pe.ToString());

        // assume we lost connection!! - NACK usually not throwing exception...
        CommandResultStatus.EErrorID dppError = StatusResult.ErrorID;
        // The fresh empty status keeps later getters from reporting values from the lost
        // connection.
        StatusResult = new CommandResultStatus(); // reset status in case we are disconnected!!
        State = EPrintState.Error;
        ErrorMessage = DisplayAttributeHelper.GetDisplayName(dppError);

        Connected = false;
        // Returns false and marks the link disconnected after pausing idle status polling.
        DisableStatusWhileIdle();
        retVal = false;
      }
      return retVal;
    }

    #endregion

    /// <summary>
    /// Reinterprets the reported media-type index as an ED1ConsumableIndication value.
    /// </summary>
    private ED1ConsumableIndication Indication => (ED1ConsumableIndication)StatusResult.MainBayMediaType;
    
    #region CartridgeInfo

    /// <summary>
    /// The index is the media type the printer reports. Widths repeat, so indices 1, 6 and 11 all
    /// resolve to "24mm D1", and 0 means no cartridge.
    /// </summary>
    protected static readonly ReadOnlyCollection<string> CartridgeLabelNames = new ReadOnlyCollection<string>(new string[] {
                                                                                                                       "empty",       // 0
                                                                                                                       "24mm D1",     // 1
                                                                                                                       "19mm D1",     // 2
                                                                                                                       "12mm D1",     // 3
                                                                                                                       "6mm D1",      // 4
                                                                                                                       "9mm D1",      // 5
                                                                                                                       "24mm D1",     // 6    
                                                                                                                       "19mm D1",     // 7
                                                                                                                       "12mm D1",     // 8
                                                                                                                       "6mm D1",      // 9
                                                                                                                       "9mm D1",      // 10   
                                                                                                                       "24mm D1",     // 11
                                                                                                                       "19mm D1",     // 12
                                                                                                                       "12mm D1",     // 13
                                                                                                                       "6mm D1",      // 14
                                                                                                                       "9mm D1"       // 15  
                                                                                                                     });

    /// <summary>
    /// Looks the label info up again on every read, from the media type in the cached status.
    /// </summary>
    public ILabelInfo<IPaperInfo> CurrentConsumable => GetLabelInfo(StatusResult.MainBayMediaType);

    // raised for each change
    public event ConsumableChangedDelegate ConsumableChanged;

    /// <summary>
    /// Builds label info only when a handler is attached. The second argument is always null, and
    /// the SKU is null when no label matched.
    /// </summary>
    protected virtual void OnConsumableChanged(int e)
    {
      if (ConsumableChanged != null)
      {
        var labelInfo = GetLabelInfo(e);
        ConsumableChanged(labelInfo, null, labelInfo?.SKU);
      }
    }

    /// <summary>
    /// Returns null when the index is outside the table or no label has that name. For example,
    /// index 16 makes the indexer throw ArgumentOutOfRangeException, which this ArgumentException
    /// catch logs.
    /// </summary>
    private ILabelInfo<IPaperInfo> GetLabelInfo(int indicatedCartridge)
    {
      ILabelInfo<IPaperInfo> retVal = null;

      try
      {
        // retrieve the name (string name) for the current consumable
        string name = CartridgeLabelNames[indicatedCartridge];

        // use the label-name to lookup the cassette in the factory
        retVal = LabelInfoFactory.GetLabelInfosForPrinter(Drivername, DYMORegionHelper.CurrentRegion).FirstOrDefault(a => a.PaperInfo.Name == name);
      }
      catch (ArgumentException x)
      {
        DYMOLog.Error(x);
      }

      return retVal;
    }

    #endregion CartridgeInfo

    #region Printer Error

    string IPrinterError.Error
    {
      get
      {
        if (StatusResult != null)
        {
          // Reports whatever ErrorID the status holds, which may be the value derived in
          // HandleStatusResult.
          return DisplayAttributeHelper.GetDisplayName(StatusResult.ErrorID);
        }
        // Returned when no status object exists.
        return "unknown";
      }
    }

    bool IPrinterError.IsDebugError
    {
      get
      {
        bool retVal = false;
        if (StatusResult != null)
        {
          // True only for the two debug error IDs.
          if (StatusResult.ErrorID == CommandResultStatus.EErrorID.DebugError0 || StatusResult.ErrorID == CommandResultStatus.EErrorID.DebugError1)
          {
            retVal = true;
          }
        }
        return retVal;
      }
    }

    // raised for each change of the printer error
    public event EventHandler<string> PrinterErrorChanged;

    protected virtual void OnPrinterErrorChanged(CommandResultStatus.EErrorID e)
    {
      if (PrinterErrorChanged != null)
      {
        // Subscribers receive the error's display name, not the enum value.
        PrinterErrorChanged(this, DisplayAttributeHelper.GetDisplayName(e));
      }
    }

    #endregion Printer Error

    #region PowerSupply

    /// <summary>
    /// Reads the cached status; no command is sent.
    /// </summary>
    Public.Interfaces.EPowerSupply IPowerSupply.Status => StatusResult.EPSStatus;

    // raised for each change
    public event EventHandler<Public.Interfaces.EPowerSupply> PowerSupplyStatusChanged;

    protected virtual void OnEPSStatusChanged(Public.Interfaces.EPowerSupply e)
    {
      if (PowerSupplyStatusChanged != null)
      {
        PowerSupplyStatusChanged(this, e);
      }
    }
    #endregion PowerSupply

    #region Battery

    /// <summary>
    /// Also read from the cached status without querying the printer.
    /// </summary>
    int IBattery.BatteryLevel => StatusResult.BatteryLevel;

    // raised for each change
    public event EventHandler<int> BatteryLevelChanged;

    protected virtual void OnBatteryLevelChanged(int e)
    {
      if (BatteryLevelChanged != null)
      {
        BatteryLevelChanged(this, e);
      }
    }

    /// <summary>
    /// Counts trickle charging as charging too.
    /// </summary>
    bool IBattery.IsCharging => ChargingStatusToBool(StatusResult.ChargingStatus);

    // raised for each change
    public event EventHandler<bool> ChargingStatusChanged;

    protected virtual void OnChargingStatusChanged(bool e)
    {
      if (ChargingStatusChanged != null)
      {
        ChargingStatusChanged(this, e);
      }
    }
    #endregion Battery

    #region Cutter

    public bool ExposeCutter()
    {
      // Down exposes the cutter and up hides it.
      return MoveCutter(CommandSPCutter.CutterPositionDown);
    }

    public bool HideCutter()
    {
      return MoveCutter(CommandSPCutter.CutterPositionUp);
    }

    /// <summary>
    /// True when the last cutter move sent to the printer put it down.
    /// </summary>
    public bool IsCutterExposed()
    {
      return _cutterPosition == CommandSPCutter.CutterPositionDown;
    }

    /// <summary>
    /// Updated only after the printer accepts a move, so a failed move leaves the previous
    /// position.
    /// </summary>
    private short _cutterPosition;

    private bool MoveCutter(short cutterPosition)
    {
      bool retVal = true;
      // Pauses idle status polling so no status query runs while the cutter command is in
      // progress.
      DisableStatusWhileIdle();

      try
      {
        var Processor = new CommandProcessor<CommandSPCutter, CommandResultEmpty>(CommunicationProtocol) { CommandValue = { CutterPosition = cutterPosition } };
        Processor.ProcessCommand();
        _cutterPosition = cutterPosition;
      }
      catch (DYMOPrinterException p)
      {
        // Failed to move cutter!!
        DYMOLog.Info("error occured during MoveCutter() command!");
        DYMOLog.Error(p);
        // Reports the failure by returning false instead of throwing.
        retVal = false;
      }
      // Also runs after a printer exception, since that exception is caught above.
      EnableStatusWhileIdle();
      return retVal;
    }

    #endregion Cutter

    #region Misc

    private bool ChargingStatusToBool(CommandResultStatus.EChargingStatus chargingStatus)
    {
      switch (chargingStatus)
      {
        case CommandResultStatus.EChargingStatus.Charging:
        case CommandResultStatus.EChargingStatus.TrickleCharging:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Calls are removed from non-DEBUG builds together with the evaluation of their arguments.
    /// </summary>
    [Conditional("DEBUG")]
    private void DebugOutputStatus(CommandResultStatus statusResult)
    {
      if (statusResult != null)
      {
        DYMOLog.Info("print status=" + statusResult.PrintStatus);
        DYMOLog.Info("print job ID=" + statusResult.PrintJobID);
        DYMOLog.Info("error ID=" + statusResult.ErrorID);
        DYMOLog.Info("\n\nmain bay status=" + statusResult.MainBayStatus);
      }
      else
      {
        DYMOLog.Info("status result is null!");
      }
    }
    #endregion Misc
  }
}
