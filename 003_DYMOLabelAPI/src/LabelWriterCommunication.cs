using DYMO.CrossPlatform.Common.Attributes;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.Public.CommonClasses;
using DYMO.LabelAPI.Public.Interfaces;
using System;
using System.Linq;

namespace DYMO.LabelAPI
{
  /// <summary>
  /// Status-polled driver for networked label printers; adds version reading and wireless setup,
  /// and opens the connection per command since it is not kept alive.
  /// </summary>
  internal class LabelWriterCommunication : BasePrinterCommunication<CommandResultStatusLW>, ILabelWriterCommunication, IPrinterVersion, IPrinterError, IWiFiConfigure
  {
    public LabelWriterCommunication(string connectionString, string driverName, ICommunicationsProtocol commsProtocol) : base(connectionString, driverName, commsProtocol)
    {
    }

    /// <summary>
    /// Status is polled only between pages rather than continuously.
    /// </summary>
    protected override EPollingMode PollingMode => EPollingMode.BetweenPages;
    protected override void OnPrintStateChanged(EventArgs e)
    {
      base.OnPrintStateChanged(e);
    }
    #region BasePrinterCommunicationBase

    public override EPrinterModel PrinterModel => EPrinterModel.LabelWriterWireless;

    /// <summary>
    /// Idle status polls run every 30 seconds.
    /// </summary>
    protected override TimeSpan IdleStatusInterval => TimeSpan.FromSeconds(30.0);

    /// <summary>
    /// this printer is not limited to any communication layer LW24 needs more characters than others!
    /// </summary>
    public override int MaxLineSize => 84;

    public override bool KeepConnectionAlive => false;

    /// <summary>
    /// No automatic reconnection, so a failed connection fails the job immediately instead of
    /// retrying through a long batch.
    /// </summary>
    protected override int ConnectionRetries => 0; // e.g., LW-24 should not automatically reconnect, the batch run would take forever.


    /// <summary>
    /// Labels with any barcode or image use barcode and graphics quality; text-only labels use text
    /// quality.
    /// </summary>
    protected override EPrintQuality GetPrintQualityForlabel(ILabel<ILayoutManager> label)
    {
      return (label.LayoutManager.LabelObjects.Where(p => p is IBaseBarcodeObject || p is IImageObject).Count() <= 0) ? EPrintQuality.pqText : EPrintQuality.pqBarcodeAndGraphics;
    }
    #endregion

    #region Printer Error

    string IPrinterError.Error
    {
      get
      {
        if (StatusResult != null)
        {
          return DisplayAttributeHelper.GetDisplayName(StatusResult.ErrorID);
        }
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
        PrinterErrorChanged(this, DisplayAttributeHelper.GetDisplayName(e));
      }
    }

    #endregion Printer Error

    /// <summary>
    /// tries to get a print lock to avoid power off
    /// </summary>
    /// <returns>true if the print lock is set successfully</returns>
    protected override bool GetPrintLock()
    {
      bool retVal = false;
      var commandProcessor = new CommandProcessor<CommandStatusLW, CommandResultStatusLW>(CommunicationProtocol)
      {
        CommandValue = { LockPrinter = true }
      };
      int retry = 5;
      while (retry-- > 0 && !retVal)
      {
        StatusResult = commandProcessor.ProcessCommand();
        if (StatusResult != null)
        {
          // Good condition - no error, printer is idle and can be locked!!
          retVal = StatusResult.PrintStatus == CommandResultStatus.EPrintStatus.Idle && StatusResult.PrintHeadStatus == CommandResultStatus.EPrintHeadStatus.Ok && StatusResult.ErrorID == CommandResultStatus.EErrorID.NotApplicable;
        }
        // Handle Retry
        // ------------
        // Retry only in case of no error -> e.g. when media run out or cutter position wrong (which also end in print idle)
        if (!retVal)
        {
          // Exit in case we have an error or printing state!!
          if (StatusResult.PrintHeadStatus != CommandResultStatus.EPrintHeadStatus.Ok)
          {
            break;
          }
          System.Threading.Tasks.Task.Delay(3000).Wait(); // wait 3.0 seconds
        }
      }
      return retVal;
    }

