/*
 * Tracks one printer's current firmware, read with a version command, against an available release
 * that the caller supplies, and raises events when the current version, the update flag or the
 * problem flag changes. The product ID acts as a read marker: while it is 0 the printer info is
 * reread on demand, and a successful install or a problem state resets it to force a new read.
 * Download and install are handed to the update processor, and callers set the available info
 * first, then download, then install. After an install succeeds, the installed version is recorded
 * and the available info is cleared.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.LabelAPI.Printers.Firmware.Enums;
using DYMO.LabelAPI.Printers.Interfaces;
using DYMO.LabelAPI.Public.Interfaces;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Commands.PrinterInfo;

namespace DYMO.LabelAPI.Printers.Firmware;

public class FirmwarePrinterManager<TVersion> : IFirmwarePrinterManager where TVersion : PrinterVersionBase, new()
{
    private readonly CommandProcessor _commandProcessor;
    private ushort _productId;

    private FirmwareVersion _firmwareVersion;
    private string _hardwareVersion;
    private FirmwareVersion _availableFirmwareVersion;
    private string _availableFirmwareUrl;
    private string _availableFirmwareHash;
    private bool _hasFirmwareUpdate;
    private bool _hasFirmwareProblem;
    private readonly IFirmwareUpdateProcessor _firmwareUpdateProcessor;

    public FirmwarePrinterManager(CommandProcessor commandProcessor, IFirmwareUpdateProcessor firmwareUpdateProcessor = null)
    {
        _commandProcessor = commandProcessor;
        _firmwareUpdateProcessor = firmwareUpdateProcessor;
    }

    public event EventHandler FirmwareCurrentVersionChanged;

    /// <summary>
    /// FirmwareVersion does not override equality, so the == check compares references; each
    /// successful ReadPrinterInfo builds a new instance, which raises the change event and
    /// recomputes both flags.
    /// </summary>
    public FirmwareVersion FirmwareCurrentVersion
    {
        get => _firmwareVersion;
        private set
        {
            if (_firmwareVersion == value)
            {
                return;
            }

            _firmwareVersion = value;
            FirmwareCurrentVersionChanged?.Invoke(this, EventArgs.Empty);

            UpdateHasFirmwareUpdate();
            UpdateHasFirmwareProblem();
        }
    }

    public event EventHandler<bool> HasFirmwareUpdateChanged;

    public bool HasFirmwareUpdate
    {
        get => _hasFirmwareUpdate;
        private set
        {
            if (_hasFirmwareUpdate == value)
            {
                return;
            }

            _hasFirmwareUpdate = value;
            HasFirmwareUpdateChanged?.Invoke(this, _hasFirmwareUpdate);
        }
    }
        
    private void UpdateHasFirmwareUpdate()
    {
        // Requires both collaborators, a non-empty URL and an available version greater by Major
        // and Minor. For example, available 1.5 against current 1.4 compares 65541 with 65540 and
        // flags an update. While no current version has been read it is null, CompareTo returns -1
        // and no update is flagged.
        HasFirmwareUpdate = _commandProcessor != null
                            && _firmwareUpdateProcessor != null
                            && !String.IsNullOrEmpty(AvailableFirmwareUrl)
                            && AvailableFirmwareVersion.CompareTo(FirmwareCurrentVersion) > 0;
    }
        
    public event EventHandler<bool> HasFirmwareProblemChanged;

    public bool HasFirmwareProblem
    {
        get => _hasFirmwareProblem;
        private set
        {
            if (_hasFirmwareProblem == value)
            {
                return;
            }

            _hasFirmwareProblem = value;
            HasFirmwareProblemChanged?.Invoke(this, _hasFirmwareProblem);
        }
    }
        
    private void UpdateHasFirmwareProblem()
    {
        // A problem is flagged only when the current version's first four characters parse as
        // Factory (the FWBL prefix); this is recomputed only when the current version changes.
        HasFirmwareProblem = FirmwareCurrentVersion.AppMode == FirmwareAppMode.Factory;
    }

    public bool HasFirmware => _firmwareUpdateProcessor?.HasFirmware ?? false;

    public Task<FirmwareInstallBlocker> GetInstallBlockers()
    {
        return _firmwareUpdateProcessor.GetInstallBlockers();
    }

    /// <summary>
    /// True only when the printer info has been read with a nonzero product ID and the trimmed
    /// hardware version string matches exactly, case-sensitively.
    /// </summary>
    public bool IsApplicable(string hardwareVersion)
    {
        if (_commandProcessor == null)
        {
            return false;
        }

        // Product Id equal to 0 means, that we don't even try to discover.
        if (_productId == 0)
        {
            return false;
        }
            
        return hardwareVersion == _hardwareVersion;
    }

    /// <summary>
    /// Every argument defaults to null. A null version string yields a FirmwareVersion with Major
    /// and Minor 0, and a null URL makes HasFirmwareUpdate false, which is how
    /// ClearAvailableFirmwareInfo resets everything.
    /// </summary>
    public void SetAvailableFirmwareInfo(string firmwareVersion = null, string url = null, string firmwareHash = null, DateTime? releaseDate = null)
    {
        AvailableFirmwareVersion = new FirmwareVersion(firmwareVersion);
        AvailableFirmwareUrl = url;
        _availableFirmwareHash = firmwareHash;
        AvailableFirmwareReleaseDate = releaseDate;
    }

    public void ClearAvailableFirmwareInfo()
    {
        SetAvailableFirmwareInfo();
    }

    /// <summary>
    /// Returns 0 without a command processor; otherwise reads the printer once and caches the ID,
    /// retrying on later calls while the read keeps failing.
    /// </summary>
    public async Task<ushort> GetProductId()
    {
        if (_commandProcessor == null)
        {
            return 0;
        }

        if (_productId == 0)
        {
            await ReadPrinterInfo();
        }

        return _productId;
    }
        
    // Available Firmware
    public FirmwareVersion AvailableFirmwareVersion
    {
        get => _availableFirmwareVersion;
        private set
        {
            if (_availableFirmwareVersion == value)
            {
                return;
            }
                
            _availableFirmwareVersion = value;
            UpdateHasFirmwareUpdate();
        }
    }

    private string AvailableFirmwareUrl
    {
        get => _availableFirmwareUrl;
        set
        {
            if (_availableFirmwareUrl == value)
            {
                return;
            }
                
            _availableFirmwareUrl = value;
            UpdateHasFirmwareUpdate();
        }
    }

    public DateTime? AvailableFirmwareReleaseDate { get; private set; }

    public FirmwareVersion InstalledFirmwareVersion { get; private set; }
    public DateTime? InstalledFirmwareReleaseDate { get; private set; }
        
    /// <summary>
    /// HasFirmware reports false without an update processor, but both of these operations throw
    /// NotSupportedException in that case; the URL and hash come from SetAvailableFirmwareInfo.
    /// </summary>
    public async Task<bool> DownloadFirmware(IProgress<double> progress, CancellationToken cancellationToken)
    {
        if (_firmwareUpdateProcessor == null)
        {
            throw new NotSupportedException("This printer is not supported.");
        }

        return await _firmwareUpdateProcessor.DownloadFirmware(AvailableFirmwareUrl, _availableFirmwareHash, progress, cancellationToken);
    }

    public async Task<bool> InstallFirmware(IProgress<double> progress, CancellationToken cancellationToken)
    {
        if (_firmwareUpdateProcessor == null)
        {
            throw new NotSupportedException("This printer is not supported.");
        }

        var result = await _firmwareUpdateProcessor.InstallFirmware(progress, cancellationToken);
        if (!result)
        {
            return false;
        }

        // Copied from the available info before it is cleared; the current version itself does not
        // change until the printer is read again.
        InstalledFirmwareVersion = AvailableFirmwareVersion;
        InstalledFirmwareReleaseDate = AvailableFirmwareReleaseDate;

        // Zeroing the product ID makes the next GetProductId or UpdateFirmwareCurrentInfo reread
        // the printer.
        _productId = 0;
        ClearAvailableFirmwareInfo();

        return true;
    }

    /// <summary>
    /// Rereads the printer info when nothing has been read yet, and on every call while the current
    /// firmware is in Factory mode.
    /// </summary>
    public async Task UpdateFirmwareCurrentInfo()
    {
        // Obtain new info in a problem state.
        if (HasFirmwareProblem)
        {
            _productId = 0;
        }

        if (_productId == 0)
        {
            await ReadPrinterInfo();
        }
    }

    /// <summary>
    /// On a failed or empty read every field is left as it was, so the product ID stays 0 and the
    /// next caller retries.
    /// </summary>
    private async Task ReadPrinterInfo()
    {
        var versionCommand = new PrinterVersionCommand<TVersion>();

        var result = await _commandProcessor.GetSilent(versionCommand);

        if (result == null)
        {
            return;
        }

        _productId = result.Result.ProductId;
        // Trimmed so that surrounding whitespace does not break the exact comparison in
        // IsApplicable.
        _hardwareVersion = result.Result.HardwareVer.Trim();
        FirmwareCurrentVersion = new FirmwareVersion(result.Result.FirmwareVer);
    }
}

/// <summary>
/// Parses a 16-character version string made of four mode characters, then four digits each for
/// Major and Minor, then two each for Month and Year. For example, 0001 at positions 4 to 7 and
/// 0002 at 8 to 11 give DisplayVersion 1.2.
/// </summary>
[DebuggerDisplay("{Major.ToString(\"0\"), nq}.{Minor.ToString(\"0\"), nq} ({Month.ToString(\"00\"), nq}/{Year.ToString(\"00\"), nq}) {AppMode}")]
public class FirmwareVersion : IComparable<FirmwareVersion>
{
    private readonly string _firmwareVersion;

    public FirmwareVersion(string firmwareVersion)
    {
        _firmwareVersion = firmwareVersion;
        Parse();
    }

    private void Parse()
    {
        const int firmwareVersionLength = 16;
        // A null string or one of any other length is not parsed, so every property keeps its
        // default and Major and Minor stay 0.
        if (_firmwareVersion?.Length != firmwareVersionLength)
        {
            return;
        }

        var appMode = _firmwareVersion.Substring(0, 4);
        AppMode = ParseAppMode(appMode);

        // Each numeric field falls back to 0 on its own when it is not a valid unsigned number;
        // invariant culture keeps parsing the same in every locale.
        Major = ushort.TryParse(_firmwareVersion.Substring(4, 4), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var majorParsed) ? majorParsed : (ushort)0;
        Minor = ushort.TryParse(_firmwareVersion.Substring(8, 4), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var minorParsed) ? minorParsed : (ushort)0;
        Month = byte.TryParse(_firmwareVersion.Substring(12, 2), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var monthParsed) ? monthParsed : (byte)0;
        Year = byte.TryParse(_firmwareVersion.Substring(14, 2), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var yearParsed) ? yearParsed : (byte)0;
    }

    private static FirmwareAppMode ParseAppMode(string appMode) => appMode switch
    {
        "FWAP" => FirmwareAppMode.Normal,
        "FWBL" => FirmwareAppMode.Factory,
        _ => FirmwareAppMode.Unknown
    };
    
    public FirmwareAppMode AppMode { get; set; }
    public ushort Major { get; set; }
    public ushort Minor { get; set; }
    public byte Month { get; set; }
    public byte Year { get; set; }

    public string DisplayVersion => $"{Major}.{Minor}";

    /// <summary>
    /// Only Major and Minor are compared, with Major shifted into the high 16 bits: 2.0 gives
    /// 131072 and beats 1.65535 at 131071. A null other returns -1, which places this instance
    /// before it.
    /// </summary>
    public int CompareTo(FirmwareVersion other)
    {
        if (ReferenceEquals(this, other))
        {
            return 0;
        }

        if (other == null)
        {
            return -1;
        }

        var firstValue = (Major << 16) + Minor;
        var secondValue = (other.Major << 16) + other.Minor;

        return firstValue.CompareTo(secondValue);
    }

    /// <summary>
    /// Both operators return the CompareTo integer instead of a bool; a &lt; b is evaluated as
    /// b.CompareTo(a), which is positive when b is greater.
    /// </summary>
    public static int operator >(FirmwareVersion a, FirmwareVersion b)
    {
        return a.CompareTo(b);
    }

    public static int operator <(FirmwareVersion a, FirmwareVersion b)
    {
        return b.CompareTo(a);
    }
}
