/*
 * Builds a complete LabelManager print job in memory and sends it over a connection that
 * subclasses supply. Print renders each label to a trimmed bitmap, feeds its rows through an LM640
 * portable driver between StartDoc and EndDoc, splits the bytes into protocol chunks, then
 * connects, asks for a print lock and writes the chunks in order. The lock request and its reply
 * meet through _statusSource: GetPrintLock creates it and OnStatusValueChanged, fed by the
 * subclass with incoming status bytes, completes it. CleanupConnection runs after every attempt,
 * whether it succeeds or throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.BLE;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.PortablePrinterDriver;
using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.Printers
{
    /// <summary>
    /// Handles printing to LabelManager PnP
    /// </summary>
    internal abstract class BaseLabelManagerBLEPrintDecorator : BasePrintDecorator
    {
        /// <summary>
        /// Jobs above 81,920 bytes are refused; the size is checked after each label and again
        /// after EndDoc.
        /// </summary>
        const int MAX_JOB_SIZE_BYTES = 80 * 1024;
        /// <summary>
        /// Each pixel goes to the driver as three bytes, taken from the start of that pixel in the
        /// bitmap.
        /// </summary>
        const int BYTES_PER_RAW_PIXEL = 3;
        /// <summary>
        /// A lock request with no reply of the lock-status length within 5 s gets no print lock.
        /// </summary>
        const int LOCK_REPLY_TIMEOUT_MS = 5000;
        /// <summary>
        /// Status data of any other length is ignored, so only a reply shaped like the lock reply
        /// can complete a pending request.
        /// </summary>
        int _longStatusReplyLength = PrinterStatusCommand<Lm640PrinterStatus>.GetLockCommand().GetResponseLength();

        TaskCompletionSource<byte[]> _statusSource;

        protected BaseLabelManagerBLEPrintDecorator()
        {
        }

        protected abstract Task<bool> InitializeConnection();
        protected abstract Task<bool> WriteData(byte[] data);
        protected abstract Task CleanupConnection();
        protected abstract Task SaveDebugPrintData(byte[] bytes);

        protected void OnStatusValueChanged(byte[] data)
        {
            if (data.Length != _longStatusReplyLength)
            {
                return;
            }
            // With no lock request pending the source is null and the data is dropped.
            _statusSource?.SetResult(data);
        }

        public async override Task Print(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            var labelArray = labels.ToArray();
            if (labelArray.Length == 1 && printParam.Copies == 1)
            {
                //no need to use chain marks if there is one label to print
                printParam.UseChainMarks = false;
            }
            // The first label's tape width sets up the job for all labels; if its paper is not
            // continuous, the cast yields null and this line throws.
            var driver = PortablePrinterDriver.PortablePrinterDriver.FromPrinterModel(EPrinterModel.LM640,
                        new JobProperty((labelArray.First().PaperInfo as DYMO.LabelAPI.Interfaces.IContinuousPaperInfo).TapeWidth, printParam.UseChainMarks ? ECutOption.coChainMarks : ECutOption.coCut));
            try
            {
                List<byte> data = new List<byte>();
                data.AddRange(driver.StartDoc());

                if (printParam.Collate)
                {
                    // Collated copies repeat the whole set: labels A and B with three copies go A,
                    // B, A, B, A, B, and lastPage is true only for the final B.
                    for (int i = 0; i < printParam.Copies; i++)
                    {
                        var firstLabel = labelArray.First();
                        // When a label holds a counter and every label equals the first, one page
                        // carrying Copies as its copy count replaces the loop, and the break
                        // leaves it after that page.
                        if (labelArray.Any(l => l.LayoutManager.LabelObjects.Any(lo => lo is ICounterObject))
                            && labelArray.All(l => l.Equals(firstLabel)))
                        {
                            //single label & counter
                            await AddDataForLabel(data, driver, labelArray.First(), resolution, printParam, printParam.Copies);
                            break;
                        }
                        for (int j = 0; j < labelArray.Length; j++)
                        {
                            bool lastPage = (i == printParam.Copies - 1) && (j == labelArray.Length - 1);
                            await AddDataForLabel(data, driver, labelArray[j], resolution, printParam, 1, lastPage);
                        }
                    }
                }
                else
                {
                    // Uncollated copies keep each label's copies together: the same input gives A,
                    // A, A, B, B, B.
                    for (int i = 0; i < labelArray.Length; i++)
                    {
                        for (int j = 0; j < printParam.Copies; j++)
                        {
                            bool lastPage = (j == printParam.Copies - 1) && (i == labelArray.Length - 1);
                            await AddDataForLabel(data, driver, labelArray[i], resolution, printParam, 1, lastPage);
                        }
                    }
                }
                data.AddRange(driver.EndDoc());
                CheckJobSize(data);
                byte[] bytes = data.ToArray();

                //hand the generated bytes over for debugging
                await SaveDebugPrintData(bytes);

                // The job is built and size-checked before connecting, so an oversized job fails
                // without any connection attempt.
                byte[][] chunks = TransportProtocolHelper.WrapInProtocol(bytes, true);

                //try to get connected
                if (await InitializeConnection())
                {
                    //get a print lock before sending
                    if (await GetPrintLock())
                    {
                        int index = 0;
                        foreach (var chunk in chunks)
                        {
                            // A failed write stops sending with the rest of the chunks unsent and
                            // raises an error.
                            if (!await WriteData(chunk))
                            {
                                throw new DYMOPrinterException("Sending print data to the printer failed.");
                            }
                            else
                            {
                                index++;
                            }
                        }
                    }
                    else
                    {
                        throw new DYMOPrinterException("Could not get a print lock from the printer.");
                    }
                }
                else
                {
                    throw new DYMOPrinterException("Could not connect to the printer.");
                }
            }
            finally
            {
                // Also runs when building the job throws, before any connection was tried.
                await CleanupConnection();
            }
        }

        public async override Task PrintAsOneJob(BaseLegacyPrinterCommunication communication, IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution)
        {
            await Print(communication, labels, printParam, resolution);
        }

        public async override Task<IDYMOBitmap> GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored)
        {
            IBitmapFactory bitmapFactory = ServiceLocator.Instance.CreateTypeFromInterface<IBitmapFactory>();
            // Trimmed to content, with the height set by tape width wherever
            // GetHeightOverrideForLabel gives one.
            var bitmap = bitmapFactory.CreateTrimmed(label, resolution, isMirrored, false, GetHeightOverrideForLabel(label));

            // The label MUST be rotated. Otherwise the server will rotate it and the bitmap will end up upside down for the customer
            if (label.Orientation == ELabelOrientation.Landscape)
            {
                bitmap.Rotate();
            }
            
            return bitmap;
        }

        private async Task AddDataForLabel(List<byte> data, IPortablePrinterDriver driver, ILabel<ILayoutManager> label, IResolution resolution, PrintParameters printParams, int numCopies = 1, bool lastPage = false)
        {
            bool custom;
            var offsetPoint = GetLabelOffsets(label, out custom);
            var offsets = ResolutionHelper.ToPixelFromInches(offsetPoint, resolution);

            using (IDYMOBitmap bitmap = await GetLabelBitmap(label, resolution, offsets, printParams.Mirror))
            {
                data.AddRange(driver.StartPage(new PageProperty(bitmap.Height, bitmap.Width, numCopies)));
                // Each bitmap row becomes one raster line from the driver.
                for (int i = 0; i < bitmap.Height; i++)
                {
                    byte[] line = ProcessLine(bitmap, i, bitmap.Height, driver);
                    data.AddRange(line);
                }
                // Without chain marks every page ends with EndPage; with them, the final page of
                // the job leaves it out.
                if (!lastPage || !printParams.UseChainMarks)
                {
                    data.AddRange(driver.EndPage());
                }
            }
            CheckJobSize(data);
        }

        private async Task<bool> GetPrintLock()
        {
            // The source is created before the request is written, so a reply that arrives while
            // writing still completes it.
            _statusSource = new TaskCompletionSource<byte[]>();
            var command = PrinterStatusCommand<Lm640PrinterStatus>.GetLockCommand();
            var requestBytes = command.GetRequestBytes();
            byte[][] chunks = TransportProtocolHelper.WrapInProtocol(requestBytes, true);

            //send
            foreach (var item in chunks)
            {
                if (!await WriteData(item))
                {
                    return false;
                }
            }
            //wait for response
            if (await Task.WhenAny(_statusSource.Task, Task.Delay(LOCK_REPLY_TIMEOUT_MS)) != _statusSource.Task)
            {
                // On timeout the source is cleared so a late reply is dropped by
                // OnStatusValueChanged.
                _statusSource = null;
                return false;
            }
            var response = await _statusSource.Task;
            _statusSource = null;

            //decipher
            var status = command.GetResult(response).Result;
            // The lock counts as granted only when the reply shows job ID 0, an OK print head, an
            // idle printer, no cutter, no error and an unknown main bay; any other state returns
            // false.
            if (status.PrintJobID == 0 && status.PrintHeadStatus == EPrintHeadStatus.Ok && status.PrintStatus == EPrintStatus.Idle &&
                status.CutterStatus == ECutterStatus.NoCutterPresent && status.ErrorID == (int)EPrinterErrors.NoError && status.MainBayStatus == EBayStatus.Unknown)
            {
                return true;
            }
            return false;
        }

        private byte[] ProcessLine(IDYMOBitmap bitmap, int lineIndex, int maxLineSize, IPortablePrinterDriver driver)
        {
            var bytesPerPixel = bitmap.BytesPerPixel;
            var bytesPerLine = bitmap.BytesPerRow;
            var rawBitmap = new byte[bitmap.Width * BYTES_PER_RAW_PIXEL];
            for (int j = 0; j < bitmap.Width; j++)
            {
                // For a bitmap with 4 bytes per pixel and 40 bytes per row, pixel 3 of row 2
                // starts at 2 * 40 + 3 * 4 = 92, and bytes 92 to 94 land at 9 to 11 of the raw
                // line.
                System.Array.Copy(bitmap.Bytes, lineIndex * bytesPerLine + j * bytesPerPixel, rawBitmap, j * BYTES_PER_RAW_PIXEL, BYTES_PER_RAW_PIXEL);
            }
            return driver.ProcessRasterLine(rawBitmap, rawBitmap.Length);
        }

        int? GetHeightOverrideForLabel(ILabel<ILayoutManager> label)
        {
            int? customHeight = null;
            if (label.PaperInfo is ContinuousPaperInfo cpi)
            {
                // 24 mm tape keeps the bitmap's own height (null); 19 mm gets 112, 12 and 9 mm get
                // 64, 6 mm gets 32, and any other width or non-continuous paper throws
                // ArgumentException.
                switch (cpi.TapeWidth)
                {
                    case ETapeWidth.tw24mm:
                        break;
                    case ETapeWidth.tw19mm:
                        customHeight = 112;
                        break;
                    case ETapeWidth.tw12mm:
                        customHeight = 64;
                        break;
                    case ETapeWidth.tw9mm:
                        customHeight = 64;
                        break;
                    case ETapeWidth.tw6mm:
                        customHeight = 32;
                        break;
                    default:
                        throw new ArgumentException($"Invalid tape width: {cpi.TapeWidth}");
                }
            }
            else
            {
                throw new ArgumentException("Invalid label. Only continuous papers are supported");
            }
            return customHeight;
        }

        private void CheckJobSize(List<byte> data)
        {
            // Count() on a List reads its stored count, so this stays cheap when called after
            // every label.
            if (data.Count() > MAX_JOB_SIZE_BYTES)
            {
                throw new DYMOPrintJobTooBigException();
            }
        }
    }
}
