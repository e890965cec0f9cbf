using System;
using System.Collections.Generic;

namespace DYMO.CALROREX.DataTracking
{
	/// <summary>
	/// The history file of one tracking source: its sessions, oldest first.
	/// </summary>
	public class CALROREXTrackInfo
	{
		public SessionTrackInfo[] SessionTrackInfo { get; set; }
	}

	public class SessionTrackInfo
	{
		public string Source { get; set; }
		public DateTime Start { get; set; }
		public DateTime Stop { get; set; }
		public PrinterTrackInfo[] PrinterTrackInfo { get; set; }
	}

	/// <summary>
	/// Printing on one printer model (local or not) in a session, per label type.
	/// </summary>
	public class PrinterTrackInfo
	{
		public PrinterTrackInfo()
		{
		}

		public PrinterTrackInfo(string modelName, bool isLocal, string labelType, int printedLabelCount)
		{
			ModelName = modelName;
			IsLocal = isLocal;
			AddLabelType(labelType, printedLabelCount);
		}

		public string ModelName { get; set; }
		public bool IsLocal { get; set; }
		public List<LabelTrackInfo> LabelTrackInfo { get; set; }

		/// <summary>
		/// Counts the first print job of a label type.
		/// </summary>
		public void AddLabelType(string labelType, int printedLabelCount)
		{
			if (LabelTrackInfo == null)
				LabelTrackInfo = new List<LabelTrackInfo>();
			LabelTrackInfo.Add(new LabelTrackInfo { LabelType = labelType, PrintJobCount = 1, PrintedLabelCount = printedLabelCount });
		}
	}

	public class LabelTrackInfo
	{
		public string LabelType { get; set; }
		public int PrintJobCount { get; set; }
		public int PrintedLabelCount { get; set; }
	}
}
