/*
 * Names the two channels, print job and command, that protocol Read and Write calls target.
 */
namespace DYMO.CrossPlatform.Common.Interfaces
{
	public enum EChannels
	{
		PrintJob,
		Command
	}
}
