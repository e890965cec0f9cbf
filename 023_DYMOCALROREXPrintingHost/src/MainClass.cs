/*
 * Runs the service host as a menu-bar application. Main initializes Cocoa, logging and the
 * application delegate. At launch the delegate builds the platform framework and _serviceHost
 * around it. It then either handles an install or uninstall switch and exits, or starts the
 * service and builds the status-bar menu. The menu drives start and stop, the configuration dialog
 * and a diagnostic check, and its item titles are refreshed by position. Keychain adds or removes
 * a trusted root certificate by running the macOS security tool.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Globalization;
using System.Threading;
using DYMO.CALROREX.Printing.Service;
using Mono.Security.Authenticode;

using MonoMac.AppKit;
using MonoMac.CoreGraphics;
using MonoMac.Foundation;
using MonoMac.ObjCRuntime;
using WebAddinDll;

namespace DYMO.CALROREX.Printing.Host
{
    static class MainClass
    {
        static void Main(string[] args)
        {
            NSApplication.Init();

            // Logging is set up before the delegate runs, so errors during launch can be logged.
            Logger.Setup(Settings.LogLocation);

            // The Accessory policy keeps the app out of the Dock, so it is reached only through
            // its status-bar item.
            NSApplication.SharedApplication.ActivationPolicy = NSApplicationActivationPolicy.Accessory;
            NSApplication app = NSApplication.SharedApplication;
            app.Delegate = new AppDelegate();
            app.Run();
        }
    }

    public class AppDelegate : NSApplicationDelegate
    {
        #region Private members

        ICalrorexPlatformFramework _framework;
        DymoWcfHost _serviceHost;

        NSStatusItem _statusItem;

        #endregion

        #region Application delegate methods

        public AppDelegate()
            : base()
        {
        }

        public override void DidFinishLaunching(NSNotification notification)
        {
            // Constructing the framework loads the native library and throws if that fails, before
            // any host is created.
            _framework = new CalrorexOSXFramework();
            _serviceHost = new DymoWcfHost(_framework);

            // The install, uninstall and reinstall switches are handled without starting the
            // service or showing the menu, and the app terminates afterwards.
            if (ProcessCmdLineParams())
            {
                Exit();
                return;
            }

            // IsAutoStarted is always true on this platform, so a disabled AutoStart setting
            // always ends launch here with an exception.
            if (!Settings.Default.AutoStart && _framework.IsAutoStarted)
            {
                throw new OperationCanceledException("Autostart is disabled. Exiting...");
            }

            Start();
            // The tray icon must exist before SetLanguage and UpdateMenuItems run, because they
            // change titles on its menu.
            InitTrayIcon();
            SetLanguage(Settings.Default.LanguageInfo);
            UpdateMenuItems();
        }

        /// <summary>
        /// Arguments are trimmed and lower-cased, so /I matches /i. The checks run in the order /i,
        /// /u, /x, and the first match wins; /x runs cleanup and then setup. Returns whether a
        /// switch was handled.
        /// </summary>
        bool ProcessCmdLineParams()
        {
            var cmdLine = Environment.GetCommandLineArgs().Select(p => p.Trim().ToLower());

            if (cmdLine.Contains("/i"))
            {
                Setup();
                return true;
            }
            else if (cmdLine.Contains("/u"))
            {
                Cleanup();
                return true;
            }
            if (cmdLine.Contains("/x"))
            {
                Cleanup();
                Setup();
                return true;
            }

            return false;
        }

        public override void WillTerminate(NSNotification notification)
        {
            Stop();
        }

        #endregion

        #region Public service methods

        /// <summary>
        /// Setup and Cleanup cover the whole StartPort..EndPort range, at the same loopback address
        /// and service path that Start and Diagnose use.
        /// </summary>
        public bool Setup()
        {
            return _serviceHost.SetupHost("127.0.0.1", "/DYMO/CALROREX/Printing", Settings.StartPort, Settings.EndPort);
        }

        public bool Cleanup()
        {
            return _serviceHost.CleanupHost("127.0.0.1", "/DYMO/CALROREX/Printing", Settings.StartPort, Settings.EndPort);
        }

        /// <summary>
        /// A forced port is used only if it lies within StartPort..EndPort; otherwise the host
        /// chooses from the whole range. A failure is logged, shown in a localized message and
        /// reported as false, and the app keeps running with the service stopped.
        /// </summary>
        public bool Start()
        {
            try
            {
                if (Settings.Default.ForcePort &&
                    Settings.Default.PortNumber >= Settings.StartPort &&
                    Settings.Default.PortNumber <= Settings.EndPort)
                {
                    _serviceHost.StartHost("127.0.0.1", "/DYMO/CALROREX/Printing", Settings.Default.PortNumber);
                }
                else
                {
                    _serviceHost.StartHost("127.0.0.1", "/DYMO/CALROREX/Printing", Settings.StartPort, Settings.EndPort);
                }
                
            }
            catch (Exception ex)
            {
                Logger.LogException("Service start failed", ex);
                
                Utils.ShowMessage(StringsMac.LocalizedString("AppTitle"),
                    String.Format(StringsMac.LocalizedString("ErrorServiceStart"), ex.Message));

                return false;
            }

            return true;
        }

        public bool Stop()
        {
            _serviceHost.StopHost();
            return true;
        }

        /// <summary>
        /// Edits a clone of the settings in a modal dialog, and return code 0 (Cancel) discards it.
        /// After OK, the language is reapplied if it changed. The service restarts only if it is
        /// running and either a forced port differs from the current ServicePort, or forcing was
        /// turned off while the host runs on a port other than StartPort. For example, unchecking
        /// forcing while running on StartPort+2 restarts the service, but the same change while on
        /// StartPort does not.
        /// </summary>
        public bool Configure()
        {
            var newSettings = Settings.Default.Clone();
            var wnd = new ConfigurationWindowController(newSettings);
            var result = NSApplication.SharedApplication.RunModalForWindow(wnd.Window);
            if (result == 0)
            {
                return false;
            }

            var setLang = Settings.Default.Language != newSettings.Language;
            if (setLang)
            {
                SetLanguage(newSettings.LanguageInfo);
            }

            var restart = IsRunning &&
                (
                    (newSettings.ForcePort && _serviceHost.ServicePort != newSettings.PortNumber) ||
                    (Settings.Default.ForcePort && !newSettings.ForcePort && !(_serviceHost.ServicePort == Settings.StartPort))
                );

            // Stop comes before the merge and Start after the save, so Start reads the new port
            // settings from Settings.Default.
            if (restart)
            {
                Stop();
            }

            Settings.Default.Merge(newSettings);
            Settings.Default.Save();

            if (restart)
            {
                Start();
            }

            UpdateMenuItems();

            return true;
        }

        /// <summary>
        /// Asks the host which port in the range answers and shows it in an OK/Cancel alert. OK
        /// opens the service's /Check URL, using https when the host uses SSL, and a failure to
        /// open it is ignored. Validation errors are shown as a message and return false.
        /// </summary>
        public bool Diagnose()
        {
            try
            {
                int runningPort = _serviceHost.ValidateService("127.0.0.1", "/DYMO/CALROREX/Printing", Settings.StartPort, Settings.EndPort);

                var txt = String.Format(StringsMac.LocalizedString("ServiceCheckOkText"), runningPort.ToString());

                using (var msgBox = NSAlert.WithMessage(
                    StringsMac.LocalizedString("AppTitle"),
                    StringsMac.LocalizedString("SettingsOK"),
                    StringsMac.LocalizedString("SettingsCancel"),
                    null, txt))
                {
                    var rslt = msgBox.RunModal();
                    if ((int)NSAlertType.DefaultReturn == rslt)
                    {
                        try
                        {
                            Process.Start(String.Format("{0}://{1}:{2}{3}/Check",
                                (_serviceHost.IsUseSSL ? "https" : "http"),
                                "127.0.0.1", runningPort, "/DYMO/CALROREX/Printing"));
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Utils.ShowMessage(StringsMac.LocalizedString("AppTitle"), ex.Message);
                return false;
            }
        }

        #endregion

        #region Tray icon handling

        /// <summary>
        /// Menu positions are fixed and used by index elsewhere: 0 status text, 1 separator, 2
        /// start/stop, 3 configure, 4 diagnose, 5 separator, 6 exit. Items 0 and 2 start empty and
        /// get their titles from UpdateMenuItems.
        /// </summary>
        void InitTrayIcon()
        {
            _statusItem = NSStatusBar.SystemStatusBar.CreateStatusItem(30);
            _statusItem.Image = NSImage.ImageNamed("CALROREXMain");
            _statusItem.HighlightMode = true;

            var menu = new NSMenu();
            menu.AddItem(new NSMenuItem(string.Empty));
            menu.AddItem(NSMenuItem.SeparatorItem);
            menu.AddItem(new NSMenuItem(string.Empty, (s, e) => StartStopService()));
            menu.AddItem(new NSMenuItem(StringsMac.LocalizedString("MenuConfigure"), (s, e) => Configure()));
            menu.AddItem(new NSMenuItem(StringsMac.LocalizedString("MenuDiagnose"), (s, e) => Diagnose()));
            menu.AddItem(NSMenuItem.SeparatorItem);

            menu.AddItem(new NSMenuItem(StringsMac.LocalizedString("MenuExit"), (s, e) => Exit()));

            _statusItem.Menu = menu;
        }

        /// <summary>
        /// Changing the thread's UI culture makes StringsMac read the matching resources; the fixed
        /// titles at indexes 3, 4 and 6 are then read again.
        /// </summary>
        void SetLanguage(CultureInfo lang)
        {
            Thread.CurrentThread.CurrentUICulture = lang;
            _statusItem.Menu.ItemAt(3).Title = StringsMac.LocalizedString("MenuConfigure");
            _statusItem.Menu.ItemAt(4).Title = StringsMac.LocalizedString("MenuDiagnose");
            _statusItem.Menu.ItemAt(6).Title = StringsMac.LocalizedString("MenuExit");
        }

        /// <summary>
        /// Refreshes the two items whose text depends on whether the host is running.
        /// </summary>
        void UpdateMenuItems()
        {
            _statusItem.Menu.ItemAt(0).Title = State;
            _statusItem.Menu.ItemAt(2).Title = IsRunning ? StringsMac.LocalizedString("MenuStopService") : StringsMac.LocalizedString("MenuStartService");
        }

        public void StartStopService()
        {
            if (IsRunning)
            {
                Stop();
            }
            else
            {
                Start();
            }

            UpdateMenuItems();
        }

        public void Exit()
        {
            NSApplication.SharedApplication.Terminate(this);
        }

        /// <summary>
        /// Treats a positive ServicePort from the host as meaning the service is running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _serviceHost.ServicePort > 0;
            }
        }

        public bool IsElevationAllowed
        {
            get
            {
                return Settings.Default.AllowElevation;
            }
        }

        /// <summary>
        /// Status line for menu item 0, with the running port inserted into the localized text.
        /// </summary>
        public string State
        {
            get
            {
                return IsRunning ? String.Format(StringsMac.LocalizedString("ServiceStatusRunning"), _serviceHost.ServicePort) :
                    StringsMac.LocalizedString("ServiceStatusStopped");
            }
        }

        #endregion
    }

    /// <summary>
    /// Changes the System keychain by running the security command-line tool and waiting for it to
    /// finish.
    /// </summary>
    class Keychain
    {
        static internal void AddCertificate(X509Certificate2 rootCert)
        {
            // A GUID in N format gives a unique temporary file name, and CreateNew fails rather
            // than overwrite an existing file.
            var rootCertFullPath = Path.Combine(Path.GetTempPath(), "dymolocal" + Guid.NewGuid().ToString("N"));
            try
            {
                var certData = rootCert.Export(X509ContentType.Cert);
                using (var certStream = new FileStream(rootCertFullPath, FileMode.CreateNew, FileAccess.Write))
                {
                    certStream.Write(certData, 0, certData.Length);
                }
                var command = "security";
                // add-trusted-cert with -r trustRoot records the certificate as a trusted root in
                // the System keychain.
                var args = String.Format("add-trusted-cert -d -r trustRoot -k /Library/Keychains/System.keychain \"{0}\"", rootCertFullPath);
                var securityUpdate = new Process();
                securityUpdate.StartInfo.FileName = command;
                securityUpdate.StartInfo.Arguments = args;
                Console.WriteLine("Add certificate to keychain ({0} {1})", command, args);
                securityUpdate.Start();
                securityUpdate.WaitForExit();
            }
            finally
            {
                // The temporary certificate file is removed whether or not the command ran, and
                // delete errors are ignored so they cannot hide an earlier exception.
                try
                {
                    if (File.Exists(rootCertFullPath))
                    {
                        File.Delete(rootCertFullPath);
                    }
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Deletes a certificate from the System keychain by its common name (-c).
        /// </summary>
        static internal void RemoveCertificate(string certName)
        {
            var command = "security";
            var args = String.Format("delete-certificate -c \"{0}\" /Library/Keychains/System.keychain", certName);
            var securityDelete = new Process();
            securityDelete.StartInfo.FileName = command;
            securityDelete.StartInfo.Arguments = args;
            Console.WriteLine("Remove certificate from keychain ({0} {1})", command, args);
            securityDelete.Start();
            securityDelete.WaitForExit();
        }
    }
}
