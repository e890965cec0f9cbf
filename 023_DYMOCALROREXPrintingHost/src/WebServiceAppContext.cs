using DYMO.CALROREX.Printing.Service;
using DYMO.CALROREX.Printing.Service.Resources;
using Microsoft.Win32;
using RootLibrary.WPF.Localization;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Windows;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Globalization;
using System.Diagnostics;
using System.Net.Http;
using MessageBox = System.Windows.MessageBox;


namespace DYMO.CALROREX.Printing.Host
{
	/// <summary>
	/// Ties the host's state to the tray icon: the menu reads IsRunning and State each time it
	/// opens, so starting or stopping never has to refresh the menu itself.
	/// </summary>
	class WebServiceAppContext
	{
		/// <summary>
		/// Throws OperationCanceledException when the framework reports an automatic start but the
		/// AutoStart setting is off, before any host or tray icon exists.
		/// </summary>
		internal WebServiceAppContext(bool autoStart)
		{
			_framework = new CalrorexWindowsFramework();

			if (!Settings.Default.AutoStart && _framework.IsAutoStarted)
				throw new OperationCanceledException("Autostart is disabled. Exiting...");

			_serviceHost = new DymoWcfHost( _framework );

			// InitTrayIcon must run before SetLanguage, which writes the tray text and relabels
			// the menu items InitTrayIcon creates.
			InitTrayIcon();
			SetLanguage(Settings.Default.LanguageInfo);

			try
			{
				// A Firefox setup failure is only traced as a warning; construction goes on.
				Firefox.EnableEnterpriseRoots();
			}
			catch (Exception ex)
			{
				Trace.TraceWarning("Firefox setup failed: " + ex.Message);
			}

			// With autoStart false the host stays stopped until the user picks start from the
			// menu.
			if (autoStart)
				Start();
		}


		/// <summary>
		/// Stops the host and unhooks session events, hides the tray icon so it does not linger,
		/// then shuts down the WPF application if one is running.
		/// </summary>
		internal void Exit()
		{
			Stop();
			_trayIcon.Visible = false;

			if (System.Windows.Application.Current != null)
				System.Windows.Application.Current.Shutdown();
		}


		/// <summary>
		/// Returns Resume's result, but attaches the session handler even when the start failed, so
		/// a later unlock tries again.
		/// </summary>
		public bool Start()
		{
			bool ret = Resume();
			// listen to session status changes
			SystemEvents.SessionSwitch -= OnSessionStateChanged;
			// Paired with the removal just above so that calling Start twice still leaves a single
			// subscription.
			SystemEvents.SessionSwitch += OnSessionStateChanged;
			return ret;
		}


		/// <summary>
		/// Passes either the single forced port or the whole StartPort to EndPort range to
		/// StartHost; which port is taken from the range is up to the host.
		/// </summary>
		private bool Resume()
		{
			try
			{
				// A forced port outside the range falls back to the range instead of failing, e.g.
				// ForcePort set with PortNumber below StartPort.
				if (Settings.Default.ForcePort &&
						Settings.Default.PortNumber >= Settings.StartPort && Settings.Default.PortNumber <= Settings.EndPort)
				{
					_serviceHost.StartHost("127.0.0.1", "/DYMO/CALROREX/Printing", Settings.Default.PortNumber);
				}
				else
				{
					_serviceHost.StartHost("127.0.0.1", "/DYMO/CALROREX/Printing",
					Settings.StartPort, Settings.EndPort);
				}
			}
			catch (Exception ex)
			{
				// If the address is taken and another instance already answers StatusConnected,
				// false is returned without logging or a message box; any other failure is logged
				// and shown.
				if (ex is AddressAlreadyInUseException)
				{
					if (HasLiveServiceInstances())
						return false;
				}

				Logger.LogException("Service start failed", ex);
				MessageBox.Show(String.Format(Strings.ErrorServiceStart, ex.Message), Strings.AppTitle,
					MessageBoxButton.OK, MessageBoxImage.Hand);
				return false;
			}

			return true;
		}


