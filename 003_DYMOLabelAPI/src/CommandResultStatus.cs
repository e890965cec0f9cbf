using System;
using System.Text;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Attributes;

namespace DYMO.LabelAPI
{
  public class CommandResultStatus : CommandResult
  {
    // reporting errors
    private const string ERR_INVALID_PRINTSTATUS = "invalid print status!";
    private const string ERR_INVALID_CUTTERSTATUS = "invalid cutter status!";
    private const string ERR_INVALID_PRINTHEAD_STATUS = "invalid print head status!";

    public const int DEFAULT_PRINT_JOB_ID = 0;
    public const int PRINT_JOB_ID_IDLE = 0;
    public const short DEFAULT_LABEL_INDEX = 0;
    public const byte DEFAULT_PRINT_DENSITY = 0;         // no density range readout for TPs, so general assumption is "0" for the default value
    public const int DEFAULT_MAIN_BAY_MEDIA_TYPE = 0;
    public const int DEFAULT_SECONDARY_BAY_MEDIA_TYPE = 0;
    public const byte UNKNOWN_BATTERY_LEVEL = 0xFF;       // this also represents not applicable
    public const byte DEFAULT_SUPPORTED_ALIGNMENTS = 0;

    /// <summary>
    /// Holds the raw print status. The PrintStatus getter may report Error on top of it.
    /// </summary>
    private EPrintStatus _printStatus;                    // override some status info with an error state based on queryable values

    public CommandResultStatus() : base()
    {
      this.PrintStatus = EPrintStatus.Idle;
      this.PrintJobID = DEFAULT_PRINT_JOB_ID;
      this.LabelIndex = DEFAULT_LABEL_INDEX;
      this.CutterStatus = ECutterStatus.NoCutterPresent;
      this.PrintHeadStatus = EPrintHeadStatus.Unknown;
      this.PrintDensity = DEFAULT_PRINT_DENSITY;
      this.MainBayStatus = EMainBayStatus.Unknown;
      this.MainBayMediaType = DEFAULT_MAIN_BAY_MEDIA_TYPE;
      this.SecondaryBayStatus = ESecondaryBayStatus.UnknownNoBay;
      this.SecondaryBayMediaType = DEFAULT_SECONDARY_BAY_MEDIA_TYPE;
      this.EPSStatus = EPowerSupply.Unknown;
      this.ChargingStatus = EChargingStatus.NotApplicable;
      this.BatteryStatus = EBatteryStatus.UnknownNotInstalled;
      this.BatteryHealth = EBatteryHealth.NoInfo;
      this.BatteryLevel = UNKNOWN_BATTERY_LEVEL;
      // A new instance reports not-connected until SetRawBytes or SetLabelManagerStatus replaces
      // the error.
      this.ErrorID = EErrorID.DYMONotConnected;
      this.PrintAlignment = 0;
    }

    #region Constants and Enums
    public enum EPrintStatus : int
    {
      Idle,
      Printing,
      Error,
      Cancel
    }

    public enum ECutterStatus : int
    {
      NoCutterPresent,
      Idle,
      Cutting,
      Cleaning,
      Jammed
    }

    public enum EPrintHeadStatus : int
    {
      Ok,
      Overheated,
      Unknown
    }

    public enum EMainBayStatus : int
    {
      Unknown = 0,
      BayOpenMediaPresenceUnknown = 0x01,
      NoMedia = 0x02,
      MediaInsertedImproperly = 0x03,
      MediaPresentStatusUnknown = 0x04,
      MediaPresentEmpty = 0x05,
      MediaPresentCriticallyLow = 0x06,
      MediaPresentLow = 0x07,
      MediaPresentOk = 0x08,
      MediaPresentJammed = 0x09,
      MediaPresentCounterfeit = 0x0A       // printer has recognized this media as counterfeit
    }

