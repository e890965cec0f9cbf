/*
 * Keeps data-tracking settings in one shared instance. That instance is loaded from Settings.xml
 * in the tracking folder when the type is first initialized, and Save writes it back. The outer
 * class wraps an inner serializable Settings object and exposes its values, converting the sending
 * interval between TimeSpan and its stored string form. Load falls back to defaults when the file
 * is missing or cannot be read.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Xml.Serialization;
using ExceptionUtils = DYMO.CALROREX.Runtime.ExceptionUtils;

namespace DYMO.CALROREX.DataTracking
{
	public class DataTrackingSettings
	{
		#region Classes

		public class Settings
		{
			#region Fields
			private bool _isDataTrackingEnabled;
			/// <summary>
			/// Stored as a string, so the 30-day default is "30.00:00:00", which the outer
			/// SendingInterval getter parses back.
			/// </summary>
			private string _sendingInterval = TimeSpan.FromDays(30).ToString();
			private DateTime _lastSendTime = DateTime.MinValue;
			private string _computerId = String.Empty;
			#endregion

			#region Properties
			public bool IsDataTrackingEnabled
			{
				get { return _isDataTrackingEnabled; }
				set { _isDataTrackingEnabled = value; }
			}
			public String SendingInterval
			{
				get { return this._sendingInterval; }
				set { _sendingInterval = value; }
			}
			public DateTime LastSendTime
			{
				get { return this._lastSendTime; }
				set { this._lastSendTime = value; }
			}
			public String ComputerId
			{
				get { return this._computerId; }
				set { this._computerId = value; }
			}
			#endregion

		}

		#endregion


		#region Properties

		private static String SettingsFileName
		{
			get
			{
				String folder = DataTrackingManager.TrackingFolder;
				// Creating the folder on every access means both loading and saving find it
				// present, and CreateDirectory does nothing if it already exists.
				Directory.CreateDirectory(folder);
				return Path.Combine(folder, "Settings.xml");
			}
		}

		public Boolean IsDataTrackingEnabled
		{
			get { return _settings.IsDataTrackingEnabled; }
			set { _settings.IsDataTrackingEnabled = value; }
		}
		public TimeSpan SendingInterval
		{
			// A stored string that TimeSpan.Parse cannot read makes this getter throw.
			get { return TimeSpan.Parse(_settings.SendingInterval); }
			set { _settings.SendingInterval = value.ToString(); }
		}
		public DateTime LastSendTime
		{
			get { return this._settings.LastSendTime; }
			set { this._settings.LastSendTime = value; }
		}

		public String ComputerId
		{
			get { return this._settings.ComputerId; }
			set { this._settings.ComputerId = value; }
		}


		#endregion


		#region Fields

		private Settings _settings;

		#endregion


		#region Construction

		private DataTrackingSettings()
		{
			_settings = new Settings();
			Load();
		}



		#endregion

		/// <summary>
		/// Set by a static initializer, so the private constructor and its Load run once, on first
		/// use of the class.
		/// </summary>
		public static DataTrackingSettings Default = new DataTrackingSettings();

		#region Public methods

		private void Load()
		{
			String filename = SettingsFileName;
			try
			{
				var serializer = new XmlSerializer(typeof(Settings));
				if (File.Exists(filename))
				{
					using (var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						// The as cast can yield null, which Save checks before writing.
						this._settings = serializer.Deserialize(stream) as Settings;
					}
				}
			}
			catch (Exception ex)
			{
				Trace.TraceError("DataTrackingSettings.Load: unable to load Settings from '{0}': {1}", filename, ExceptionUtils.GetExceptionTraceInfo(ex));
				// Any load error leaves default values rather than a partly read object.
				this._settings = new Settings();
			}
		}

		public void Save()
		{
			if (_settings == null)
			{
				Trace.TraceWarning("DataTrackingSettings.Save: _settings is null");
				return;
			}

			// Unlike in Load, write errors here are not caught and reach the caller.
			var serializer = new XmlSerializer(typeof(Settings));
			using (var stream = new FileStream(SettingsFileName, FileMode.Create))
				serializer.Serialize(stream, _settings);
		}

		#endregion

	}
}
