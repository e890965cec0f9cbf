/*
 * Builds the byte commands a label-maker printer driver sends, and provides a driver base that
 * sends cut commands and shifted raster lines. Each command class sets a fixed control character
 * in its constructor and checks its argument range there, so a bad value fails when the command is
 * built rather than when it is written out. Each class then yields its payload bytes, and
 * BaseCommand.GetBytes puts the 0x1B lead byte and the control character in front of them. The
 * driver base splits a total alignment offset into a whole-byte part and a bit remainder when it
 * is constructed, and applies the remainder to each raster line it forwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.LabelAPI.PortablePrinterDriver
{
    /// <summary>
    /// Shared framing for every printer command: the wire form is 0x1B, then the control character
    /// as one byte, then whatever the subclass payload yields.
    /// </summary>
    internal abstract class BaseCommand
    {
        public char Control { get; private set; }

        internal BaseCommand(char controlChar)
        {
            Control = controlChar;
        }

        protected abstract IEnumerable<byte> GetPayload();

        /// <summary>
        /// Each call runs the iterator again, GetPayload included, and returns a new array.
        /// </summary>
        public byte[] GetBytes()
        {
            return EnumerateBytes().ToArray();
        }

        private IEnumerable<byte> EnumerateBytes()
        {
            yield return 0x1B;
            // Convert.ToByte throws OverflowException for a character above 255, so every control
            // character, including those built from enum values, must fit in one byte.
            yield return Convert.ToByte(Control);

            foreach (var b in GetPayload())
                yield return b;
        }
    }

    internal class CopiesCommand : BaseCommand
    {
        private int _copies;

        /// <summary>
        /// The 1-255 check also means Convert.ToByte in GetPayload cannot overflow; 0 or 256 is
        /// rejected here with ArgumentException.
        /// </summary>
        internal CopiesCommand(int copies)
            : base('#')
        {
            if (copies < 1 || copies > 255)
            {
                throw new ArgumentException("Copies must be between 1-255, inclusive.");
            }

            _copies = copies;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            yield return Convert.ToByte(_copies);
        }
    }

    internal class CutCommand : BaseCommand
    {
        private ECutOption _cutOption;

        internal CutCommand(ECutOption cutOption)
            : base('p')
        {
            _cutOption = cutOption;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            // The enum's numeric value is cast straight to a byte, so only its low eight bits
            // reach the printer.
            yield return (byte)_cutOption;
        }
    }

    internal class EndPrintJobCommand : BaseCommand
    {
        internal EndPrintJobCommand()
            : base('Q')
        {
        }

        /// <summary>
        /// The empty payload means only the two framing bytes are sent.
        /// </summary>
        protected override IEnumerable<byte> GetPayload()
        {
            return Enumerable.Empty<byte>();
        }
    }

    internal class FormFeedCommand : BaseCommand
    {
        internal FormFeedCommand()
            : base('E')
        {
        }

        protected override IEnumerable<byte> GetPayload()
        {
            return Enumerable.Empty<byte>();
        }
    }

    internal class LabelIndexCommand : BaseCommand
    {
        private int _index;

        internal LabelIndexCommand(int index)
            : base('n')
        {
            // The check uses UInt16.MaxValue, so 65535 is accepted while -1 or 65536 throw; the
            // payload bytes come from the AsInt16LE extension.
            if (index < 0 || index > UInt16.MaxValue)
            {
                throw new ArgumentException($"Label index must be in range 0-{UInt16.MaxValue}, inclusive.");
            }

            _index = index;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            return _index.AsInt16LE();
        }
    }

    internal class LabelLeaderCommand : BaseCommand
    {
        private int _length;

        /// <summary>
        /// The leader length is not range-checked; any int is accepted and encoded by AsInt32LE.
        /// </summary>
        internal LabelLeaderCommand(int length)
            : base('l')
        {
            _length = length;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            return _length.AsInt32LE();
        }
    }

    internal class LabelLengthCommand : BaseCommand
    {
        private int _length;

        internal LabelLengthCommand(int length)
            : base('L')
        {
            // Same bounds as the label index: 0 through UInt16.MaxValue, checked before the value
            // is stored.
            if (length < 0 || length > UInt16.MaxValue)
            {
                throw new ArgumentException($"Label length must be in range 0-{UInt16.MaxValue}, inclusive.");
            }

            _length = length;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            return _length.AsInt16LE();
        }
    }

    internal class LabelTrailerCommand : BaseCommand
    {
        private int _length;

        /// <summary>
        /// Like the leader, the trailer length is stored unchecked.
        /// </summary>
        internal LabelTrailerCommand(int length)
            : base('t')
        {
            _length = length;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            return _length.AsInt32LE();
        }
    }

    internal class LMPrintDensityCommand : BaseCommand
    {
        private int _density;

        internal LMPrintDensityCommand(int density)
            : base('C')
        {
            // The 0-200 bound also keeps the value inside a byte for Convert.ToByte in GetPayload.
            if (density < 0 || density > 200)
            {
                throw new ArgumentException("Density must be in range 0-200, inclusive.");
            }

            _density = density;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            yield return Convert.ToByte(_density);
        }
    }

    internal class LWPrintDensityCommand : BaseCommand
    {
        /// <summary>
        /// The density enum itself becomes the control character and the payload is empty, so the
        /// whole command is two bytes; a density whose value does not fit a byte would throw in
        /// GetBytes.
        /// </summary>
        internal LWPrintDensityCommand(EPrintDensity density)
            : base(Convert.ToChar(density))
        {
        }

        protected override IEnumerable<byte> GetPayload()
        {
            return Enumerable.Empty<byte>();
        }
    }

    internal class MediaTypeCommand : BaseCommand
    {
        private EMediaType _mediaType;

        internal MediaTypeCommand(EMediaType mediaType)
            : base('M')
        {
            _mediaType = mediaType;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            // Eight payload bytes in total: the media type cast to a byte, followed by seven zero
            // bytes.
            return new byte[]
            {
                (byte)_mediaType,
                0x00,   // Non-standard media length. Required for backwards compatibility.
                0x00,   // Non-standard media length. Required for backwards compatibility.
                0x00,   // Non-standard media length. Required for backwards compatibility.
                0x00,   // Non-standard media length. Required for backwards compatibility.
                0x00,   // Non-standard media time. Required for backwards compatibility.
                0x00,   // Non-standard media time. Required for backwards compatibility.
                0x00    // Non-standard media options. Required for backwards compatibility.
            };
        }
    }

    internal class PrintDataCommand : BaseCommand
    {
        private int _width;
        private int _height;
        private byte _alignHeaderOffset;

        internal PrintDataCommand(int width, int height, byte alignHeaderOffset = 0x00)
            : base('D')
        {
            // Limiting the offset to 0-15 keeps it in the low four bits, so ORing it with 0x80 in
            // GetPayload never changes the top bit.
            if (alignHeaderOffset > 15)
            {
                throw new ArgumentException("Invalid AlignHeaderOffset. Value must be <= 15.");
            }

            _width = width;
            _height = height;
            _alignHeaderOffset = alignHeaderOffset;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            yield return 0x01;      // Required for backwards compatibility. No purpose.
            // Example: an offset of 5 gives 0x80 | 0x05 = 0x85, and the default 0 gives 0x80.
            yield return (byte)(0x80 | _alignHeaderOffset);
            // Width comes first, then height, each from AsInt32LE; neither dimension is
            // range-checked.
            foreach (var b in _width.AsInt32LE())
            {
                yield return b;
            }
            foreach (var b in _height.AsInt32LE())
            {
                yield return b;
            }
        }
    }

    internal class PrintQualityCommand : BaseCommand
    {
        /// <summary>
        /// As with LWPrintDensityCommand, the quality value is the control character and nothing
        /// follows it.
        /// </summary>
        internal PrintQualityCommand(EPrintQuality quality)
            : base(Convert.ToChar(quality))
        {
        }

        protected override IEnumerable<byte> GetPayload()
        {
            return Enumerable.Empty<byte>();
        }
    }

    internal class PrintSpeedCommand : BaseCommand
    {
        private EPrintSpeed _printSpeed;

        internal PrintSpeedCommand(EPrintSpeed printSpeed)
            : base('T')
        {
            _printSpeed = printSpeed;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            yield return (byte)_printSpeed;
        }
    }

    internal class RollCommand : BaseCommand
    {
        private EPrintRoll _printRoll;

        internal RollCommand(EPrintRoll printRoll)
            : base('q')
        {
            _printRoll = printRoll;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            yield return (byte)_printRoll;
        }
    }

    internal class ShortFormFeedCommand : BaseCommand
    {
        internal ShortFormFeedCommand()
            : base('G')
        {
        }

        protected override IEnumerable<byte> GetPayload()
        {
            return Enumerable.Empty<byte>();
        }
    }

    internal class StartPrintJobCommand : BaseCommand
    {
        private int _jobId;

        /// <summary>
        /// The job id is not validated and is encoded by AsInt32LE.
        /// </summary>
        internal StartPrintJobCommand(int jobId)
            : base('s')
        {
            _jobId = jobId;
        }

        protected override IEnumerable<byte> GetPayload()
        {
            return _jobId.AsInt32LE();
        }
    }

    /// <summary>
    /// Driver base for label-maker printers. It takes cut option and tape width from the
    /// JobProperty, converts images to black-and-white by error diffusion, and forwards raster
    /// lines shifted for tape alignment.
    /// </summary>
    internal abstract class BaseLabelManagerPrinterDriver : BasePrinterDriver
    {
        public bool SupportAutoCut { get; set; }
        public ECutOption CutOptions { get; set; }
        public int TapeAlignmentOffset { get; set; }
        public int MinPageLine { get; set; }
        public int NormalLeader { get; set; }
        public int MinLeader { get; set; }
        public int AlignedLeader { get; set; }
        public bool PrintChainMarksAtDocEnd { get; set; }
        public ETapeAlignment Alignment { get; set; } = ETapeAlignment.Center;
        public ETapeWidth TapeWidth { get; private set; }
        
        /// <summary>
        /// The base driver gets an error-diffusion halftoner that outputs itBW with
        /// HighestBitLowestPixel bit order. GetTotalAlignOffset is virtual and is called during
        /// construction, so an override runs before the derived constructor body and cannot rely on
        /// fields that body sets.
        /// </summary>
        public BaseLabelManagerPrinterDriver(JobProperty jobProperty)
            : base(jobProperty, new ErrorDiffusionHalftoning(jobProperty.ImageType, EImageFormat.itBW, EBitOrder.HighestBitLowestPixel, true))
        {
            CutOptions = jobProperty.CutOptions;
            TapeWidth = jobProperty.TapeWidth;
            // Example: a total offset of 21 gives AlignHeaderOffset 2 (whole groups of eight) and
            // TapeAlignmentOffset 5 (the remainder); with the base implementation returning 0,
            // both are 0.
            AlignHeaderOffset = (byte)(GetTotalAlignOffset() / 8);
            TapeAlignmentOffset = (byte)(GetTotalAlignOffset() % 8);
        }

        protected void SetCutCommand(ECutOption option)
        {
            // The command is sent at once; SupportAutoCut is not consulted here.
            SendCommand(new CutCommand(option));
        }

        /// <summary>
        /// Returning zero means no shift unless a subclass overrides this.
        /// </summary>
        protected virtual uint GetTotalAlignOffset()
        {
            return 0;
        }

        public override void HandleProcessRasterLine(byte[] lineBuffer)
        {
            // Only non-Left alignments forward the line; with Left alignment this method sends
            // nothing for the line.
            if (Alignment != ETapeAlignment.Left)
            {
                var rasterLineData = GetRasterLineData(lineBuffer);
                // Only the sub-byte remainder is applied here; the whole-byte part is kept in
                // AlignHeaderOffset instead.
                var shiftedData = ShiftData(rasterLineData, TapeAlignmentOffset);
                SendCommand(shiftedData);
            }
        }
    }
}