    /// <summary>
    /// Note: these are identical to EMainBayStatus, with the exception of the first entry - the LW 4XL has no secondary bay and thus an initial state of being totally unknown
    /// </summary>
    public enum ESecondaryBayStatus : int
    {
      UnknownNoBay = 0,
      BayOpenMediaPresenceUnknown = 0x01,
      NoMedia = 0x02,
      MediaInsertedImproperly = 0x03,
      MediaPresentStatusUnknown = 0x04,
      MediaPresentEmpty = 0x05,
      MediaPresentCriticallyLow = 0x06,
      MediaPresentLow = 0x07,
      MediaPresentOk = 0x08,
      MediaPresentJammed = 0x09,
      MediaPresentCounterfeit = 0x0A      // printer has recognized this media as counterfeit
    }

    public enum EChargingStatus : int
    {
      NotApplicable = 0,
      Charging = 1,
      TrickleCharging = 2,
      ChargingFailure = 3
    }

    public enum EBatteryStatus : int
    {
      UnknownNotInstalled = 0,
      Ok = 1,
      Low = 2,
      CriticallyLow = 3,
      TooLowEmpty = 4
    }

    public enum EBatteryHealth : int
    {
      NoInfo = 0,
      Healthy = 1,
      MidLife = 2,
      NeedsReplacement = 3
    }

