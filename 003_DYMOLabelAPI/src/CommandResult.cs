namespace DYMO.LabelAPI
{
    /// <summary>
    /// Abstract base class for command execution results
    /// </summary>
    abstract public class CommandResult
    {
        /// <summary>
        /// Returns a status object with populated values set
        /// </summary>
        abstract public void SetRawBytes(byte[] rawBytes);
    }
}