    protected override bool CheckPrinterStatus()
    {
      bool retVal = true;
      var commandProcessor = new CommandProcessor<CommandStatusLW, CommandResultStatusLW>(CommunicationProtocol);
      
      try
      {
        StatusResult = commandProcessor.ProcessCommand();

        // Return printer status
        if (StatusResult.ErrorID != CommandResultStatus.EErrorID.NotApplicable || StatusResult.PrintStatus == CommandResultStatus.EPrintStatus.Error || StatusResult.PrintHeadStatus == CommandResultStatus.EPrintHeadStatus.Overheated || StatusResult.MainBayStatus != CommandResultStatus.EMainBayStatus.MediaPresentOk)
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
        Connected = true;
      }
      catch (DYMOPrinterException)
      {
        // assume we lost connection!! - NACK usually not throwing exception...
        State = EPrintState.Error;

        Connected = false;
        DisableStatusWhileIdle();
        retVal = false;
      }
      return retVal;
    }

    #region BasePrinterCommunicationBase

    protected override void HandleStatusResult(CommandResultStatusLW oldValue, CommandResultStatusLW newValue)
    {
      CommandResultStatus.EErrorID targetError = newValue.ErrorID; // default
      // With no previous status nothing is compared, so the first poll raises no error event.
      if (newValue != null && oldValue != null)
      {
        // Return printer status
        switch (newValue.PrintStatus)
        {
          // These values are set in the upper layer in order to drive upper-layer state
          case CommandResultStatus.EPrintStatus.Idle:
            State = EPrintState.Idle;
            break;
          case CommandResultStatus.EPrintStatus.Printing:
            State = EPrintState.Printing;
            break;
          case CommandResultStatus.EPrintStatus.Error:
            State = EPrintState.Error;
            ErrorMessage = DisplayAttributeHelper.GetDisplayName(newValue.ErrorID);
            break;
        }

        // ====================================
        // LabelWriter Wireless specific...

        // Return printer errors
        if (newValue.ErrorID == CommandResultStatus.EErrorID.DYMONotConnected)      // converted to error in connection layer
        {                                                                           //   - here, the targetError is replaced with the more specific error #
          targetError = CommandResultStatus.EErrorID.DYMONotConnected;
        }
        else if (newValue.PrintHeadStatus == CommandResultStatus.EPrintHeadStatus.Overheated)
        {
          targetError = CommandResultStatus.EErrorID.DYMOPrintHeadError;
        }
        // Written back so the next poll compares against this derived error.
        newValue.ErrorID = targetError; // assign new targetError to the result also!

        // raise event in case we have a new error...
        if (targetError != oldValue.ErrorID)
        {
          OnPrinterErrorChanged(targetError);
        }
      }
    }
    #endregion BasePrinterCommunicationBase

      #region IPrinterVersion

      protected override VersionInfo GetPrinterVersion()
      {
        VersionInfo retVal = null;

        var commandProcessor = new CommandProcessor<CommandVersionLW, CommandResultVersionLW>(CommunicationProtocol);
        try
        {
          commandProcessor.ProcessCommand();
          retVal = commandProcessor.ResultValue.AsVersionInfo();
        }
        catch (DYMOPrinterException pe)
        {
          DYMOLog.Error(pe, "GetVersionInfo() - DYMOPrinterException: " + pe.ToString());
        }
        return retVal;
      }
      #endregion IPrinterVersion

      #region WIFI

      public void Configure(WiFiConfigParameters parameters)
      {
        // Opens the connection first because it is not kept open between commands.
        if (!KeepConnectionAlive)
        {
          CommunicationProtocol.Open(_connectionString);
        }
        var commandProcessor = new CommandProcessor<CommandConfigureWiFi, CommandResultEmpty>(CommunicationProtocol);
        // Idle status polling is turned off here and never turned back on by this method.
        DisableStatusWhileIdle();
        commandProcessor.CommandValue.WiFiConfigParameters = parameters;
        try
        {
          commandProcessor.ProcessCommand();
          // Sends a second command to read the network state; the result is not used.
          bool complete = ConfigurationComplete;
        }
        catch (DYMOPrinterException pe)
        {
          DYMOLog.Error(pe, "Configure() - DYMOPrinterException: " + pe.ToString());
        }
      }

      /// <summary>
      /// Each read sends a command to the printer; returns false when the command fails.
      /// </summary>
      public bool ConfigurationComplete
      {
        get
        {
          bool retVal = false;
          if (!KeepConnectionAlive)
          {
            CommunicationProtocol.Open(_connectionString);
          }
          var commandProcessor = new CommandProcessor<CommandConfigureWiFiStatus, CommandConfigureWiFiStatusResult>(CommunicationProtocol);
          try
          {
            commandProcessor.ProcessCommand();
            retVal = commandProcessor.ResultValue.ConnectedToNetwork;
          }
          catch (DYMOPrinterException pe)
          {
            DYMOLog.Error(pe, "Configure() - DYMOPrinterException: " + pe.ToString());
          }
          return retVal;
        }
      }
      #endregion WIFI
    }
  }