		/// <summary>
		/// Probes the ten ports StartPort through StartPort+9 at once, regardless of EndPort, and
		/// blocks on the combined task until every probe ends; true if any probe succeeds.
		/// </summary>
		private static bool HasLiveServiceInstances()
		{
			var urls = Enumerable.Range(Settings.StartPort, 10)
				.Select(p => string.Format("https://{0}:{1}{2}/StatusConnected", "127.0.0.1", p, "/DYMO/CALROREX/Printing"));

			var query = urls.Select(u => CheckUrlAsync(u));
			var results = Task.WhenAll(query).Result;
			return (results.Any(r => r));
		}


		/// <summary>
		/// True only when the body is exactly the four ASCII bytes "true"; the status code is not
		/// examined, and a timeout after one second or any exception yields false.
		/// ConfigureAwait(false) keeps the continuations off the caller's thread, which is blocked
		/// on Result.
		/// </summary>
		static async Task<bool> CheckUrlAsync(string url)
		{
			try
			{
				using (var client = new HttpClient())
				{
					client.Timeout = TimeSpan.FromSeconds(1);
					using (var response = await client.GetAsync(url, HttpCompletionOption.ResponseContentRead).ConfigureAwait(false))
					{
						var data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						return (data.Length == 4 && string.Compare(System.Text.Encoding.ASCII.GetString(data), "true") == 0);
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
		}


		/// <summary>
		/// Also unhooks the session handler, so a later unlock does not restart a host the user
		/// stopped.
		/// </summary>
		public bool Stop()
		{
			bool ret = Suspend();
			// unregister for user presence
			SystemEvents.SessionSwitch -= OnSessionStateChanged;
			return ret;
		}


		/// <summary>
		/// Stops the host but keeps the session subscription, so an unlock or reconnect can resume
		/// it; always returns true.
		/// </summary>
		public bool Suspend()
		{
			_serviceHost.StopHost();
			return true;
		}


		/// <summary>
		/// Edits a clone, so cancelling the dialog leaves Settings.Default untouched.
		/// </summary>
		public bool Configure()
		{
			Settings settings = Settings.Default.Clone();
			try
			{
				// stop listening
				_settingsOpen = true;
				// _settingsOpen stays set while the modal dialog is up, so OnTrayIconMenuOpening
				// cancels the tray menu; the finally clears it even if the dialog throws.
				if (new SettingsWindow(settings).ShowDialog() == false)
					return false;
			}
			finally
			{
				_settingsOpen = false;
			}
			

			// language changed?
			if (Settings.Default.Language != settings.Language)
				SetLanguage(settings.LanguageInfo);

			// restart required?
			bool needRestart = (IsRunning &&
				((settings.ForcePort && _serviceHost.ServicePort != settings.PortNumber) ||
				(Settings.Default.ForcePort && !settings.ForcePort &&
					_serviceHost.ServicePort != Settings.StartPort)
				));

			// A restart is needed only while running, and either when a forced port differs from
			// the live port or when forcing was switched off while the host sits on a port other
			// than StartPort. Example: forced port P with forcing now off restarts so the host
			// goes back to the range. Merge and Save come before the restart so Resume reads the
			// new values.
			Settings.Default.Merge(settings);
			Settings.Default.Save();

			// restart service if needed
			if (needRestart)
			{
				Stop();
				Start();
			}

			return true;
		}


		/// <summary>
		/// Shows the port that ValidateService found in a Yes/No box; Yes opens that port's Check
		/// page with the shell, and a failure to open it is ignored. A validation exception is
		/// shown and yields false.
		/// </summary>
		public bool Diagnose()
		{
			try
			{
				int port = _serviceHost.ValidateService("127.0.0.1",
					"/DYMO/CALROREX/Printing",
					Settings.StartPort, Settings.EndPort);

				MessageBoxResult ans = MessageBox.Show(
					string.Format(Strings.ServiceCheckOkText, port.ToString()),
					Strings.AppTitle, MessageBoxButton.YesNo, MessageBoxImage.Asterisk);

				if (ans == MessageBoxResult.Yes)
				{
					try
					{
						string url = string.Format("https://{0}:{1}{2}/Check",
										"127.0.0.1", port, "/DYMO/CALROREX/Printing");

						Process.Start(url);
					}
					catch (Exception)
					{
					}
				}

				return true;
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, Strings.AppTitle,
					MessageBoxButton.OK, MessageBoxImage.Hand);
				return false;
			}
		}


		/// <summary>
		/// Setup, Cleanup and Repair each pass the fixed address, path and full port range to the
		/// matching host operation and return its result.
		/// </summary>
		public bool Setup()
		{
			return _serviceHost.SetupHost("127.0.0.1",
				"/DYMO/CALROREX/Printing",
				Settings.StartPort, Settings.EndPort);
		}


		public bool Cleanup()
		{
			return _serviceHost.CleanupHost("127.0.0.1",
				"/DYMO/CALROREX/Printing",
				Settings.StartPort, Settings.EndPort);
		}


		public bool Repair()
		{
			return _serviceHost.RepairHost("127.0.0.1",
				"/DYMO/CALROREX/Printing",
				Settings.StartPort, Settings.EndPort);
		}


		/// <summary>
		/// Relaunches the entry assembly with the runas verb. The singleton is left before launch
		/// so the new process can enter it. If launch fails, for example when the elevation prompt
		/// is declined, the singleton is entered again. The host is then resumed only if it was
		/// running and that entry worked; otherwise the app exits.
		/// </summary>
		public bool Restart()
		{
			// get self
			string appPath = Assembly.GetEntryAssembly().Location;

			// prepare process start
			ProcessStartInfo procStart = new System.Diagnostics.ProcessStartInfo(appPath);
			procStart.Verb = "runas"; // elevate

			// leave the collective
			bool shouldResume = IsRunning;
			Stop();
			SingleInstance.Singleton.Exit();

			bool backIn;
			try
			{
				Process.Start(procStart);

				_trayIcon.Visible = false;
				Exit();
			}
			catch (Exception ex)
			{
				backIn = SingleInstance.Singleton.Enter();
				if ((backIn) && (shouldResume))
					Start();

				Logger.LogException("Restart failed", ex);
				MessageBox.Show(Strings.ErrorRestartFailed + ex.Message, Strings.AppTitle,
					MessageBoxButton.OK, MessageBoxImage.Hand);

				if (!backIn)
					Exit();

				return false;
			}

			return true;
		}


		#region session lock/connect
		/// <summary>
		/// Disconnect, logoff and lock suspend the host, and unlock resumes it. A console or remote
		/// connect resumes it only if the session is not locked, so connecting to a locked session
		/// waits for the unlock. Logon and all other reasons change nothing.
		/// </summary>
		private void OnSessionStateChanged(object sender, SessionSwitchEventArgs e)
		{
			switch (e.Reason)
			{
				case SessionSwitchReason.ConsoleDisconnect:
				case SessionSwitchReason.RemoteDisconnect:
				case SessionSwitchReason.SessionLogoff:
				case SessionSwitchReason.SessionLock:
					{
						Suspend();
						break;
					}
				case SessionSwitchReason.SessionUnlock:
					{
						Resume();
						break;
					}
				case SessionSwitchReason.ConsoleConnect:
				case SessionSwitchReason.RemoteConnect:
					{
						if (!Win32.IsSessionLocked())
							Resume();
						break;
					}
				case SessionSwitchReason.SessionLogon:
					{
						break;
					}
				default:
					return;
			}
		}
		#endregion

		#region tray icon
		/// <summary>
		/// Menu items are stored in _menuItems under names that are also resource keys in Strings;
		/// SetLanguage relabels them by those keys. The status and start/stop texts are replaced
		/// each time the menu opens.
		/// </summary>
		public void InitTrayIcon()
		{
			var isAdmin = Utils.IsAdmin;

			_trayIcon = new NotifyIcon() {
				ContextMenuStrip = new ContextMenuStrip(),
				Icon = new Icon(typeof(CalrorexWindowsFramework), "Resources.CALROREXMain.ico"),
                Text = string.Format("{0} ({1})", Strings.AppTitle, isAdmin ? Strings.TokenAdmin : Strings.TokenUser),
				Visible = true,
			};
			_trayIcon.MouseUp += OnTrayIconMouseUp;
			_trayIcon.ContextMenuStrip.Opening += OnTrayIconMenuOpening;
			
			// create dynamic menu items
			_menuItems["MenuStatus"] = new ToolStripMenuItem("") { Enabled = false };
			_menuItems["MenuStartStop"] = new ToolStripMenuItem("", null, OnStartStopService);
			_menuItems["MenuConfigure"] = new ToolStripMenuItem(Strings.MenuConfigure, null, OnconfigureService);
			_menuItems["MenuDiagnose"] = new ToolStripMenuItem(Strings.MenuDiagnose, null, OnDiagnoseService);
			_menuItems["MenuExit"] = new ToolStripMenuItem(Strings.MenuExit, null, OnExit);

			_trayIcon.ContextMenuStrip.Renderer = new NoDisabledHighlightRenderer();
			_trayIcon.ContextMenuStrip.Items.Add(_menuItems["MenuStatus"]);
			_trayIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
			_trayIcon.ContextMenuStrip.Items.Add(_menuItems["MenuStartStop"]);
			_trayIcon.ContextMenuStrip.Items.Add(_menuItems["MenuConfigure"]);
			_trayIcon.ContextMenuStrip.Items.Add(_menuItems["MenuDiagnose"]);

			// The elevate item appears only for a non-admin user, on Windows major version 6 or
			// later, and when AllowElevation is set.
			if (!isAdmin && Environment.OSVersion.Version.Major >= 6 && IsElevationAllowed) // Vista and up
			{
				_trayIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
				var img = Utils.ExtractEmbeddedResource(@"Resources\UAC.png");
				try
				{
					// new Bitmap copies the decoded image, so the source image and the stream can
					// be disposed while the menu keeps its own copy.
					using (var src = Image.FromStream(img))
						_menuItems["MenuElevate"] = new ToolStripMenuItem("", new Bitmap(src), OnRestartAsAdmin);
					_trayIcon.ContextMenuStrip.Items.Add(_menuItems["MenuElevate"]);
				}
				finally
				{
					if (img != null) img.Dispose();
				}
			}

			_trayIcon.ContextMenuStrip.Items.Add(new ToolStripSeparator());
			_trayIcon.ContextMenuStrip.Items.Add(_menuItems["MenuExit"]);
		}


		/// <summary>
		/// Sets the culture of the current thread and of the WPF localization dictionary, then
		/// reloads each menu item's text from the Strings resources by its dictionary key.
		/// </summary>
		void SetLanguage(CultureInfo lang)
		{
			Thread.CurrentThread.CurrentUICulture = lang;
			LocalizeDictionary.Instance.Culture = lang;

			// update menu items
			Type t = typeof(Strings);
			ResourceManager rm = new ResourceManager(t.FullName, t.Assembly);
			foreach (var menuItem in _menuItems)
            {
                menuItem.Value.Text = rm.GetString( menuItem.Key );
            }
            rm.ReleaseAllResources();

			_trayIcon.Text = string.Format("{0} ({1})", Strings.AppTitle, (Utils.IsAdmin ? Strings.TokenAdmin : Strings.TokenUser));
		}


		/// <summary>
		/// Only hides the tray icon; unlike Exit it neither stops the host nor shuts the
		/// application down.
		/// </summary>
		public void ShutDown()
		{
			_trayIcon.Visible = false;
		}


		#region tray icon event handlers
		private void OnTrayIconMouseUp(object sender, MouseEventArgs e)
		{
			// show context menu when clicked
			if (e.Button == MouseButtons.Left)
			{
				// NotifyIcon opens its menu on a right click by itself; here its non-public
				// ShowContextMenu method is called through reflection so a left click opens it
				// too.
				MethodInfo mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.Instance | BindingFlags.NonPublic);
				mi.Invoke(_trayIcon, null);
			}
		}


		private void OnconfigureService(object sender, EventArgs e)
		{
			Configure();
		}


		private void OnTrayIconMenuOpening(object sender, CancelEventArgs e)
		{
			// Cancelling the opening while the settings dialog is open keeps menu actions from
			// running beside it; the status and start/stop labels are refreshed on every opening.
			e.Cancel = _settingsOpen;
			_menuItems["MenuStatus"].Text = State;
			_menuItems["MenuStartStop"].Text = IsRunning
				? Strings.MenuStopService : Strings.MenuStartService;
		}


		private void OnStartStopService(object sender, EventArgs e)
		{
			if (IsRunning) Stop(); else Start();
		}


		private void OnDiagnoseService(object sender, EventArgs e)
		{
			Diagnose();
		}


		private void OnRestartAsAdmin(object sender, EventArgs e)
		{
			Restart();
		}


		private void OnExit(object sender, EventArgs e)
		{
			Exit();
		}
		#endregion
		#endregion

		#region properties
		/// <summary>
		/// Running is defined solely by the host reporting a port above zero.
		/// </summary>
		public bool IsRunning
		{
			get { return (_serviceHost.ServicePort > 0); }
		}

		public bool IsElevationAllowed
		{
			get { return Settings.Default.AllowElevation; }
		}

		public string State
		{
			get
			{
				if (!IsRunning)
					return Strings.ServiceStatusStopped;

				return string.Format(Strings.ServiceStatusRunning, _serviceHost.ServicePort);
			}
		}
		#endregion


		#region fields
		DymoWcfHost _serviceHost;
		ICalrorexPlatformFramework _framework;
		NotifyIcon _trayIcon;
		Dictionary<string, ToolStripMenuItem> _menuItems = new Dictionary<string, ToolStripMenuItem>();
		bool _settingsOpen;
		#endregion

	}

