using DYMO.LabelAPI.Windows.Printers;
using DYMO.PrinterCommands.Throttlers;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace DYMO.PrinterCommands
{
	internal class CommandProcessorUSB : CommandProcessor
	{
		private readonly string _printerName;
		private readonly CommandThrottler _commandThrottler;

		public CommandProcessorUSB(string printerName, CommandThrottler commandThrottler = null) : base()
		{
			_printerName = printerName;
			_commandThrottler = commandThrottler;
		}

		/// <summary>
		/// The throttler slot is always released in the finally block, even when the native call
		/// throws.
		/// </summary>
		public async override Task<ICommandResult<TResult>> ProcessCommand<TResult>(BaseCommand<TResult> command)
		{
			if (_commandThrottler != null)
			{
				await _commandThrottler.Wait(command);
			}
			try
			{
				// Use the Task.Run() method to execute the task code so we won't block the UI while we're waiting for the result from native Windows code,
				// but we want to await the task internally so this method doesn't return until we have our result
				return await Task.Run(() =>
				{
					var stopWatch = new Stopwatch();
					stopWatch.Start();
					var responseLength = command.GetResponseLength();
					byte[] response;
					// Control commands go through the control entry point with their direction and
					// object id; all others are sent as raw request bytes.
					if (command is ControlCommand<TResult> controlCommand)
					{
						response = PrintingSupportGateway.PrinterControl5xx(_printerName, controlCommand.RequiresLock, (int)controlCommand.CommandDirection,
							controlCommand.ObjectId, controlCommand.GetRequestBytes(false), controlCommand.HasResponse, 0);
					}
					else
					{
						var request = command.GetRequestBytes();
						response = PrintingSupportGateway.SendRawCommand5xx(_printerName, request, responseLength, command.RequiresLock);
					}
					stopWatch.Stop();
					ICommandResult<TResult> result = EmptyCommandResult<TResult>.New();
					// A result is parsed only when a response is expected and bytes arrived;
					// otherwise an empty result is returned, still carrying the timing and raw
					// bytes.
					if (responseLength > 0 && response.Length > 0)
					{
						result = command.GetResult(response);
					}
					result.RTT = stopWatch.Elapsed;
					result.RawResponse = response;

					return result;
				});


			}
			finally
			{
				_commandThrottler?.FinishCommand(command);
			}
		}
	}
}