    public enum EErrorID : int
    {
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "NoErrorDetected")]
      NotApplicable = 0x00,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "SystemFailure")]
      SystemFailureX = 0x01,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "NoCassetteInstalled")]
      NoMediaInstalled = 0x10,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "CassetteNotInsertedProperly")]
      MediaNotInsertedProperly = 0x11,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "PrinterJam")]
      MediaJam = 0x12,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "CassetteEmpty")]
      OutOfMedia = 0x13,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "UnknownCassetteType")]
      UnknownMedia = 0x14,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "TapeLow")]
      MediaLow = 0x15,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "DoorOpen")]
      DoorOpen = 0x16,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "PrintCancelled")]
      PrintCancelled = 0x17,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "PrintHeadOverheated")]
      TPHOverHeated = 0x18,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "CutterJam")]
      CutterJam = 0x19,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "CutterNotInstalled")]
      CutterNotInstalled = 0x1A,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "CutterNeedsMaintenance")]
      CutterNeedsMaintenance = 0x1B,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "InsufficientPowerToPrint")]
      NotEnoughPowerToPrint = 0x1C,

      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "LowBatteryCritical")]
      CriticallyLowBattery = 0x30,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "LowBattery")]
      LowBattery = 0x31,

      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "CommsFailureX")]
      CommunicationFailureX = 0x50,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "AuthenticationFailure")]
      AuthenticationFailure = 0x51,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "ConnectionFailure")]
      ConnectionFailure = 0x52,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "ROMImageInvalid")]
      ROMImageInvalid = 0x02,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "WirelessInterfaceFailure")]
      WirelessInterfaceFailure = 0x53,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "USBFailure")]
      USBFailure = 0x54,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "EthernetFailure")]
      EthernetFailure = 0x55,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "NFCFailure")]
      NFCFailure = 0x56,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "InternetConnectionFailure")]
      InternetConnectionFailure = 0x57,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "WirelessConnectionIssueX")]
      WirelessConnectionIssueX = 0x58,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "DHCPFailure")]
      DHCPFailure = 0x59,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "CannotConnectToGCP")]
      CannotConnectToGCP = 0x5A,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "LinkFailure")]
      LinkFailure = 0x5B,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "LowThroughput")]
      LowThroughput = 0x5C,

      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "DYMOPrintHeadError")]
      DYMOPrintHeadError = 0xA0,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "DYMOCutterWrongPosition")]
      DYMOCutterWrongPosition = 0xA1,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "DYMOBatteryTooLow")]
      DYMOBatteryTooLow = 0xA2,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "DYMOMediaMissing")]
      DYMOMediaMissing = 0xA3,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "DYMONotConnected")]
      DYMONotConnected = 0xA4,

      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "PBBLowLevelError")]
      PBBLowLevelError = 0x03,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "CBBError")]
      CBBError = 0x04,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "SystemFailure")]
      DebugError0 = 0x05,
      [DisplayAttribute(typeof(Resources.Localization.PrinterStatusLoc), Name = "SystemFailure")]
      DebugError1 = 0x06,
    }

    [Flags]
    public enum EPrintAlignment : int
    {
      Center = 0x1,
      Bottom = 0x2,
      ExcludeTop = 0x3,
      Top = 0x4,
      ExcludeBottom = 0x5,
      ExcludeCenter = 0x6,
    }

    #endregion
    #region Properties
    /// <summary>
    /// This attribute will return back the print status, based not only on known media state,
    /// but a combination of error conditions that otherwise can't effectively be polled live.
    /// For example, a low battery condition will result in a PrintStatus of "Error" even if the
    /// media status doesn't report errors.
    /// </summary>
    public EPrintStatus PrintStatus
    {
      get
      {
        // Cutter cleaning or jam, an overheated head, an open or misloaded main bay, or a
        // critically low battery that is not charging always report Error, whatever status byte
        // was stored. Trickle charging does not lift the battery override.
        if ((CutterStatus == ECutterStatus.Cleaning) ||
          (CutterStatus == ECutterStatus.Jammed) ||
          (PrintHeadStatus == EPrintHeadStatus.Overheated) ||
          (MainBayStatus == EMainBayStatus.BayOpenMediaPresenceUnknown) ||
          (MainBayStatus == EMainBayStatus.MediaInsertedImproperly) ||
          ((BatteryStatus == EBatteryStatus.CriticallyLow) && (ChargingStatus != EChargingStatus.Charging)))
          return EPrintStatus.Error;

        // With none of those conditions present, the stored value from the status byte or from
        // SetLabelManagerStatus is returned unchanged.
        return _printStatus;
      }
      private set
      {
        _printStatus = value;
      }
    }
    public int PrintJobID { get; private set; }
    public int LabelIndex { get; private set; }
    public ECutterStatus CutterStatus { get; private set; }
    public EPrintHeadStatus PrintHeadStatus { get; private set; }
    public int PrintDensity { get; private set; }
    public EMainBayStatus MainBayStatus { get; private set; }
    public int MainBayMediaType { get; private set; }
    public ESecondaryBayStatus SecondaryBayStatus { get; private set; }
    public int SecondaryBayMediaType { get; private set; }
    public DYMO.LabelAPI.Public.Interfaces.EPowerSupply EPSStatus { get; private set; }
    public EChargingStatus ChargingStatus { get; private set; }
    public EBatteryStatus BatteryStatus { get; private set; }
    public EBatteryHealth BatteryHealth { get; private set; }
    public int BatteryLevel { get; private set; }     // NOTE: this is from 0 to 100, indicating percentage.
    public EErrorID ErrorID { get; set; }
    public EPrintAlignment PrintAlignment { get; private set; }
    #endregion

    /// <summary>
    /// Builds a status with every field in its healthy state, so PrintStatus reads Idle and ErrorID
    /// reads NotApplicable.
    /// </summary>
    public static CommandResultStatus CreateGoodStatus()
    {
      return new CommandResultStatus()
      {
        PrintAlignment = EPrintAlignment.Center,
        BatteryHealth = EBatteryHealth.Healthy,
        BatteryLevel = 100,
        BatteryStatus = EBatteryStatus.Ok,
        ChargingStatus = EChargingStatus.Charging,
        CutterStatus = ECutterStatus.Idle,
        EPSStatus = DYMO.LabelAPI.Public.Interfaces.EPowerSupply.Present,
        ErrorID = EErrorID.NotApplicable,
        LabelIndex = DEFAULT_LABEL_INDEX,
        MainBayMediaType = 3,
        MainBayStatus = EMainBayStatus.MediaPresentOk,
        PrintDensity = DEFAULT_PRINT_DENSITY,
        PrintHeadStatus = EPrintHeadStatus.Ok,
        PrintJobID = DEFAULT_PRINT_JOB_ID,
        PrintStatus = EPrintStatus.Idle,
        SecondaryBayMediaType = DEFAULT_SECONDARY_BAY_MEDIA_TYPE,
        SecondaryBayStatus = ESecondaryBayStatus.MediaPresentOk
      };
    }

    #region BaseCommand abstract methods
    /// <summary>
    /// Fields are read in a fixed order from offset 0, each step advancing i by the field's width,
    /// so reordering or resizing any step shifts every later field. Byte values outside an enum's
    /// declared members still convert through Enum.ToObject and appear as undeclared enum values
    /// rather than failing.
    /// </summary>
    public override void SetRawBytes(byte[] byteBuffer)
    {
      int i = 0;

      this.PrintStatus = (EPrintStatus)Enum.ToObject(typeof(EPrintStatus), byteBuffer[i]);      // 0x00 = Idle, 0x01 = Printing, 0x02 = Error, 0x03 = cancel
      i += (int)TPL.SingleByte;

      // BitConverter follows host byte order, so the four job-ID bytes are read little-endian only
      // on little-endian hosts.
      this.PrintJobID = BitConverter.ToInt32(byteBuffer, i);
      i += (int)TPL.DoubleWord;

      this.LabelIndex = BitConverter.ToInt16(byteBuffer, i);
      i += (int)TPL.Word;

      this.CutterStatus = (ECutterStatus)Enum.ToObject(typeof(ECutterStatus), byteBuffer[i]);  // 0x00 = None, 0x01 = Cutter Installed, 0x03 = Cleaning mode (pulling tape slowly in/out), 0x04 = Jammed
      i += (int)TPL.SingleByte;

      // This converts with the cutter enum type and then casts to the print-head enum, so the raw
      // byte number is kept as it is.
      this.PrintHeadStatus = (EPrintHeadStatus)Enum.ToObject(typeof(ECutterStatus), byteBuffer[i]); // 0x00 = OK, 0x01 = Overheated, 0x02 = Stopped
      i += (int)TPL.SingleByte;

      this.PrintDensity = byteBuffer[i];                                                     // So far 0x00 (-?%) - 0x09 (+?%)
      i += (int)TPL.SingleByte;                                                              // 0 = default / can't read (TPs don't have a range parameter)

      this.MainBayStatus = (EMainBayStatus)Enum.ToObject(typeof(EMainBayStatus), byteBuffer[i]);       // note enum offsets mismatch because of "00" without declarations anywhere
      i += (int)TPL.SingleByte;

      this.MainBayMediaType = BitConverter.ToInt32(byteBuffer, i);                          // see LabelManager.InternalMediaType
      i += (int)TPL.DoubleWord;

      this.SecondaryBayStatus = (ESecondaryBayStatus)Enum.ToObject(typeof(ESecondaryBayStatus), byteBuffer[i]); // note enum offsets mismatch because of "00" without declarations anywhere
      i += (int)TPL.SingleByte;

      this.SecondaryBayMediaType = BitConverter.ToInt32(byteBuffer, i);                     // see LabelManager.InternalMediaType - Device will not have a read back for media type sense on back bay -> But the status field does look to be valid.
      i += (int)TPL.DoubleWord;

      // The high nibble holds charging status and the low nibble holds power-supply state. For
      // example, 0x12 gives charging value 1 and supply value 2.
      byte bfs = byteBuffer[i];                                                             // on request for sub-calc into enum (non-bitwise)
      byte lowNibble = (byte)(bfs & 0x0F);
      byte highNibble = (byte)((bfs & 0xF0) >> 4);
      this.EPSStatus = (EPowerSupply)Enum.ToObject(typeof(EPowerSupply), lowNibble);     // note enum offsets mismatch because of "00" without declarations anywhere
      this.ChargingStatus = (EChargingStatus)Enum.ToObject(typeof(EChargingStatus), highNibble);
      i += (int)TPL.SingleByte;

      // Same nibble split as above: the high nibble is battery health and the low nibble is
      // battery status.
      byte bhs = byteBuffer[i];                                                             // on request for sub-calc into enum (non-bitwise)
      lowNibble = (byte)(bhs & 0x0F);
      highNibble = (byte)((bhs & 0xF0) >> 4);
      this.BatteryStatus = (EBatteryStatus)Enum.ToObject(typeof(EBatteryStatus), lowNibble);
      this.BatteryHealth = (EBatteryHealth)Enum.ToObject(typeof(EBatteryHealth), highNibble);
      i += (int)TPL.SingleByte;

      // Puts the single level byte as the low byte of a big-endian int and reverses it on
      // little-endian hosts, so BatteryLevel equals the raw byte. For example, 0x64 gives 100.
      byte[] bl = new byte[]{ 0x00, 0x00, 0x00, byteBuffer[i] };
      if (BitConverter.IsLittleEndian)
        Array.Reverse(bl);
      this.BatteryLevel = BitConverter.ToInt32(bl, 0);
      i += (int)TPL.SingleByte;

      // Only the first byte is used as the error code, but i moves past four bytes, so the
      // alignment byte sits four bytes later.
      this.ErrorID = (EErrorID)Enum.ToObject(typeof(EErrorID), byteBuffer[i]);
      i += (int)TPL.DoubleWord;

      this.PrintAlignment = (EPrintAlignment)Enum.ToObject(typeof(EPrintAlignment), byteBuffer[i]);
    }
    #endregion

    /// <summary>
    /// Maps a status in the older LabelManager style onto these fields. Fields not named in a
    /// branch keep their earlier values.
    /// </summary>
    internal void SetLabelManagerStatus(int printStatus, int batteryStatus, int batteryChargedPercentage, int batteryChargeDetail, int batteryChargeError, int tapeWidth)
    {
      this.BatteryLevel = batteryChargedPercentage;
      this.ErrorID = EErrorID.NotApplicable;

      // for legacy/backwards compatibility purposes, a print status of
      // (0) 0 = ready, (1) 1 = printHeadIsHot / printJobIsComplete, (2) 2 = cassetteIsErrored
      switch (printStatus)
      {
        // Raw 0 is cast straight across and becomes Idle.
        case 0:
          this.PrintStatus = (EPrintStatus)printStatus;
          break;
        case 1:
          this.PrintStatus = EPrintStatus.Error;
          break;
        // A missing cassette is reported through ErrorID and MainBayStatus. PrintStatus is left as
        // it was.
        case 2:
          ErrorID = EErrorID.NoMediaInstalled;
          MainBayStatus = EMainBayStatus.NoMedia;
          break;
        case 3:
          this.BatteryStatus = EBatteryStatus.TooLowEmpty;      // see also the battery status values
          this.ErrorID = EErrorID.CriticallyLowBattery;
          break;
      }

      // Battery status 2 does not go into ChargingStatus. When the charge error is also 2, it only
      // marks the battery for replacement. Any other batteryStatus value is cast straight to
      // EChargingStatus.
      if (batteryStatus == 2)
      {
        if (batteryChargeError == 2)
        {
          this.BatteryHealth = EBatteryHealth.NeedsReplacement;
        }
      }
      else{
        this.ChargingStatus = (EChargingStatus)batteryStatus;
      }
    }
  }

  /// <summary>
  /// This is a container class that compiles the information generated for the status command for the LW/LM.
  /// It's functionally a lot more similar to what we get on the LM than what we normally see on the TP from printer status calls.
  ///
  /// According to our FW team, the result format (byte mapping) for D2 printers follows just what is present in CommandResultStatus.
  /// These printers do not have special remaining label data available.   The only difference between LW and LM is that LM will have
  /// color information upended to the result format in addition to what is provided in the standard status call.
  ///
  /// NOTE: Illuminated color only has one value for "off" - no color information is provided even after power off of the LW.
  /// </summary>
  internal class CommandStatusLW : CommandStatus
  {
    public override int ResponseLength
    {
      get { return 32; }
    }

    /// <summary>
    /// Only a reply of exactly ResponseLength bytes is decoded. Any other length throws before
    /// parsing starts.
    /// </summary>
    public override CommandResult GetResult(Byte[] resultBytes)
    {
      if (resultBytes.Length != ResponseLength)
         throw new DYMOCommunicationException("byte length mismatch");

      CommandResultStatusLW result = new CommandResultStatusLW();
      result.SetRawBytes(resultBytes);
      return result;
    }
  }

  internal class CommandResultStatusLW : CommandResultStatus
  {
    public EUnitColor UnitColor { get; private set; }

    #region Constants and Enums
    public enum EUnitColor : int
    {
      Light = 0,
      Dark = 1,
    }
    #endregion

    #region BaseCommand abstract methods
    public override void SetRawBytes(byte[] byteBuffer)
    {
      base.SetRawBytes(byteBuffer);
      // Byte 29 lies past the fields the base parser reads, so the colour is taken from this fixed
      // offset.
      UnitColor = (EUnitColor)Enum.ToObject(typeof(EUnitColor), byteBuffer[29]);   // 0x00 = Light, 0x01 = Dark

      // LW is working a little differently.  It does not return a specific error ID for no media, but rather will abruptly say
      // that the printer's not responsive (by disconnecting).   In lieu of this, we're solving the problem by synthesizing a
      // No Media error so that actual printing can be completely stopped.
      if (MainBayStatus == EMainBayStatus.NoMedia)
        ErrorID = EErrorID.NoMediaInstalled;
    }
    #endregion
  }

  internal class CommandStatusRollDetection : CommandStatus
  {
    public override int ResponseLength
    {
      get { return 32; }
    }

    public override CommandResult GetResult(Byte[] resultBytes)
    {
      if (resultBytes.Length != ResponseLength)
         throw new DYMOCommunicationException("byte length mismatch");

      CommandResultStatusRollDetection result = new CommandResultStatusRollDetection();
      result.SetRawBytes(resultBytes);
      return result;
    }
  }

  /// <summary>
  /// This layout differs from CommandResultStatus after the main bay byte: it carries a 12-byte SKU
  /// and a remaining-label count, and it has no media-type or alignment fields.
  /// </summary>
  internal class CommandResultStatusRollDetection : CommandResult
  {
    public CommandResultStatusRollDetection() : base()
    {
      this.StatusTime = DateTime.Now;
    }

    public DateTime StatusTime { get; private set; }
    public CommandResultStatus.EPrintStatus PrintStatus { get; private set; }
    public int PrintJobID { get; private set; }
    public ushort LabelIndex { get; private set; }
    public CommandResultStatus.ECutterStatus CutterStatus { get; private set; }
    public CommandResultStatus.EPrintHeadStatus PrintHeadStatus { get; private set; }
    public Byte PrintDensity { get; private set; }
    public CommandResultStatus.EMainBayStatus MainBayStatus { get; private set; }
    public String InsertedSKU { get; private set; }
    public CommandResultStatus.EErrorID ErrorID { get; private set; }
    public ushort RemainingLabelCount { get; private set; }
    public DYMO.LabelAPI.Public.Interfaces.EPowerSupply EPSStatus { get; private set; }
    public CommandResultStatus.EChargingStatus ChargingStatus { get; private set; }
    public CommandResultStatus.EBatteryStatus BatteryStatus { get; private set; }
    public CommandResultStatus.EBatteryHealth BatteryHealth { get; private set; }
    public sbyte BatteryLevel { get; private set; }

    public override void SetRawBytes(byte[] byteBuffer)
    {
      // Stamped again here so the time shows when this reply was decoded, not when the object was
      // built.
      this.StatusTime = DateTime.Now;

      int i = 0;

      this.PrintStatus = (CommandResultStatus.EPrintStatus)Enum.ToObject(typeof(CommandResultStatus.EPrintStatus), byteBuffer[i]);      // 0x00 = Idle, 0x01 = Printing, 0x02 = Error, 0x03 = cancel
      i += (int)TPL.SingleByte;

      this.PrintJobID = BitConverter.ToInt32(byteBuffer, i);
      i += (int)TPL.DoubleWord;

      this.LabelIndex = BitConverter.ToUInt16(byteBuffer, i);
      i += (int)TPL.Word;

      this.CutterStatus = (CommandResultStatus.ECutterStatus)Enum.ToObject(typeof(CommandResultStatus.ECutterStatus), byteBuffer[i]);  // 0x00 = None, 0x01 = Cutter Installed, 0x03 = Cleaning mode (pulling tape slowly in/out), 0x04 = Jammed
      i += (int)TPL.SingleByte;

      this.PrintHeadStatus = (CommandResultStatus.EPrintHeadStatus)Enum.ToObject(typeof(CommandResultStatus.ECutterStatus), byteBuffer[i]); // 0x00 = OK, 0x01 = Overheated, 0x02 = Stopped
      i += (int)TPL.SingleByte;

      this.PrintDensity = byteBuffer[i];                               // So far 0x00 (-?%) - 0x09 (+?%)
      i += (int)TPL.SingleByte;                                                              // 0 = default / can't read (TPs don't have a range parameter)

      this.MainBayStatus = (CommandResultStatus.EMainBayStatus)Enum.ToObject(typeof(CommandResultStatus.EMainBayStatus), byteBuffer[i]);       // note enum offsets mismatch because of "00" without declarations anywhere
      i += (int)TPL.SingleByte;

      // Reads a fixed 12-byte ASCII field and removes NUL padding. An all-NUL field gives an empty
      // string.
      this.InsertedSKU = Encoding.ASCII.GetString(byteBuffer, i, 12).Replace("\0", string.Empty);
      i += 12;

      this.ErrorID = (CommandResultStatus.EErrorID)Enum.ToObject(typeof(CommandResultStatus.EErrorID), byteBuffer[i]);
      // As in the base layout, the error ID is one byte followed by three skipped bytes.
      i += (int)TPL.DoubleWord;

      this.RemainingLabelCount = BitConverter.ToUInt16(byteBuffer, i);
      i += (int)TPL.Word;

      byte bfs = byteBuffer[i];                                                             // on request for sub-calc into enum (non-bitwise)
      byte lowNibble = (byte)(bfs & 0x0F);
      byte highNibble = (byte)((bfs & 0xF0) >> 4);
      this.EPSStatus = (EPowerSupply)Enum.ToObject(typeof(EPowerSupply), lowNibble);     // note enum offsets mismatch because of "00" without declarations anywhere
      this.ChargingStatus = (CommandResultStatus.EChargingStatus)Enum.ToObject(typeof(CommandResultStatus.EChargingStatus), highNibble);
      i += (int)TPL.SingleByte;

      byte bhs = byteBuffer[i];                                                             // on request for sub-calc into enum (non-bitwise)
      lowNibble = (byte)(bhs & 0x0F);
      highNibble = (byte)((bhs & 0xF0) >> 4);
      this.BatteryStatus = (CommandResultStatus.EBatteryStatus)Enum.ToObject(typeof(CommandResultStatus.EBatteryStatus), lowNibble);
      this.BatteryHealth = (CommandResultStatus.EBatteryHealth)Enum.ToObject(typeof(CommandResultStatus.EBatteryHealth), highNibble);
      i += (int)TPL.SingleByte;

      // Raw values above 127 wrap to negative values, so 0xFF reads as -1.
      this.BatteryLevel = unchecked((sbyte)byteBuffer[i]);
    }
  }
}
