/*
 * Collects printing statistics for one session in memory and, when the session is disposed,
 * appends them as one session record to a persisted XML history. Callers create a session for a
 * source name, call TrackPrinting for each print job, then dispose it. Dispose stamps the stop
 * time and hands the collected data to Save. Save reads the existing history file, adds the new
 * record at the end and rewrites the file.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using DYMO.Common;
using ExceptionUtils = DYMO.CALROREX.Runtime.ExceptionUtils;
using XmlSerializer = System.Xml.Serialization.XmlSerializer;

namespace DYMO.CALROREX.DataTracking
{

	public class DataTrackingSession : IDisposable
	{
		#region Fields

		private readonly string _sourceName;
		private readonly DateTime _startTime;
		private DateTime _stopTime;
		/// <summary>
		/// Holds one entry per distinct pair of model name and local flag, and TrackPrinting merges
		/// the label counts for each pair.
		/// </summary>
		private readonly List<PrinterTrackInfo> _printings;

		#endregion
	

		#region Properties

		public string SourceName
		{
			get { return _sourceName; }
		}
		public DateTime StartTime
		{
			get { return _startTime; }
		}
		public DateTime StopTime
		{
			get { return _stopTime; }
		}

		public IEnumerable<PrinterTrackInfo> Printings
		{
			get { return _printings; }
		}

		#endregion


		#region Construction

		public DataTrackingSession(string sourceName)
		{
			_sourceName = sourceName;
			_startTime = DateTime.Now;
			_printings = new List<PrinterTrackInfo>();
		}

		#endregion


		#region Public methods

		public void TrackPrinting(string modelName, bool isLocal, string labelType, int printedLabelCount)
		{
			// Printers are keyed by both model name and local flag, so the same model printed
			// locally and remotely gives two entries.
			PrinterTrackInfo printer = _printings.Find(pti => pti.ModelName == modelName && pti.IsLocal == isLocal);
			if (printer == null)
				_printings.Add(new PrinterTrackInfo(modelName, isLocal, labelType, printedLabelCount));
			else
			{
				LabelTrackInfo label = printer.LabelTrackInfo == null ? null : FP.Find(printer.LabelTrackInfo, lti => lti.LabelType == labelType).First;
				if (label == null)
					printer.AddLabelType(labelType, printedLabelCount);
				else
				{
					// A repeated label type adds one job plus the label count, so 2 jobs of 10
					// labels followed by a print of 5 becomes 3 jobs of 15.
					label.PrintJobCount++;
					label.PrintedLabelCount += printedLabelCount;
				}
			}
		}
		public void Dispose()
		{
			// Each call appends another session record, because Save adds one on every run.
			_stopTime = DateTime.Now;
			Save(_sourceName, _startTime, _stopTime, _printings);
		}

		#endregion


		#region Private helpers

		private static void Save(string sourceName, DateTime startTime, DateTime stopTime, List<PrinterTrackInfo> printings)
		{
			try
			{
				string path = DataTrackingManager.GetPersistentFileName(sourceName);
				var serializer = new XmlSerializer(typeof(CALROREXTrackInfo));
				CALROREXTrackInfo trackInfo = null;
				// A missing file, or one that fails to deserialize, falls back to a new track
				// object, so an unreadable history is replaced when the file is rewritten below.
				if (File.Exists(path))
				{
					using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						try
						{
							trackInfo = (CALROREXTrackInfo)serializer.Deserialize(stream);
						}
						catch (Exception ex)
						{
							Trace.TraceWarning("DataTrackingSession.Save: unable to deserialize object: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
						}
					}
				}

				if (trackInfo == null)
					trackInfo = DataTrackingManager.CreateTrackInfo();

				// The history array grows by one: with 3 stored sessions, a length-4 array gets
				// them at indices 0 to 2 and this session at index 3.
				var sessionHistory = new SessionTrackInfo[trackInfo.SessionTrackInfo == null ? 1 : trackInfo.SessionTrackInfo.Length + 1];
				if (trackInfo.SessionTrackInfo != null)
					trackInfo.SessionTrackInfo.CopyTo(sessionHistory, 0);
				sessionHistory[sessionHistory.Length - 1] = new SessionTrackInfo
				{
					Source = sourceName,
					Start = startTime,
					Stop = stopTime,
					PrinterTrackInfo = printings.ToArray()
				};

				trackInfo.SessionTrackInfo = sessionHistory;

				// FileMode.Create truncates the old file, so the whole history is written back
				// each time.
				using (var stream = new FileStream(path, FileMode.Create))
					serializer.Serialize(stream, trackInfo);
			}
			catch (Exception ex)
			{
				// Errors are traced rather than thrown, so disposing a session does not fail on
				// I/O or serialization problems.
				Trace.TraceError("DataTrackingSession.Save: {0}", ExceptionUtils.GetExceptionTraceInfo(ex));
			}
		}

		#endregion

	}
}
