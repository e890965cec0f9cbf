/*
 * Describes a label change: its kind, plus the affected object's name and property, which are
 * optional and may stay null when not supplied.
 */
namespace DYMO.CALROREX.Runtime
{
    using System;
    

	public class LabelChangedEventArgs : EventArgs
    {
		public LabelChangedEventArgs(ELabelChangeType changeType)
		{
			ChangeType = changeType;
		}

		public LabelChangedEventArgs(ELabelChangeType changeType, string objectName)
		{
			ChangeType = changeType;
			LabelObjectName = objectName;
		}

		public ELabelChangeType ChangeType { get; set; }
		public string LabelObjectName { get; set; }
		public string PropertyName { get; set; }
	}
}
