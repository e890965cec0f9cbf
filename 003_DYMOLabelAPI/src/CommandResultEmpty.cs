namespace DYMO.LabelAPI
{
	/// <summary>
	/// Represents an empty result
	/// </summary>
	sealed internal class CommandResultEmpty : CommandResult
	{
		/// <summary>
		/// Used when a command expects no reply; raw bytes are ignored.
		/// </summary>
		public override void SetRawBytes (byte[] rawBytes)
		{
		}
	}
}
