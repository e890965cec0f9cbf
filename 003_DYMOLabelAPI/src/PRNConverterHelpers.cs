/*
 * Turns label bitmaps into a printer driver's raster byte stream, with each bitmap column becoming
 * one raster line built by ProcessLine and passed through the driver. Pages are framed by
 * StartPage/EndPage inside one StartDoc/EndDoc pair. PrintBitmap writes a single bitmap's job
 * straight to the protocol. GetPrintData renders labels through a bitmap factory taken from the
 * service locator and returns the bytes to the caller.
 */
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.LabelAPI;
using DYMO.LabelAPI.Interfaces;
using DYMO.LabelAPI.PortablePrinterDriver;
using System;
using System.Collections.Generic;
using DYMO.CrossPlatform.Common.Interfaces;
using System.Linq;
using System.Threading.Tasks;

[DYMOExport(typeof(IPRNConverter))]
internal class PRNConverterHelpers : IPRNConverter
{
    /// <summary>
    /// Sends the bitmap as a raster job of Copies pages; stops adding pages once the printer reports an error.
    /// </summary>
    public void PrintBitmap(DYMOBitmap bitmap, ICommunicationsProtocol protocol, PrintParameters printParameters, Func<bool> printerHasErrorAction) {
        // Maps the roll selection one to one; any value other than Auto or Left becomes the right
        // roll.
        EPrintRoll roll = printParameters.RollSelection == ERollSelection.Auto ? EPrintRoll.Auto : printParameters.RollSelection == ERollSelection.Left ? EPrintRoll.Left : EPrintRoll.Right;
        IPortablePrinterDriver driver = PortablePrinterDriver.FromPrinterModel(printParameters.PrinterModel,
            new JobProperty(printParameters.PrintQuality, EMediaType.mtDefault, EPrintSpeed.Normal, roll, printParameters.EnableHighSpeedMode));
        List<byte> data = new List<byte>(driver.StartDoc());
        // The error callback is checked before every copy, including the first, so an error
        // already reported sends a document with no pages; a null callback counts as no error.
        for (int copy = 0; copy < printParameters.Copies && !(printerHasErrorAction?.Invoke() ?? false); copy++) {
            data.AddRange(driver.StartPage(new PageProperty(bitmap.Width, bitmap.Height, 1)));
            // Columns run from last to first, and each column's driver output is reversed before
            // it is appended.
            for (int i = bitmap.Width - 1; i >= 0; i--) {
                data.AddRange(ProcessLine(bitmap, i, bitmap.Height, driver).Reverse());
            }
            data.AddRange(driver.EndPage());
        }
        data.AddRange(driver.EndDoc());
        // The whole job goes out in one write on the print-job channel.
        protocol.Write(data.ToArray(), data.Count, EChannels.PrintJob);
    }

    internal async Task<byte[]> GetPrintData(IEnumerable<ILabel<ILayoutManager>> labels, EPrinterModel printerModel, PrintParameters printParam, IResolution resolution) {
        JobProperty jobProperty = new JobProperty();
        // Only the first label's paper decides the job settings for every label, and First throws
        // InvalidOperationException on an empty sequence. Continuous tape sets width and cutting;
        // other media use quality, roll and speed mode.
        if (labels.First().PaperInfo is IContinuousPaperInfo tapeInfo) {
            ETapeWidth tapeWidth = tapeInfo.TapeWidth;
            jobProperty = new JobProperty(tapeWidth, ECutOption.coCut);
        } else {
            EPrintRoll selectedPrintRoll = EPrintRoll.Auto;
            if (printParam.RollSelection != ERollSelection.Auto) {
                selectedPrintRoll = printParam.RollSelection == ERollSelection.Left ? EPrintRoll.Left : EPrintRoll.Right;
            }
            jobProperty = new JobProperty(printParam.PrintQuality, EMediaType.mtDefault, EPrintSpeed.Normal, selectedPrintRoll, printParam.EnableHighSpeedMode);
        }

        IPortablePrinterDriver driver = PortablePrinterDriver.FromPrinterModel(printerModel, jobProperty);
        List<byte> data = new List<byte>();
        data.AddRange(driver.StartDoc());
        // With labels A and B and 2 copies, collated output is A B A B, and uncollated output is A
        // A B B.
        if (printParam.Collate) {
            for (int i = 0; i < printParam.Copies; i++) {
                foreach (ILabel<ILayoutManager> label in labels) {
                    await AddDataForLabel(data, driver, label, resolution, printParam);
                }
            }
        } else {
            foreach (ILabel<ILayoutManager> label in labels) {
                for (int j = 0; j < printParam.Copies; j++) {
                    await AddDataForLabel(data, driver, label, resolution, printParam);
                }
            }
        }
        data.AddRange(driver.EndDoc());
        return data.ToArray();
    }

    private async Task AddDataForLabel(List<byte> data, IPortablePrinterDriver driver, ILabel<ILayoutManager> label, IResolution resolution, PrintParameters printParams) {
        DYMOPoint offsets = ResolutionHelper.ToPixelFromInches(GetLabelOffsets(label, out bool custom), resolution);

        // The bitmap is disposed once its page bytes are appended, so only the copied bytes
        // outlive this block.
        using (IDYMOBitmap dymoBitmap = await GetLabelBitmap(label, resolution, offsets, printParams.Mirror)) {
            data.AddRange(driver.StartPage(new PageProperty(dymoBitmap.Width, dymoBitmap.Height, 1)));

            for (int i = dymoBitmap.Width - 1; i >= 0; i--) {
                data.AddRange(ProcessLine(dymoBitmap, i, dymoBitmap.Height, driver).Reverse());
            }

            data.AddRange(driver.EndPage());
        }
    }

    private DYMOPoint GetLabelOffsets(ILabel<ILayoutManager> label, out bool custom) {
        custom = false;
        return new DYMOPoint();
    }

    private async Task<IDYMOBitmap> GetLabelBitmap(ILabel<ILayoutManager> label, IResolution resolution, DYMOPoint offsets, bool isMirrored) {
        // A tape label is rendered at its own size: the driver places it across the print head
        // (GetTotalAlignOffset), and the bitmap's width is the number of raster lines.
        return ServiceLocator.Instance.CreateTypeFromInterface<IBitmapFactory>().CreateTrimmed(label, resolution, isMirrored, false);
    }

    private byte[] ProcessLine(IDYMOBitmap bitmap, int lineIndex, int maxLineSize, IPortablePrinterDriver driver) {
        int pixelSize = bitmap.BytesPerPixel;
        int lineSize = bitmap.BytesPerRow;

        // Three bytes are taken per pixel, whatever BytesPerPixel is; BytesPerPixel only sets the
        // stride between columns.
        byte[] lineData = new byte[bitmap.Height * 3];

        // Rows are written bottom first: with Height 4, row 3 lands at offset 0 and row 0 at
        // offset 9.
        for (int row = bitmap.Height - 1; row >= 0; row--) {
            System.Array.Copy(bitmap.Bytes, row * lineSize + lineIndex * pixelSize, lineData, (bitmap.Height - 1 - row) * 3, 3);
        }
        return driver.ProcessRasterLine(lineData, lineData.Length);
    }
}