	#region Win32 API
	/// <summary>
	/// Both allocating helpers here return AllocHGlobal memory that the caller owns and must free.
	/// </summary>
	static class Win32
	{
		#region Win32 API declarations
		[DllImport("Kernel32.dll")]
		internal static extern uint GetLastError();

		[DllImport("Kernel32.dll")]
		internal static extern void RtlZeroMemory(IntPtr dest, uint size);

		[DllImport("Kernel32.dll")]
		internal static extern uint WTSGetActiveConsoleSessionId();

		[DllImport("wtsapi32.dll")]
		internal static extern int WTSQueryUserToken(uint sessionID, out IntPtr token);

		[DllImport("kernel32")]
		internal static extern uint GetPrivateProfileString(string section, string key,
			string def, System.Text.StringBuilder retVal, int size, string filePath);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		internal static extern uint GetPrivateProfileSectionNames(
			IntPtr retVal, uint nSize, string lpFileName);

		[DllImport("wtsapi32.dll")]
		internal static extern bool WTSRegisterSessionNotification(IntPtr hWnd, int dwFlags);

		[DllImport("wtsapi32.dll")]
		internal static extern bool WTSUnRegisterSessionNotification(IntPtr hWnd);

		[DllImport("Wtsapi32.dll", CharSet = CharSet.Unicode)]
		public static extern bool WTSQuerySessionInformation(IntPtr hServer, int sessionId, WTS_INFO_CLASS wtsInfoClass, out IntPtr ppBuffer, out uint pBytesReturned);

