/*
 * Loads a firmware image into memory and then installs it on a printer through a shared command
 * processor. DownloadFirmware reads the image from a file or fetches it over HTTP, checks an
 * optional MD5 hex digest and keeps the bytes in a field; GetInstallBlockers and InstallFirmware
 * both refuse to act until that field is set. Installation asks subclass hooks for version and
 * status blockers and pauses other printer communication. It then reboots into service mode when
 * needed, sends the whole image in one secure update command, and asks the subclass whether the
 * printer is back in normal mode. Failures are logged and reported as false or as a blocker value
 * instead of being thrown.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.Helpers.ProgressHelper;
using DYMO.LabelAPI.Printers.Firmware.Enums;
using DYMO.LabelAPI.Printers.Interfaces;
using DYMO.PrinterCommands;
using DYMO.PrinterCommands.Commands.UpdateProtocol;

namespace DYMO.LabelAPI.Printers.Firmware;

public abstract class BaseFirmwareUpdateProcessor : IFirmwareUpdateProcessor
{
    private readonly ICommunicationSuspender _communicationSuspender;
    /// <summary>
    /// Image bytes from the last successful download; it is null until then and reset to null at
    /// the start of each download, so HasFirmware works as a readiness flag.
    /// </summary>
    private byte[] _firmwareBuffer;

    protected readonly CommandProcessor CommandProcessor;

    protected BaseFirmwareUpdateProcessor(CommandProcessor commandProcessor, ICommunicationSuspender communicationSuspender)
    {
        CommandProcessor = commandProcessor;
        _communicationSuspender = communicationSuspender;
    }

    public async Task<bool> DownloadFirmware(string firmwarePath, string firmwareHash, IProgress<double> progress, CancellationToken cancellationToken)
    {
        try
        {
            // Cleared first so that any rejection or exception below leaves no image from an
            // earlier call ready to install.
            _firmwareBuffer = null;

            // Only absolute URIs are accepted; a relative path such as firmware.bin fails here and
            // returns false without throwing.
            var isValid = Uri.TryCreate(firmwarePath, UriKind.Absolute, out var uriResult);
            if (!isValid)
            {
                DYMOLog.Info("Firmware update rejected. Firmware path parse error.");
                return false;
            }

            cancellationToken.ThrowIfCancellationRequested();

            byte[] data;
            // file: URIs are read from disk with no progress reported until 97; any other scheme
            // goes through DownloadAsync, which reports from 0 up to 95.
            if (!uriResult.IsFile)
            {
                data = await DownloadAsync(uriResult, progress, 95, cancellationToken);
            }
            else
            {
                data = File.ReadAllBytes(uriResult.LocalPath);
            }

            cancellationToken.ThrowIfCancellationRequested();

            progress.Report(97);
            
            using var md5Hash = MD5.Create();
            var hashBytes = md5Hash.ComputeHash(data);
            // Each hash byte becomes two lowercase hex digits, so the 16-byte MD5 digest gives a
            // 32-character string, which the check below compares ignoring case.
            var fileHash = String.Join("", Array.ConvertAll(hashBytes, b => b.ToString("x2")));

            progress.Report(99);
            
            // A null or empty expected hash skips verification, so any readable image is accepted.
            if (!String.IsNullOrEmpty(firmwareHash) && !String.Equals(fileHash, firmwareHash, StringComparison.OrdinalIgnoreCase))
            {
                DYMOLog.Info("Firmware update rejected. Firmware file has wrong hash.");
                return false;
            }

            cancellationToken.ThrowIfCancellationRequested();

            // The buffer is stored only after the last cancellation check, so a cancelled call
            // never leaves firmware marked as present.
            _firmwareBuffer = data;
            
            progress.Report(100);
            
            return true;
        }
        catch (Exception ex)
        {
            // Cancellation also lands here, because OperationCanceledException derives from
            // Exception, so callers get false instead of a thrown cancellation.
            DYMOLog.Info("Error by download firmware:");
            DYMOLog.Error(ex);
            return false;
        }
    }

    /// <summary>
    /// Installs only when the blocker check returns exactly NoBlocker or exactly
    /// PrinterRebootRequired; any other value, including combined flags, falls through to false.
    /// </summary>
    public async Task<bool> InstallFirmware(IProgress<double> progress, CancellationToken cancellationToken)
    {
        if (!HasFirmware)
        {
            return false;
        }

        var blockers = await GetInstallBlockers();
        switch (blockers)
        {
            case FirmwareInstallBlocker.NoBlocker:
            case FirmwareInstallBlocker.PrinterRebootRequired:
            {
                var progressManager = new ProgressManager(progress);

                // Other printer traffic is paused for the whole install and resumed in the finally
                // block whether the steps succeed, fail or throw; with no suspender the token is
                // null and nothing is paused.
                var suspendToken = _communicationSuspender?.Suspend();

                try
                {
                    var rebootResult = true;
                    using (var rebootProgress = progressManager.GetProgressPart(0, 5, 0, 100))
                    {
                        // When the check already reported PrinterRebootRequired, the service-mode
                        // reboot is skipped and rebootResult stays true, so the transfer starts
                        // directly.
                        if (blockers != FirmwareInstallBlocker.PrinterRebootRequired)
                        {
                            rebootResult = await RebootToServiceMode(rebootProgress, cancellationToken);
                        }
                    }

                    if (!rebootResult)
                    {
                        return false;
                    }

                    // The reboot progress part is disposed before this transfer part is created,
                    // so the two parts report one after the other.
                    using var sendFirmwareProgress = progressManager.GetProgressPart(5, 100, -20, 110);
                    var result = await SendFirmwareData(sendFirmwareProgress, cancellationToken);
                    return result;
                }
                catch (Exception ex)
                {
                    DYMOLog.Error(ex);
                    return false;
                }
                finally
                {
                    // Errors while resuming communication are logged and swallowed, so they cannot
                    // replace the install result already returned.
                    try
                    {
                        if (suspendToken != null)
                        {
                            await suspendToken.DisposeAsync();
                        }
                    }
                    catch (Exception ex)
                    {
                        DYMOLog.Error(ex);
                    }
                }
            }
        }

        return false;
    }

    public bool HasFirmware => _firmwareBuffer != null;

    /// <summary>
    /// Checks run in a fixed order: no buffer gives NoData, then the version hook runs, then the
    /// status hook. A communication error or reboot request from the version check is returned on
    /// its own and skips the status check. Status flags are added onto whatever the version check
    /// returned.
    /// </summary>
    public async Task<FirmwareInstallBlocker> GetInstallBlockers()
    {
        try
        {
            var blockers = FirmwareInstallBlocker.NoBlocker;

            if (!HasFirmware)
            {
                return FirmwareInstallBlocker.NoData;
            }

            blockers = await CheckPrinterVersion(blockers);
            if (blockers.HasFlag(FirmwareInstallBlocker.CommunicationError))
            {
                return FirmwareInstallBlocker.CommunicationError;
            }

            if (blockers.HasFlag(FirmwareInstallBlocker.PrinterRebootRequired))
            {
                return FirmwareInstallBlocker.PrinterRebootRequired;
            }

            blockers = await CheckPrinterStatus(blockers);
            if (blockers.HasFlag(FirmwareInstallBlocker.CommunicationError))
            {
                return FirmwareInstallBlocker.CommunicationError;
            }

            return blockers;
        }
        catch (Exception ex)
        {
            DYMOLog.Info("Error by check is printer ready for install firmware");
            DYMOLog.Error(ex);
            // Any exception from the hooks becomes a communication error, which InstallFirmware
            // treats as a reason not to install.
            return FirmwareInstallBlocker.CommunicationError;
        }
    }

    protected abstract Task<FirmwareInstallBlocker> CheckPrinterVersion(FirmwareInstallBlocker blockers);

    protected abstract Task<FirmwareInstallBlocker> CheckPrinterStatus(FirmwareInstallBlocker blockers);

    protected abstract Task<bool> RebootToServiceMode(IProgress<double> progress, CancellationToken cancellationToken);

    /// <summary>
    /// Sends the entire buffer in one command with progress wired to the caller's part. The result
    /// then comes only from the subclass's normal-mode check, not from the send.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    private async Task<bool> SendFirmwareData(IProgress<double> progress, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        var updateCommand = SecureFwUpdateCommand.GetWriteCommand(_firmwareBuffer);
        updateCommand.Progress = progress;

        await updateCommand.SendCommand(CommandProcessor);

        return await IsPrinterInNormalMode();
    }

    protected abstract Task<bool> IsPrinterInNormalMode();

    private static async Task<byte[]> DownloadAsync(Uri url, IProgress<double> progress = null,
        double maxProgress = 100, CancellationToken cancellationToken = default)
    {
        byte[] res;
        using var httpClient = new HttpClient();
        // ResponseHeadersRead returns as soon as the headers arrive, so the body is streamed in
        // chunks and progress can be reported during the download.
        using var response = await httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
        response.EnsureSuccessStatusCode();

        // The response is buffered into an array of the advertised size, so a response without
        // Content-Length is rejected by throwing, which DownloadFirmware turns into false.
        var totalBytes = response.Content.Headers.ContentLength ?? -1;
        if (totalBytes == -1)
        {
            throw new HttpRequestException("Can't get file size.");
        }

        res = new byte[totalBytes];
        long totalBytesRead = 0;
        var buffer = new byte[8192];
        var isMoreToRead = true;
        using var contentStream = await response.Content.ReadAsStreamAsync();
        // The writable MemoryStream wraps res directly, so each chunk written lands in the
        // returned array without another copy.
        using var memoryStream = new MemoryStream(res, true);

        do
        {
            var bytesRead = await contentStream.ReadAsync(buffer, 0, buffer.Length, cancellationToken);
            if (bytesRead == 0)
            {
                isMoreToRead = false;
                continue;
            }

            await memoryStream.WriteAsync(buffer, 0, bytesRead, cancellationToken);

            totalBytesRead += bytesRead;
            if (totalBytes >= 0)
            {
                // Progress scales to maxProgress; for example, 4,096 of 8,192 bytes read with
                // maxProgress 95 reports 47.5.
                var percentage = (double) totalBytesRead / totalBytes * maxProgress;
                progress?.Report(percentage);
            }
        } while (isMoreToRead);

        return res;
    }
}
