namespace DYMO.WPFCommon
{
	/// <summary>
	/// Kind of a DYMODialogControl: picks its icon and buttons.
	/// </summary>
	public enum DYMODialogType
	{
		Error, ErrorInfo, Info, Question, Warning
	}
}