		[DllImport("wtsapi32.dll")]
		internal static extern void WTSFreeMemory(IntPtr memory);
		#endregion

		#region Win32 API structures
		/// <summary>
		/// Layout for WTSSessionInfoEx results; Level says what Data holds, and only level 1 is
		/// modeled.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct WTSINFOEX
		{
			public UInt32 Level;
			public WTSINFOEX_LEVEL1 Data;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
		internal struct WTSINFOEX_LEVEL1
		{
			public UInt32 SessionId;
			WTS_CONNECTSTATE_CLASS SessionState;
			public WTS_SESSIONSTATE_FLAGS SessionFlags;
			/// <summary>
			/// Each string field is sized to its maximum length plus a terminator, using the length
			/// constants below.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = WINSTATIONNAME_LENGTH + 1)]
			public string WinStationName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = USERNAME_LENGTH + 1)]
			public string UserName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = DOMAIN_LENGTH + 1)]
			public string DomainName;
			public Int64 LogonTime;
			public Int64 ConnectTime;
			public Int64 DisconnectTime;
			public Int64 LastInputTime;
			public Int64 CurrentTime;
			public UInt32 IncomingBytes;
			public UInt32 OutgoingBytes;
			public UInt32 IncomingFrames;
			public UInt32 OutgoingFrames;
			public UInt32 IncomingCompressedBytes;
			public UInt32 OutgoingCompressedBytes;
		}
		#endregion

		#region socket declarations, not yet in .Net framework
		private const int WINSTATIONNAME_LENGTH = 32;
		private const int DOMAIN_LENGTH = 17;
		private const int USERNAME_LENGTH = 20;
		private const int CLIENTNAME_LENGTH = 20;
		private const int CLIENTADDRESS_LENGTH = 30;

		[StructLayout(LayoutKind.Sequential)]
		internal struct sockaddr
		{
			public short sa_family;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)]
			private char[] sa_data;
		}

		/// <summary>
		/// The field sizes add up to 128 bytes: 2 + 6 + 8 + 112.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct SOCKADDR_STORAGE
		{
			public short sa_family;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
			public byte[] __ss_pad1;
			public Int64 __ss_align;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 128 - 8 - 8)]
			public byte[] __ss_pad2;
		}

		/// <summary>
		/// Copies the endpoint's serialized socket address into unmanaged memory; an IPv4 endpoint,
		/// for example, serializes to 16 bytes.
		/// </summary>
		internal static IntPtr MakeSockAddr(System.Net.IPEndPoint endpoint)
		{
			byte[] saddr = endpoint.Serialize().ToArray();
			IntPtr addr = Marshal.AllocHGlobal(saddr.Length);
			Marshal.Copy(saddr, 0, addr, saddr.Length);
			return addr;
		}


		internal static IntPtr MakeHash(byte[] hash)
		{
			IntPtr addr = Marshal.AllocHGlobal(hash.Length);
			Marshal.Copy(hash, 0, addr, hash.Length);
			return addr;
		}


		/// <summary>
		/// Extension that copies the address byte by byte through its indexer, up to Size.
		/// </summary>
		internal static byte[] ToArray(this System.Net.SocketAddress addr)
		{
			byte[] aa = new byte[addr.Size];
			for (int k = 0; k < aa.Length; k++)
				aa[k] = addr[k];

			return aa;
		}
		#endregion



		#region utility functions
		/// <summary>
		/// Wraps the active console session's user token in an owning handle. If there is no
		/// console session (0xFFFFFFFF) or the query fails, it returns a non-owning handle around
		/// zero, which reports IsInvalid.
		/// </summary>
		internal static System.Runtime.InteropServices.SafeHandle GetActiveUserToken()
		{
			IntPtr token = IntPtr.Zero;

			// Obtain the currently active session id; every logged on user
			// in the system has a unique session id
			uint dwSessionID = WTSGetActiveConsoleSessionId();

			if ((dwSessionID != 0xFFFFFFFF) && (WTSQueryUserToken(dwSessionID, out token) != 0))
				return new Microsoft.Win32.SafeHandles.SafeFileHandle(token, true);
			
			return new Microsoft.Win32.SafeHandles.SafeFileHandle(IntPtr.Zero, false);
		}


		/// <summary>
		/// Queries the current session on the local server (session -1, zero server handle). The
		/// struct is copied out before the buffer is freed. It counts as locked only when the data
		/// is level 1 and its flags equal the lock flag; a failed query counts as unlocked.
		/// </summary>
		internal static bool IsSessionLocked()
		{
			IntPtr buffer = IntPtr.Zero;
			uint retLength = 0;

			if (WTSQuerySessionInformation(IntPtr.Zero, -1 /*session*/, WTS_INFO_CLASS.WTSSessionInfoEx,
				out buffer, out retLength))
			{
				WTSINFOEX info = (WTSINFOEX)Marshal.PtrToStructure(buffer, typeof(WTSINFOEX));
				WTSFreeMemory(buffer);

				if ((info.Level == 1 /* INFOLEVEL_ASIC */) &&
					(info.Data.SessionFlags == WTS_SESSIONSTATE_FLAGS.WTS_SESSIONSTATE_LOCK ))
				{
					return true;
				}
			}

			return false;
		}
		#endregion
	}
	#endregion
}
