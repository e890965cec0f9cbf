/*
 * Holds the process-wide state and startup path of the WPF label application as static members.
 * Run stores the parsed command line and splash screen, checks for printers and a writable
 * documents folder, then builds the Application from XAML and runs its dispatcher loop. Folder and
 * file path properties derive their values from the documents folder, local app data or user
 * settings, and several of them create the folder they return. Logging, fatal error handling and
 * LogFilePath all read _commandLineParams, so Run or the CommandLineParams setter must have set it
 * before they are used. Two helpers pass a Unicode string between processes through a named
 * shared-memory mapping and a window message.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using System.Windows.Threading;
using DYMO.Common;
using DYMO.CALROREX.Properties;
using DYMO.CALROREX.Runtime;
using Size = System.Windows.Size;

namespace DYMO.CALROREX
{
     public static class App
     {
		 /// <summary>
		 /// Created but not started here; no member of this class starts or reads it.
		 /// </summary>
		 public static Stopwatch StartupWatch = new Stopwatch();

		/// <summary>
		/// Pack URI prefix built from the assembly's short name, for example "/DYMO.CALROREX;component/".
		/// </summary>
		private static readonly string _resourcePrefix = string.Format("/{0};component/", Assembly.GetAssembly(typeof(App)).GetName().Name);
		internal static string ResourcePrefix
		{
			get
			{
				return _resourcePrefix;
			}
		}

		/// <summary>
		/// GetResourceStream holds this lock, so concurrent callers reach
		/// Application.GetResourceStream one at a time.
		/// </summary>
		private static readonly object _getResourceStreamLock = new object();
		/// <summary>
		/// Appends relativePath directly to the pack prefix, so "Resources/Telephone.BMP" becomes
		/// "/&lt;assembly name&gt;;component/Resources/Telephone.BMP"; a path that starts with a
		/// slash would produce a double slash.
		/// </summary>
		public static StreamResourceInfo GetResourceStream(string relativePath)
		{
			lock (_getResourceStreamLock)
			{
				return System.Windows.Application.GetResourceStream(
					new Uri(_resourcePrefix + relativePath, UriKind.Relative));
			}
		}

          /// <summary>
          /// The setter lets code supply parameters without going through Run, which also assigns
          /// this field.
          /// </summary>
          public static CommandLineParams CommandLineParams
          {
               get { return _commandLineParams; }
               set { _commandLineParams = value; }
          }

          /// <summary>
          /// Same value as Win32.WM_USER; WriteSharedMemoryData sends WM_USER + 100, which is 1124.
          /// </summary>
          public const int WM_USER = 1024;
          /// <summary>
          /// Name of the mapping used by both shared-memory helpers; CreateFileMapping opens the
          /// existing object when the name is already in use, which is how the writer and the
          /// reader meet.
          /// </summary>
          public const string SharedFile = "CALROREX8MAP01";
          private static CommandLineParams _commandLineParams;
          private static SplashScreen _splashScreen;
          /// <summary>
          /// These three paths are computed on first access and never reset, so a later change to
          /// Settings.Default.LabelFilesFolder does not move the two that derive from LabelsFolder.
          /// </summary>
          private static string _savedLabelsFolder;
          private static string _printedLabelsMruFileName;
          private static string _savedLabelsMruFileName;
          /// <summary>
          /// Stays Guid.Empty until SetupLogging assigns a new value.
          /// </summary>
          public static Guid _traceActivityId;
          
          /// <summary>
          /// Assigned only in Run after the printer and documents checks pass; it stays null if Run
          /// returned early or failed.
          /// </summary>
          private static Application _app;
          /// <summary>
          /// Set by HandleFatalException and never cleared.
          /// </summary>
          private static bool _isFatalError;

          public static bool IsFatalError
          {
               get { return _isFatalError; }
          }

          public static SplashScreen SplashScreen
          {
               get { return _splashScreen; }
          }

          /// <summary>
          /// Return the Application file path
          /// </summary>
          public static string AppPath
          {
               // This is the path of the process executable, not of this assembly, unlike the
               // assembly location that CustomLabelsXmlPath uses.
               get { return Process.GetCurrentProcess().MainModule.FileName; }
          }

          /// <summary>
          /// Return the application folder
          /// </summary>
          public static string AppFolder
          {
               get { return Path.GetDirectoryName(AppPath); }
          }

          /// <summary>
          /// Return the full path of application settings folder in Local App Data
          /// </summary>
          public static string AppSettingsFolder
          {
               // Use LocalApplicationData instead of ApplicationData because on XP it points to the same folder,
               // on Vista to a Local (non roaming) folder that is more suitable for non-roaming applictions
               get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"DYMO\CALROREX8"); }
          }

          /// <summary>
          /// Return the full path of "My Documents\DYMO Label" folder
          /// </summary>
          public static string DocumentsFolder
          {
               // Only builds the path; the folder is not created here.
               get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"DYMO Label"); }
          }

          /// <summary>
          /// Return the full path of the "My Documents\DYMO Label\Labels" folder
          /// </summary>
          public static string LabelsFolder
          {
               get
               {
                    // A non-empty user setting replaces the default Documents\DYMO Label\Labels
                    // location.
                    if (!string.IsNullOrEmpty(Settings.Default.LabelFilesFolder))
                    {
                         return Settings.Default.LabelFilesFolder;
                    }
                    return Path.Combine(DocumentsFolder, @"Labels");
               }
          }

          /// <summary>
          /// Return the folder where the user keeps the address books ("My Documents\DYMO Label\Address Books" by default)
          /// </summary>
          public static string AddressBookFolder
          {
               get
               {
                    if (!string.IsNullOrEmpty(Settings.Default.AddressBookFilesFolder))
                    {
                         return Settings.Default.AddressBookFilesFolder;
                    }
                    return Path.Combine(DocumentsFolder, @"Address Books");
               }
          }

          /// <summary>
          /// Return the folder where printed label history is stored
          /// </summary>
          public static string PrintedLabelsMruFolder
          {
               get
               {
                    // EnsureFolderExists swallows errors, so this path is returned even when the
                    // folder could not be created.
                    return EnsureFolderExists(Path.Combine(LabelsFolder, @"Printed Labels"));
               }
          }

          /// <summary>
          /// Return the folder where label templates are stored by default
          /// </summary>
          public static string LabelTemplatesFolder
          {
               get
               {
                    return EnsureFolderExists(Path.Combine(LabelsFolder, @"Layouts"));
               }
          }

          public static string LabelTemplatesXmlPath
          {
               // Reading this creates the Layouts folder as a side effect, but not the XML file
               // itself.
               get { return Path.Combine(LabelTemplatesFolder, @"LabelTemplates.xml"); }
          }

          public static string RecentTemplatesFolder
          {
               get
               {
                    // Nested under Layouts, so reading this creates both levels.
                    return EnsureFolderExists(Path.Combine(LabelTemplatesFolder, @"Recent Layouts"));
               }
          }

          public static string RecentTemplatesXmlPath
          {
               get { return Path.Combine(RecentTemplatesFolder, @"RecentTemplates.xml"); }
          }

          public static string StoredLabelsFolder
          {
               get
               {
                    return EnsureFolderExists(Path.Combine(LabelsFolder, @"AutoSave"));
               }
          }

          public static string LogFilePath
          {
               get
               {
                    string folder = AppSettingsFolder;
                    // Unlike EnsureFolderExists, any failure here propagates to the caller.
                    Directory.CreateDirectory(folder);
                    // An initialize-only run writes to a separate file, so it does not rotate or
                    // append to the normal log. This throws if _commandLineParams is still null.
                    return Path.Combine(folder, _commandLineParams.IsInitializingOnly ? @"CALROREX8Init.log.xml" : @"CALROREX8.log.xml");
               }
          }

          /// <summary>
          /// Return the path to the custom labels xml: the file in "My Documents" if it exists,
          /// otherwise the path in the installation folder
          /// </summary>
          public static string CustomLabelsXmlPath
          {
               get
               {
                    string folder = DocumentsFolder;
                    // Ensures the documents folder exists even when the file is then taken from
                    // the installation folder.
                    Directory.CreateDirectory(folder);
                    string xmlPath = Path.Combine(folder, @"CustomLabels.xml");
                    if (File.Exists(xmlPath))
                    {
                         return xmlPath;
                    }
                    // The fallback path is returned whether or not a file exists there.
                    folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    xmlPath = Path.Combine(folder, @"CustomLabels.xml");
                    return xmlPath;
               }
          }

          /// <summary>
          /// Return the folder where to save the Automatically saved labels
          /// </summary>
          public static string SavedLabelsFolder
          {
               get
               {
                    if (string.IsNullOrEmpty(_savedLabelsFolder))
                    {
                         _savedLabelsFolder = StoredLabelsFolder;
                         // StoredLabelsFolder has already tried to create the folder and ignored
                         // errors; this call throws if creation still fails.
                         Directory.CreateDirectory(_savedLabelsFolder);
                    }
                    return _savedLabelsFolder;
               }
          }

          public static string PrintedLabelsMruFileName
          {
               get
               {
                    if (string.IsNullOrEmpty(_printedLabelsMruFileName))
                    {
                         // The Printed Labels folder is created only on this first call; later
                         // calls return the cached path.
                         _printedLabelsMruFileName = Path.Combine(PrintedLabelsMruFolder, "PrintedLabels.xml");
                    }
                    return _printedLabelsMruFileName;
               }
          }

          public static string SavedLabelsMruFileName
          {
               get
               {
                    if (string.IsNullOrEmpty(_savedLabelsMruFileName))
                    {
                         string folder = AppSettingsFolder;
                         Directory.CreateDirectory(folder);
                         // Stored under local app data rather than the labels folder, so a custom
                         // LabelFilesFolder does not move it.
                         _savedLabelsMruFileName = Path.Combine(folder, "SavedLabels.xml");
                    }
                    return _savedLabelsMruFileName;
               }
          }

          /// <summary>
          /// Return true if the "My Documents" folder is accessible.
          /// When installed under a non admin account, on PCs under a managed domain (such as VPC's for MAC)
          /// the MyDocuments folder cannot be accessed (not even with UAC enabled).
          /// </summary>
          public static bool IsMyDocumentsAccessible
          {
               get
               {
                    try
                    {
                         // An existing folder counts as accessible without any write test.
                         if (!Directory.Exists(DocumentsFolder))
                         {
                              DirectoryInfo di = Directory.CreateDirectory(DocumentsFolder);
                              return di.Exists;
                         }
                         return true;
                    }
                    catch (Exception)
                    {
                         // Any exception during the check or the creation reports the folder as
                         // inaccessible.
                         return false;
                    }
               }
          }
          
          public static Guid TraceActivityId
          {
               get {return _traceActivityId; }
          }
          
		/// <summary>
		/// Ignores all exceptions and always returns folderName unchanged, so a missing folder only
		/// shows up when a caller later writes into it.
		/// </summary>
		private static string EnsureFolderExists(string folderName)
		{
			try
			{
				if (!Directory.Exists(folderName))
				{
					Directory.CreateDirectory(folderName);
				}
			}
			catch (Exception)
			{
			}
			return folderName;
		}

          public static void SetupLogging()
          {
               TraceListenerCollection listeners = Trace.Listeners;

               // Logging is set up when the "Default" listener is registered, or always in
               // initialize-only mode; a normal run without that listener gets no log file.
               if (listeners["Default"] == null && !_commandLineParams.IsInitializingOnly)
               {
                    return;
               }

               _traceActivityId = Guid.NewGuid();
               // Each trace call is flushed immediately, so the log stays complete if the process
               // ends abruptly.
               Trace.AutoFlush = true;
               string logFileName = LogFilePath;
               // Rotation runs before the file listener is added, while this process has not yet
               // opened the file.
               RotateLog(logFileName);
               listeners.Add(new XmlWriterTraceListener(logFileName)
                                  {
                                       Name = _commandLineParams.IsInitializingOnly ? @"CALROREX8Init.log" : @"CALROREX8.log",
                                       TraceOutputOptions = TraceOptions.DateTime | TraceOptions.ProcessId | TraceOptions.ThreadId
                                  });
               Trace.CorrelationManager.ActivityId = TraceActivityId;
               Trace.TraceInformation("Starting CALROREX {0}",
                                      Assembly.GetExecutingAssembly().GetName().Version);
          }

          private static void RotateLog(string logFileName)
          {
               try
               {
                    // Only files over 1,000,000 bytes are rotated: a 1.2 MB CALROREX8.log.xml is
                    // copied over any existing CALROREX8.log.xml.1 and then deleted, so at most
                    // one backup is kept.
                    if (File.Exists(logFileName) && new FileInfo(logFileName).Length > 1000000)
                    {
                         File.Copy(logFileName, logFileName + ".1", true);
                         File.Delete(logFileName);
                    }
               }
               catch (Exception e)
               {
                    // The XML listener is not yet attached at this point, so this error reaches
                    // only listeners that are already registered.
                    Trace.TraceError("RotateLog: unable to rotate log '{0}': {1}", logFileName, ExceptionUtils.GetExceptionTraceInfo(e));
               }
          }

          public static Application Application
          {
               get { return _app; }
          }

		 #region Initialization

		 public static void Run(SplashScreen splashScreen, CommandLineParams commandLineParams)
          {
               try
               {
                    Settings.Default.SelectLanguage();
                    _commandLineParams = commandLineParams;
                    _splashScreen = splashScreen;
                    Printers printers = new Printers();
                    // When this is zero, Run returns without creating an Application; outside
                    // initialize-only mode the user is first asked whether to start the network
                    // printer wizard.
                    if (FP.Count<CalrorexPrinter>(printers) == 0)
                    {
                         if (!_commandLineParams.IsInitializingOnly)
                         {
                              MessageBoxResult result = MessageBox.Show(string.Format(Strings.App_NoLocalPrinter, @"DYMO Label"),
                                                                        @"DYMO Label", MessageBoxButton.YesNo, MessageBoxImage.Information);
                              if (result == MessageBoxResult.Yes)
                              {
                                   LaunchNetworkPrinterWizard();
                              }
                         }
                         return;
                    }
                    if (!IsMyDocumentsAccessible)
                    {
                         // Thrown so that the catch below reports it through the same fatal path
                         // as any other startup failure.
                         throw new CalrorexException(string.Format("Could not create '{0}'.\r\nMake sure you have the permissions to write into 'My Documents'", DocumentsFolder), null);
                    }
               }
               catch (Exception e)
               {
                    // Closes the splash screen, shows the error unless in initialize-only mode,
                    // and sets IsFatalError before Run returns.
                    HandleFatalException(e);
                    return;
               }
               // StartupUri makes WPF open MainWindow when Run starts the dispatcher.
               _app = new Application {StartupUri = new Uri("/DYMO.CALROREX;component/MainWindow.xaml", UriKind.Relative)};
               // Attached before Run, so exceptions raised while the main window loads also go to
               // HandleFatalException.
               _app.DispatcherUnhandledException += DispatcherUnhandledException;
               // Applies the App.xaml markup, including its resources, to this instance before the
               // message loop starts.
               System.Windows.Application.LoadComponent(_app, new Uri("/DYMO.CALROREX;component/App.xaml", UriKind.Relative));
               // Blocks until the application shuts down.
               _app.Run();
          }

          private static void Async(Action action)
          {
               // UnsafeQueueUserWorkItem does not flow the caller's execution context to the
               // worker.
               ThreadPool.UnsafeQueueUserWorkItem(_ =>
                    {
                         // An exception escaping a thread-pool callback would end the process, so
                         // everything is caught here; even a failure while tracing is swallowed.
                         try
                         {
                              action();
                         }
                         catch (Exception e)
                         {
                              try
                              {
                                   Trace.TraceError("App.Async: {0}", ExceptionUtils.GetExceptionTraceInfo(e));
                              }
                              catch (Exception)
                              {}
                         }
                    }, null);
          }

          /// <summary>
          /// This is called after all UI objects have been initialized. It is run in the background to speedup loading
          /// Initialize here all the static member that are necessary 
          /// </summary>
          public static void BackgroundInitialization()
          {
               // Three independent work items with no ordering between them; each reads a value
               // and passes it to Dummy, so the read has a visible use.
               Async(() =>
                         {
                              Trace.TraceInformation("BackgroundInitialization(): init Settings 1");
                              Dummy(Settings.Default.PrinterInfos);
                              Trace.TraceInformation("BackgroundInitialization(): init Settings 2");
                         });
               Async(() =>
                         {
                              Trace.TraceInformation("BackgroundInitialization(): init App class 1");
                              Dummy(System.Windows.Application.Current);
                              Trace.TraceInformation("BackgroundInitialization(): init App class 2");
                         });
               Async(() =>
                         {
                              Trace.TraceInformation("BackgroundInitialization(): init Window class 1");
                              Dummy(Window.TitleProperty.Name);
                              Trace.TraceInformation("BackgroundInitialization(): init Window class 2");
                         });
          }

          public static void LaunchNetworkPrinterWizard()
          {
               try
               {
                    // Starts the wizard executable from the application folder; Run calls this
                    // before any Application exists.
                    Process.Start(Path.Combine(AppFolder, @"DrameMex.exe"));
               }
               catch (Exception e)
               {
                    // Reports a failure to start it in a message box instead of throwing.
                    MessageBox.Show(e.Message, @"DYMO Label", MessageBoxButton.OK, MessageBoxImage.Error);
               }
          }

          /// <summary>
          /// Writes obj.ToString() to the trace output when obj is not null, then returns obj
          /// unchanged.
          /// </summary>
          private static object Dummy(object obj)
          {
               if (obj != null)
               {
                    Trace.WriteLine(obj.ToString());
               }
               return obj;
          }
		#endregion

		#region Exception handling

		 /// <summary>
          /// Don't let the user click the app into using the default exception handler
          /// </summary>
          public static void RemoveDefaultExceptionHandler()
          {
               // Does nothing if Run has not yet created _app.
               if (_app != null)
               {
                    _app.DispatcherUnhandledException -= DispatcherUnhandledException;
               }
          }

          private static void DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
          {
               HandleFatalException(e.Exception);
               // Marks the exception handled so WPF's default unhandled-exception behaviour does
               // not run; HandleFatalException has already requested shutdown.
               e.Handled = true;
          }

          private static void HandleFatalException(Exception e)
          {
               string trace = ExceptionUtils.GetExceptionTraceInfo(e);
               Trace.TraceError(trace);
               if (_splashScreen != null)
               {
                    // A zero TimeSpan closes the splash screen without a fade.
                    _splashScreen.Close(new TimeSpan(0));
               }
               if (!_commandLineParams.IsInitializingOnly)
               {
                    MessageBox.Show(e.Message, Strings.FatalError, MessageBoxButton.OK, MessageBoxImage.Error);
               }
               // Set after the message box returns, or immediately in initialize-only mode.
               _isFatalError = true;
               // Application.Current is null during the early checks in Run, so nothing is shut
               // down in that case.
               if (System.Windows.Application.Current != null)
               {
                    System.Windows.Application.Current.Shutdown();
               }
          }
		#endregion

		/// <summary>
          /// Load the logo image from the given file; fall back to the logo contained in the application dll
          /// </summary>
          ///
          public static BitmapSource LoadDefaultLogo(string fileName)
          {
               try
               {
                    // A null or empty name, or a load that throws, falls through to the image
                    // embedded in the assembly.
                    if (!string.IsNullOrEmpty(fileName))
                    {
                         return ImageObject.LoadImageFromUri(fileName);
                    }
               }
               catch (Exception e)
               {
                    Trace.TraceError("Unable to load default logo image from {0}: {1}", fileName, ExceptionUtils.GetExceptionTraceInfo(e));
               }
               // Any error from this fallback load propagates to the caller.
               return ImageObject.LoadImageFromStream(GetResourceStream(@"Resources/Telephone.BMP").Stream);
          }


          /// <summary>
          /// size is a byte count: the mapping is opened or created with that size, all size bytes
          /// are copied into a temporary buffer, and PtrToStringUni reads up to the first null
          /// character, so the text must be null-terminated within size.
          /// </summary>
          public static unsafe string ReadSharedMemoryData(int size)
          {
               SharedMemory mmap = new SharedMemory(size, SharedFile);

               var handle = Marshal.AllocHGlobal(size);
               Win32.CopyMemory((byte*)handle, mmap.Address, size);
               string s = Marshal.PtrToStringUni(handle);
               Marshal.FreeHGlobal(handle);
               // The string has already been copied into managed memory, so the view and buffer
               // can be released.
               mmap.Dispose();

               return s;
          }

          public static unsafe void WriteSharedMemoryData(IntPtr hWnd, string text)
          {
               // For "abc" this allocates 8 bytes, three UTF-16 characters plus the terminating
               // null; GlobalSize reports at least that many.
               var pDataToSend = Marshal.StringToHGlobalUni(text);
               uint size = Win32.GlobalSize(pDataToSend);
               var mmap = new SharedMemory((int)size, SharedFile);
               Win32.CopyMemory(mmap.Address, (byte*)pDataToSend, (int)size);

               // The byte count goes in wParam, matching the size parameter of
               // ReadSharedMemoryData. SendMessage returns only after the target window has
               // processed the message, so the mapping stays open while the receiver reads it.
               Win32.SendMessage(hWnd, WM_USER + 100, (IntPtr)size, IntPtr.Zero);
               Marshal.FreeHGlobal(pDataToSend);
               mmap.Dispose();
          }
     }

}
