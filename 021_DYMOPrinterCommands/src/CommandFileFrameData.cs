using System;
using System.Collections.Generic;
using System.Linq;

namespace DYMO.PrinterCommands
{
    /// <summary>
    /// File frame data command.
    /// </summary>
    public class CommandFileFrameData : ControlCommand<object>
    {
        /// <summary>
        /// Max amount of bytes to transfer in the first message.
        /// </summary>
        private const byte FirstPacketDimension = 240;

        /// <summary>
        /// Max amount of bytes to transfer in the remainder of the messages.
        /// </summary>
        private const byte PacketDimension = 243;

        /// <summary>
        /// Frame data to send to printer.
        /// </summary>
        private readonly FileFrameData _fileFrameData;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandFileFrameData" /> class.
        /// </summary>
        /// <param name="objectId">Object id.</param>
        /// <param name="fileFrameData">File frame data.</param>
        public CommandFileFrameData(int objectId, FileFrameData fileFrameData)
            : base(ControlCommandParameters(objectId, fileFrameData), CommandDirection.Write)
        {
            // Kept so the payload is built at send time.
            _fileFrameData = fileFrameData;
        }

        /// <summary>
        /// Gets control command parameters.
        /// </summary>
        /// <param name="objectId">Object id.</param>
        /// <param name="fileFrameData">File frame data.</param>
        /// <returns>Control command parameters.</returns>
        private static ControlCommandParameters ControlCommandParameters(int objectId, FileFrameData fileFrameData)
        {
            // The request length depends on which frame this is, so the parameters are computed
            // per frame.
            return new ControlCommandParameters
            {
                ObjectId = objectId,
                AutoDetermineResponseLength = false,
                RequiresLock = false,
                ReadRequestPayloadLen = 0,
                ReadResponsePayloadLen = 0,
                WriteRequestPayloadLen = GetWriteRequestLength(fileFrameData),
                WriteResponsePayloadLen = 0
            };
        }

        /// <summary>
        /// Gets write request length.
        /// </summary>
        /// <param name="fileFrameData">File frame data.</param>
        /// <returns>Write request length.</returns>
        private static int GetWriteRequestLength(FileFrameData fileFrameData)
        {
            // The first frame carries 3 extra bytes: the frame count and a 2-byte length. Later
            // frames carry 1 extra byte, the frame number. For a 500-byte file: frame 0 is 3+240 =
            // 243, frame 1 is 1+min(243, 260) = 244, and frame 2 is 1+(500-240-243) = 18.
            return fileFrameData.CurrentFrameNumber == 0
                ? 3 + Math.Min(FirstPacketDimension, fileFrameData.FileLength)
                : 1 + Math.Min(PacketDimension, fileFrameData.FileLength - FirstPacketDimension - (fileFrameData.CurrentFrameNumber - 1) * PacketDimension);
        }

        /// <summary>
        /// Gets all frames we wish to send to printer.
        /// </summary>
        /// <param name="source">Source.</param>
        /// <returns>Source parsed into frames we can send to printer.</returns>
        public static IEnumerable<FileFrameData> GetFrames(byte[] source)
        {
            // Nothing is yielded for an empty source, or for one too long for the 2-byte length
            // field or the 1-byte frame count.
            if (source.Length == 0 || source.Length > ushort.MaxValue || source.Length > FirstPacketDimension + byte.MaxValue * PacketDimension)
                yield break;
            var sourceLength = Convert.ToUInt16(source.Length);
            // This is an int and is negative when the source is shorter than 240 bytes.
            var rest = sourceLength - FirstPacketDimension;
            // The count excludes the first frame. For 500 bytes, rest is 260 and ceil(260/243) =
            // 2.
            var totalFrames = rest <= 0 ? (byte)0 : (byte)Math.Ceiling((decimal)rest / PacketDimension);
            yield return new FileFrameData
            {
                CurrentFrameNumber = 0,
                ExtraFramesCount = totalFrames,
                FileLength = sourceLength,
                Data = new ArraySegment<byte>(source, 0, Math.Min(sourceLength, FirstPacketDimension)).ToArray()
            };

            // Frames after the first are numbered from 1.
            byte currentFrame = 1;
            int currentPosition = FirstPacketDimension;
            // Stops once the position reaches the end, so the last frame holds only the remainder.
            while (sourceLength - currentPosition > 0)
            {
                yield return new FileFrameData
                {
                    CurrentFrameNumber = currentFrame++,
                    ExtraFramesCount = totalFrames,
                    FileLength = sourceLength,
                    Data = new ArraySegment<byte>(source, currentPosition, Math.Min(sourceLength - currentPosition, PacketDimension)).ToArray()
                };
                currentPosition += PacketDimension;
            }
        }
        /// <summary>
        /// Gets write bytes for file frame data.
        /// </summary>
        /// <returns>Write bytes for file frame data.</returns>
        protected override byte[] GetWritePayload()
        {
            return GetPayloadBytes(_fileFrameData);
        }

        /// <summary>
        /// Gets instance of command result from result bytes.
        /// </summary>
        /// <param name="resultBytes">Result bytes to parse for command result.</param>
        /// <returns>Instance of file data command result.</returns>
        public override ICommandResult<object> GetResult(byte[] resultBytes)
        {
            ValidateHeaderBytes(resultBytes);

            var result = new CommandResultFileData();
            result.ParseResultBytes(resultBytes);

            return result;
        }
        /// <summary>
        /// Gets bytes for frame data command.
        /// </summary>
        /// <param name="frameData">Data containing frames and payload.</param>
        /// <returns>Frame data bytes.</returns>
        private byte[] GetPayloadBytes(FileFrameData frameData)
        {
            // The buffer length comes from GetWriteRequestLength, matching this frame's prefix
            // plus Data.
            var bytes = base.GetWritePayload();
            
            var counter = 0;
            if (frameData.CurrentFrameNumber == 0)
            {
                bytes[counter++] = frameData.ExtraFramesCount;
                // The length is written low byte first, for example 500 becomes F4 01.
                CommandUtils.GetInt16Bytes(frameData.FileLength).CopyTo(bytes, counter);
                counter += 2;
                frameData.Data.CopyTo(bytes, counter);
                counter += frameData.Data.Length;
            }
            else
            {
                bytes[counter++] = frameData.CurrentFrameNumber;
                frameData.Data.CopyTo(bytes, counter);
                counter += frameData.Data.Length;
            }

            return bytes;
        }
    }
}
