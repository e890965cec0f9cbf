/*
 * Base class for the raster printer drivers. Each public phase method clears the shared
 * PortablePrintEnvironment buffer, runs the subclass's Handle hook, which queues commands through
 * SendCommand, and returns a copy of only the bytes that phase produced. The caller is expected to
 * call StartDoc, then StartPage, ProcessRasterLine for each line and EndPage for every page, and
 * finally EndDoc. The static _jobId is shared by all drivers in the process. _pageNumber belongs
 * to each instance: HandleStartDoc resets it to 1 and the subclasses' end-of-page code advances
 * it. Raster lines pass through the optional HalftoneFilter before the subclass sees them.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;

using DYMO.PrinterCommands;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
  internal abstract class BasePrinterDriver : IPortablePrinterDriver
  {
    /// Class Members

    private static int _jobId = 1;
    /// <summary>
    /// Subclasses treat any value up to 1 as the first page, which is where they send the job
    /// header.
    /// </summary>
    protected int _pageNumber;
    private PortablePrintEnvironment _printEnvironment = new PortablePrintEnvironment();

    /// Constructors

    public BasePrinterDriver(JobProperty jobProperty, HalftoneFilter halftoneFilter)
    {
      _printEnvironment = new PortablePrintEnvironment();
      // May be null; ProcessRasterLine then hands lines to the subclass unfiltered.
      this.HalftoneFilter = halftoneFilter;
    }

    /// Properties

    protected HalftoneFilter HalftoneFilter { get; private set; }

    public string DeviceName { get; set; }

    /// <summary>
    /// StartPage copies this from each PageProperty before the subclass hook runs; it feeds the
    /// data header and label-length commands.
    /// </summary>
    public int HorizontalResolution { get; set; }

    public int VerticalResolution { get; set; }

    /// <summary>
    /// Bits per raster line, rounded up to a multiple of 8 by SetLabelHeight; GetRasterLineData
    /// sends Height / 8 bytes per line.
    /// </summary>
    public int Height { get; set; }

    public int MaxPrintableWidth { get; set; }

    public byte AlignHeaderOffset { get; set; }

    /// Methods

    protected void SendCommand(byte[] command)
    {
      _printEnvironment.WriteData(command);
    }
    
    protected void SendCommand(BaseCommand command)
    {
      _printEnvironment.WriteData(command.GetBytes());
    }

    protected void SetStartPrintJob()
    {
      // Sends the current shared job id, so it must run after HandleStartDoc's increment to carry
      // this document's number.
      SendCommand(new StartPrintJobCommand(_jobId));
    }

    protected void SetLabelIndex()
    {
      SendCommand(new LabelIndexCommand(_pageNumber));
    }

    protected void SetPrintDataHeader()
    {
      SendCommand(new PrintDataCommand(HorizontalResolution, Height, AlignHeaderOffset));
    }

    protected void SetShortFormFeed()
    {
      SendCommand(new ShortFormFeedCommand());
    }

    protected void SetFormFeed()
    {
      SendCommand(new FormFeedCommand());
    }

    protected void SetEndPrintJob()
    {
      SendCommand(new EndPrintJobCommand());
    }

    /// <summary>
    /// Fits a line to exactly Height / 8 bytes, truncating longer buffers and zero-padding shorter
    /// ones. For example, Height 64 gives 8 bytes, so a 10-byte line loses its last 2 bytes and a
    /// 5-byte line gains 3 zero bytes.
    /// </summary>
    protected byte[] GetRasterLineData(byte[] lineBuffer)
    {
      int lineLength = Height / 8;
      byte[] result = new byte[lineLength];
      Buffer.BlockCopy(lineBuffer, 0, result, 0, Math.Min(lineBuffer.Length, lineLength));
      return result;
    }

    /// <summary>
    /// Positive values shift right and negative ones shift left by their magnitude, each into a new
    /// array of the same length; zero returns the same array instance.
    /// </summary>
    protected byte[] ShiftData(byte[] data, int shiftValue)
    {
      if (shiftValue == 0)
      {
        return data;
      }

      byte[] ret;

      if (shiftValue > 0)
      {
        ret = ShiftRight(data, shiftValue);
      }
      else
      {
        shiftValue *= -1;
        ret = ShiftLeft(data, shiftValue);
      }

      return ret;
    }

    /// <summary>
    /// Moves bits toward index 0 by shiftValue / 8 whole bytes plus shiftValue % 8 bits, with each
    /// byte taking the high bits of its successor. Vacated trailing bytes stay zero. For example,
    /// {0x01, 0x80} shifted by 1 gives {0x03, 0x00}.
    /// </summary>
    protected byte[] ShiftLeft(byte[] data, int shiftValue)
    {
      byte[] ret = new byte[data.Length];
      int end = ret.Length - (shiftValue / 8);
      int offsetPerByte = shiftValue / 8;

      shiftValue %= 8;

      if (end > 0 && data.Length != 0)
      {
        int i = 0;
        for (; i + offsetPerByte < data.Length - 1 && i < end; i++)
        {
          ret[i] = (byte)((data[i + offsetPerByte] << shiftValue) | (data[i + offsetPerByte + 1] >> (8 - shiftValue)));
        }
        if (i < end)
        {
          // The last source byte has no successor, so only its own bits move in; the byte cast
          // drops bits pushed past bit 7.
          ret[i] = (byte)(data[data.Length - 1] << shiftValue);
        }
      }

      return ret;
    }

    /// <summary>
    /// Mirror of ShiftLeft: output starts offsetPerByte bytes later and each byte takes the low
    /// bits of its predecessor, while bits shifted past the end are lost. For example, {0x03, 0x00}
    /// shifted by 1 gives {0x01, 0x80}.
    /// </summary>
    protected byte[] ShiftRight(byte[] data, int shiftValue)
    {
      byte[] ret = new byte[data.Length];
      int end = ret.Length - (shiftValue / 8);
      int offsetPerByte = shiftValue / 8;

      shiftValue %= 8;
      if (end > 0 && data.Length != 0)
      {
        ret[offsetPerByte] = (byte)(data[0] >> shiftValue);
        int i = 1;
        for (; i < data.Length && i < end; i++)
        {
          ret[offsetPerByte + i] = (byte)((data[i - 1] << (8 - shiftValue)) | (data[i] >> shiftValue));
        }
        if (i < end)
        {
          ret[offsetPerByte + data.Length] = (byte)(data[data.Length - 1] << (8 - shiftValue));
        }
      }

      return ret;
    }

    protected void SetLabelHeight() 
    {
      Height = 0;
      // For example, VerticalResolution 100 leaves t = 4, which gives Height 104.
      int t = VerticalResolution % 8;
      
      if (t == 0)
      {
        /// this value is a multiple of 8
        Height = VerticalResolution;
      }
      else
      {
        /// this value need padding in the top or in the bottom, so Height is a multiple of 8
        Height = VerticalResolution + (8 - t);
      }
    }

    /// <summary>
    /// _jobId starts at 1 and is raised before use, so the first document started in the process
    /// sends 2. Interlocked keeps concurrent drivers from losing an increment.
    /// </summary>
    public virtual void HandleStartDoc() 
    {
      _pageNumber = 1;
      Interlocked.Increment(ref _jobId);
    }

    public virtual byte[] StartDoc() 
    {
      _printEnvironment.ClearWriteBuffer();
      HandleStartDoc();
      return _printEnvironment.GetWriteBuffer();
    }

    public virtual byte[] StartPage(PageProperty pageProperty) 
    {
      // Stored before the hook so that the height, length and data-header commands built there see
      // this page's values.
      HorizontalResolution = pageProperty.HorizontalResolution;
      VerticalResolution = pageProperty.VerticalResolution;

      _printEnvironment.ClearWriteBuffer();
      HandleStartPage(pageProperty);
      return _printEnvironment.GetWriteBuffer();
    }

    public abstract void HandleStartPage(PageProperty pageProperty);

    public virtual byte[] ProcessRasterLine(byte[] imageData, int imageDataLength)
    {
      // Clone copies the bytes, so halftoning never alters the caller's array.
      byte[] tmpImageData = imageData.Clone() as byte[];

      _printEnvironment.ClearWriteBuffer();

      if (HalftoneFilter != null && HalftoneFilter.IsProcessLineSupported)
      {
        tmpImageData = HalftoneFilter.ProcessLine(tmpImageData);
      }


      HandleProcessRasterLine(tmpImageData);

      return _printEnvironment.GetWriteBuffer();
    }

    public abstract void HandleProcessRasterLine(byte[] lineBuffer);

    public virtual byte[] EndPage() 
    {
      _printEnvironment.ClearWriteBuffer();
      HandleEndPage();
      return _printEnvironment.GetWriteBuffer();
    }

    public abstract void HandleEndPage();

    public virtual byte[] EndDoc() 
    {
      _printEnvironment.ClearWriteBuffer();
      HandleEndDoc();
      return _printEnvironment.GetWriteBuffer();
    }

    public abstract void HandleEndDoc();
  }
}
