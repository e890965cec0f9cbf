using System;
using DYMO.CrossPlatform.Common;

namespace DYMO.LabelAPI
{
	/// <summary>
	/// Status command
	/// </summary>
	internal class CommandStatus : BaseCommand
	{
		private byte[] _statusBytes;

		public static CommandStatus CreateCommandStatus()
		{
			return new CommandStatus();
		}

		public CommandStatus()
		{
			// leader bytes for a v1 command that requests status
			_statusBytes = new Byte[] { 0x1b, 0x41, 0x00 };
		}

		// byte position of command bit for locking the printer
		private const int BEGIN_COPY_INDEX = 0;
		private const int PRINT_LOCK_POS = 2;

		/// <summary>
		/// Gets or sets value indicating whether the the printer is in print lock mode or not
		/// </summary>
		public bool LockPrinter
		{
			get
			{
				// Any non-zero byte reads as locked, though the setter only ever writes 0x01.
				return _statusBytes[PRINT_LOCK_POS] != 0;
			}
			set
			{
				if (value)
				{
					_statusBytes[PRINT_LOCK_POS] = 0x01;
				}
				else
				{
					_statusBytes[PRINT_LOCK_POS] = 0x00;
				}
			}
		}

		public override int ResponseLength
		{
			get { return 28; }
		}

		public override byte[] GetRawCommandData()
		{
			// copy the leader bytes into a buffer
			byte[] commandDataBuffer = new byte[_statusBytes.Length];
			_statusBytes.CopyTo(commandDataBuffer, BEGIN_COPY_INDEX);
			return commandDataBuffer;
		}

		public override CommandResult GetResult(byte[] resultBytes)
		{
			// check to make sure we have a properly sized response
			// we don't know printer state until we read the response
			if (resultBytes.Length != ResponseLength)
			{
				throw new DYMOCommunicationException("byte length mismatch");
			}
			CommandResultStatus statusConverter = new CommandResultStatus();
			statusConverter.SetRawBytes(resultBytes);
			return statusConverter;
		}


	}
}
