using System;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;
using DYMO.CALROREX.Runtime;
using DYMO.CALROREX.Properties;
using OlTrans2Lib;

namespace DYMO.CALROREX.AddressBook
{
	/// <summary>
	/// Class for Outlook contact adaptation 
	/// </summary>
	public partial class OutlookHelper : SyncBase, IDisposable
	{

		#region Constructor/PublicProperties

		/// <summary>
		/// Constructor for OutlookHelper
		/// </summary>
		/// <param name="profile">Outlook profile name to initialize</param>
		public OutlookHelper( string profile )
		{
			OutlookProfile = profile;
		}

		/// <summary>
		/// Profile name
		/// </summary>
		public string OutlookProfile
		{
			get { return m_olProfile; }
			set { m_olProfile = value; }
		}

		#endregion

		#region PublicMethods

		/// <summary>
		/// Check if Outlook is installed
		/// </summary>
		/// <returns>True if Outlook installed</returns>
		public static bool IsOutlookInstalled()
		{
			bool isInstalled = Util.OutlookHasProfile();
			Trace.TraceInformation( "Checking if Outlook installed. Result={0}", isInstalled );
			return isInstalled;
		}

		/// <summary>
		/// Check if OlTranslator object is created and initialized
		/// </summary>
		/// <returns></returns>
		public bool IsOutlookInitalized()
		{
			return (m_olTransEx != null && m_olTransEx.IsInit);
		}

		/// <summary>
		/// Check if outlook is working or startup outlook manually. 
		/// If outlook is not working currently, outlook object will be closed after getting the information.
		/// </summary>
		/// <returns></returns>
		public bool ActivateOutlook()
		{
			return InitOutlookEx();
		}

		/// <summary>
		/// Check if Outlook folder has contacts
		/// </summary>
		/// <param name="folderId">Store unique folder entry ID</param>
		/// <param name="storeId">Store unique store entry ID</param>
		/// <param name="folderValid">True if folder is valid. But the folder can be valid but its content may be invalid</param>
		/// <returns>True if outlook folder has contacts</returns>
		public bool FolderHasContacts( string folderId, string storeId, out bool folderValid )
		{
			folderValid = false;

			// A null folderId or storeId throws here rather than returning false. Empty IDs, or no
			// translator object, return false with folderValid left false.
			if ( folderId.Length == 0 || storeId.Length == 0 || OutlookTransEx == null )
				return false;

			bool hasContacts = false;
			if ( InitOutlookEx() )
			{
				try
				{
					// folderValid and hasContacts come back separately, so a folder can be valid
					// and still report no contacts.
					OutlookTransEx.FolderHasContacts( folderId, storeId, out folderValid, out hasContacts );
				}
				catch ( Exception e )
				{
					Trace.TraceError( "LogErrCheckOlFolderHasContacts: {0}, {1}", e.GetType(), e.Message );
				}
			}

			return hasContacts;
		}

		/// <summary>
		/// Obtains list of outlook contact names and store entryIDs.
		/// </summary>
		/// <remarks>
		/// Two equal size arrays are returned: names and IDs, both type of string, such that array item pairs under same index represent entry id and name.
		/// </remarks>
		/// <param name="folderId">Store unique folder ID</param>
		/// <param name="storeId">Store unique store ID where folder is located</param>
		/// <param name="contactIds">Array of contact IDs</param>
		/// <param name="contactNames">Array of contact names</param>
		/// <returns>true if succeeded</returns>
		public bool GetOutlookContacts( string folderId, string storeId, out Array contactIds, out Array contactNames )
		{
			contactIds = null;
			contactNames = null;
			bool succeeded = false;
			if ( InitOutlookEx() )
			{
				try
				{
					// The two arrays are parallel. The ID and the name at the same index belong to
					// the same contact.
					OutlookTransEx.GetContactsInFolder( folderId, storeId, out contactIds, out contactNames );
					succeeded = true;
				}
				catch ( Exception e )
				{
					Trace.TraceError( "LogErrGetOlContactsFormat: FolderId={0}, {1}, {2}", folderId, e.GetType(), e.Message );
				}
			}
			return succeeded;
		}

		/// <summary>
		/// Get contact addresses asynchronously.
		/// </summary>
		/// <remarks>
		/// Contacts read from Outlook may be no different from the ones obtainable from the Outlook Address Book,
		/// however it is different in format. This function returns the contact in the "wysiwyg" format,
		/// i.e. exacatly as the address will appear on the printable label
		/// Contacts will come as events after function returns.
		/// To cancel reading contacts use CancelReadOutlookContacts() function.
		/// </remarks>
		/// <param name="folderId">Store unique folder ID</param>
		/// <param name="storeId">Store unique store ID where folder is located</param>
		/// <param name="progressData">Outlook contact progress UI data</param>
		public void ReadOutlookContactsAsync( string folderId, string storeId, OutlookProgressUIData progressData )
		{
			// The worker and its handlers are created once and reused for later reads, so handlers
			// are never attached twice.
			if ( _backgroundWorker == null )
			{
				_backgroundWorker = new BackgroundWorker();
				_backgroundWorker.WorkerReportsProgress = true;
				_backgroundWorker.WorkerSupportsCancellation = true;
				_backgroundWorker.DoWork += new DoWorkEventHandler( backgroundWorker_DoWork );
				_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler( backgroundWorker_ProgressChanged );
				_backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler( backgroundWorker_RunWorkerCompleted );
			}
			else
			{
				// Blocks the calling thread until any previous read has ended. RunWorkerAsync
				// throws if the worker is still busy.
				WaitBackgroundThreadComplete();
			}

			// These fields are what DoWork reads on the worker thread, so they are set only after
			// any previous read has ended, and before RunWorkerAsync.
			_folderId = folderId;
			_storeId = storeId;
			_progressData = progressData;

			// The argument only shows up in the DoWork trace. DoWork reads its inputs from the
			// fields.
			_backgroundWorker.RunWorkerAsync( this );
		}

		/// <summary>
		/// Cancel reading contacts.
		/// </summary>
		/// <remarks>This function cancels asynchronous reading of Outlook contacts</remarks>
		public void CancelReadOutlookContacts()
		{
			if ( _backgroundWorker == null )
				return;

			// Only sets CancellationPending. The read stops at the next contact callback, which
			// checks the flag and returns flag = 1.
			_backgroundWorker.CancelAsync();
		}

		public bool IsBackgroundThreadWorking
		{
			get
			{
				// IsBusy stays true until RunWorkerCompleted has run, so this also covers the
				// completion handler.
				return (_backgroundWorker != null && _backgroundWorker.IsBusy);
			}
		}
		#endregion

		#region PrivateProperties

		// Contact read notification
		public event ReadOutlookContactsNotificationHandler ReadOutlookContact; // emits (adr)
		/// <summary>
		/// Both completion events carry null data. ReadOutlookContact carries either the total
		/// count or an AddressBookEntry.
		/// </summary>
		public event ReadOutlookContactsNotificationHandler ReadOutlookContactsCompleted; // emits (null)
		public event ReadOutlookContactsNotificationHandler ReadOutlookContactsCanceled; // emits (null)

		OlTranslatorEx m_olTransEx;
		private BackgroundWorker _backgroundWorker;
		private string _folderId = string.Empty;
		private string _storeId = string.Empty;
		private object _lock = new object();

		private OutlookProgressUIData _progressData;

		/// <summary>
		/// Captured when the translator is first initialized. CloseApplication uses it to leave the
		/// client open if the user already had a window.
		/// </summary>
		private bool _hasActiveWindow = false;
		private int _contactsTotal = 0;

		private Stopwatch _timer = new Stopwatch();

		private string m_olProfile = string.Empty;
		/// <summary>
		/// Holds the last initialization error message
		/// </summary>
		private string m_lastError = string.Empty;

		#endregion

		#region PrivateMethods

		private void m_olTransEx_LogStatus( string message, int error )
		{
			// Translator callbacks can arrive on a thread with no activity ID, so the
			// application's ID is applied to keep the traces correlated.
			if ( Trace.CorrelationManager.ActivityId == Guid.Empty )
				Trace.CorrelationManager.ActivityId = App.TraceActivityId;

			// A zero error code is logged as information, and any other value as an error.
			if ( error == 0 )
				Trace.TraceInformation( "OlTrans2::{0}", message );
			else
				Trace.TraceError( "OlTrans2::{0}", message );
		}

		#region Event Handlers

		// Notification about total number of contacts
		private void OutlookTransEx_NotifyContactsTotal( int contactsTotal )
		{
			Trace.TraceInformation( "OlTrans2::Notify Contact Total event={0}", contactsTotal );

			// Stored before notifying so the per-contact progress math already sees the new total.
			_contactsTotal = contactsTotal;

			if ( _progressData != null )
				_progressData.ContactsTotal = contactsTotal;

			// The same event is raised here with an int and later with AddressBookEntry objects.
			// Handlers must check the payload type.
			if ( ReadOutlookContact != null )
				ReadOutlookContact( this, _contactsTotal );
		}

		// Notification about current contact data
		private void OutlookTransEx_NotifyContactRead( int index, string name, string fileAs, string address,
			string company, out int flag )
		{
			// Default
			flag = 0;

			// With a progress UI, entries go straight to the adapter and ReadOutlookContact is not
			// raised per contact.
			if ( _progressData != null )
			{
				// PROGRESS UI ENABLED

				// First compose the address from the stragglers
				string data = OutlookPanel.ComposeAddressFromOutlookContact( name, company, address );

				// Add entry
				if ( !string.IsNullOrEmpty( data ) )
				{
					AddressBookEntry abe = new AddressBookEntry( data, true );

					// Append "File As"
					if ( !string.IsNullOrEmpty( fileAs ) )
						abe.Header = fileAs;

					_progressData.Adapter.AddEntry( abe );
				}

				// Update progress
				OutlookContactProgressDialog progressDlg = _progressData.ProgressDlg;
				if ( progressDlg != null )
				{
					// Math.Max guards against a zero total. For example, index 25 of 200 gives
					// 2500 / 200 = 12 percent.
					int percent = ( index * 100 ) / Math.Max( 1, _progressData.ContactsTotal );
					string text = String.Format( Resources.ABOutlookRetrievingContacts, index, _progressData.ContactsTotal );
					// Invoke is synchronous, so the worker waits until the dialog has shown this
					// progress before reading the next contact.
					progressDlg.Dispatcher.Invoke
					(
						System.Windows.Threading.DispatcherPriority.Normal,
						new UpdateContactsReadDelegate( progressDlg.ReportProgress ),
						percent, text
					);

					// This is to enable canceling
					if ( progressDlg.IsCanceled )
						flag = 1;
				}
			}
			else if ( ReadOutlookContact != null )
			{
				// PROGRESS UI DISABLED

				// First compose the address from the stragglers
				string data = OutlookPanel.ComposeAddressFromOutlookContact( name, company, address );

				// Add entry
				if ( !string.IsNullOrEmpty( data ) )
				{
					AddressBookEntry abe = new AddressBookEntry( data, true );

					// Append "File As"
					if ( !string.IsNullOrEmpty( fileAs ) )
						abe.Header = fileAs;

					// Notify
					ReadOutlookContact( this, abe );
				}

				flag = 0;
				// Only the no-UI path honours CancelReadOutlookContacts.
				if ( _backgroundWorker.CancellationPending )
				{
					Trace.TraceInformation( "OutlookTransEx_NotifyContactRead. Reading contacts canceled. Last read index={0}", index );
					flag = 1;
				}
			}
		}
		#endregion

		#region Private BackGround Worker Methods

		void WaitBackgroundThreadComplete()
		{
			if ( _backgroundWorker == null )
				return;

			// Polls every 100 ms and re-requests cancellation until the worker is no longer busy.
			// On a thread with a dispatcher, pending dispatcher work is processed while waiting.
			while ( IsBackgroundThreadWorking )
			{
				if ( false == _backgroundWorker.CancellationPending )
					_backgroundWorker.CancelAsync();

				System.Windows.Threading.Dispatcher dispatcher = System.Windows.Threading.Dispatcher.FromThread( Thread.CurrentThread );
				if ( dispatcher != null )
					PumpDispatcher( dispatcher );
				else
					Thread.Sleep( 100 );
			}
		}

		private static void PumpDispatcher( System.Windows.Threading.Dispatcher dispatcher )
		{
			System.Windows.Threading.DispatcherFrame frame = new System.Windows.Threading.DispatcherFrame();
			dispatcher.BeginInvoke(
				System.Windows.Threading.DispatcherPriority.Background,
				new System.Windows.Threading.DispatcherOperationCallback( delegate( object f )
				{
					( (System.Windows.Threading.DispatcherFrame)f ).Continue = false;
					return null;
				} ),
				frame );
			System.Windows.Threading.Dispatcher.PushFrame( frame );
			Thread.Sleep( 10 );
		}

		private void backgroundWorker_DoWork( object sender, DoWorkEventArgs e )
		{
			BackgroundWorker background = sender as BackgroundWorker;

			Trace.TraceInformation( "ReadOutlookContactsAsync: Background Worker DoWork is called. Thread ID={0}", Thread.CurrentThread.ManagedThreadId );

			// The finally block makes sure Cancel is set even if the read throws.
			try
			{
				ReadOutlookContacts( background, _folderId, _storeId );
			}
			finally
			{
				Trace.TraceInformation( "ReadOutlookContactsAsync: Background Worker completed ReadOutlookContacts. Argument={0}, Cancel={1}, Result={2}",
					e.Argument, e.Cancel, e.Result );

				// Setting e.Cancel makes RunWorkerCompleted receive Cancelled = true.
				if ( background.CancellationPending )
					e.Cancel = true;
			}
		}

		private void backgroundWorker_ProgressChanged( object sender, ProgressChangedEventArgs e )
		{
		}

		private void backgroundWorker_RunWorkerCompleted( object sender, RunWorkerCompletedEventArgs args )
		{
			if ( _progressData != null )
			{
				// PROGESS UI ENABLED
				OutlookContactProgressDialog progressDlg = _progressData.ProgressDlg;
				// The canceled event fires only when a dialog exists, it was canceled and a
				// handler is attached. Otherwise the completed event fires, including after a
				// cancel without UI.
				if ( progressDlg != null && ReadOutlookContactsCanceled != null && progressDlg.IsCanceled )
				{
					ReadOutlookContactsCanceled( this, null );
					return;
				}
			}

			// PROGRESS UI DISABLED
			if ( ReadOutlookContactsCompleted != null )
				ReadOutlookContactsCompleted( this, null );
		}
		#endregion
		#endregion

		#region Wrapped OutlookTranslatorClass Methods

		/// <summary>
		/// This method returns parent folder ID and store. For folders first level (contacts and inbox) parent is root folder.
		/// </summary>
		/// <param name="entryId"></param>
		/// <param name="storeId"></param>
		/// <param name="parentId"></param>
		/// <param name="parentStore"></param>
		/// <returns></returns>
		public bool GetParentFolder( string entryId, string storeId, out string parentId, out string parentStore )
		{
			bool succeeded = false;

			parentId = string.Empty;
			parentStore = string.Empty;

			if ( InitOutlookEx() )
			{
				try
				{
					OutlookTransEx.GetParentFolder( entryId, storeId, out parentId, out parentStore );
					succeeded = true;
				}
				catch ( Exception e )
				{
					Trace.TraceError( "LogErrGetOlParentFolderFormat, EntryId={0}, {1}, {2}", entryId, e.GetType(), e.Message );
				}
			}
			return succeeded;
		}

		/// <summary>
		/// Check PR_CONTAINER_CLASS property of folder. If value = "IPF.Contact".
		/// </summary>
		/// <param name="entryId">Folder ID</param>
		/// <param name="storeId">Store ID</param>
		/// <returns>True if contatcs folder</returns>
		public bool IsContactsFolder( string entryId, string storeId )
		{
			bool isContainer = false;
			if ( InitOutlookEx() )
			{
				try
				{
					// The translator's indexer answers whether the folder is a contacts folder.
					isContainer = OutlookTransEx[entryId, storeId];
				}
				catch ( Exception ex )
				{
					isContainer = false;
					Trace.TraceError( "LogErrCheckOlContactsFolderFormat, EntryId={0}, {1}, {2}", entryId, ex.GetType(), ex.Message );
				}
			}
			return isContainer;
		}

		/// <summary>
		/// Check if folder of contacts has child folders.
		/// </summary>
		/// <param name="entryId">Folder ID</param>
		/// <param name="storeId">Store ID</param>
		/// <returns>Has child folder or not</returns>
		public bool HasChildFolders( string entryId, string storeId )
		{
			bool hasChild = false;

			if ( InitOutlookEx() )
			{
				try
				{
					hasChild = OutlookTransEx.HasChildFolders[entryId, storeId];
				}
				catch ( Exception ex )
				{
					hasChild = false;
					Trace.TraceError(
						"LogErrCheckOlFolderHasChildFormat, EntryId={0}, {1}, {2}",
						entryId, ex.GetType(), ex.Message );
				}
			}

			return hasChild;
		}

		/// <summary>
		/// Get contacts folders in the same store as EntryID, its childs and parent. It might return root folder and it childs
		/// </summary>
		/// <param name="entryId"></param>
		/// <param name="storeId"></param>
		/// <param name="childFolderIds"></param>
		/// <param name="childFolderStores"></param>
		/// <param name="childFolderNames"></param>
		/// <returns></returns>
		public bool GetFoldersOfContactOrIsParent(
			string entryId,
			string storeId,
			out Array childFolderIds,
			out Array childFolderStores,
			out Array childFolderNames )
		{
			bool succeeded = false;
			childFolderIds = null;
			childFolderNames = null;
			childFolderStores = null;

			if ( InitOutlookEx() )
			{
				try
				{
					OutlookTransEx.GetFoldersOfContactOrIsParent( entryId, storeId, out childFolderIds,
						out childFolderStores, out childFolderNames );
					succeeded = true;
				}
				catch ( Exception e )
				{
					// A failure with a non-empty entryId still returns true, with the out arrays
					// left null. Callers must check the arrays, not just the return value.
					if ( entryId.Length > 0 )
						succeeded = true;
					else
						succeeded = false;
					Trace.TraceError( "LogErrGetOlChildFolderFormat, EntryId={0}, {1}, {2}", entryId, e.GetType(), e.Message );
				}
			}

			return succeeded;
		}

		/// <summary>
		/// Method allows to get contacts folders in the same store as EntryID and its childs. It might return root folder and it childs
		/// </summary>
		/// <param name="entryId"></param>
		/// <param name="storeId"></param>
		/// <param name="childFolderIds"></param>
		/// <param name="childFolderStores"></param>
		/// <param name="childFolderNames"></param>
		/// <returns></returns>
		public bool GetFoldersOfContact( string entryId, string storeId,
			out Array childFolderIds, out Array childFolderStores, out Array childFolderNames )
		{
			bool succeeded = false;
			childFolderIds = null;
			childFolderNames = null;
			childFolderStores = null;

			if ( InitOutlookEx() )
			{
				try
				{
					OutlookTransEx.GetFoldersOfContact( entryId, storeId, out childFolderIds, out childFolderStores,
						out childFolderNames );
					succeeded = true;
				}
				catch ( Exception e )
				{
					succeeded = false;
					Trace.TraceError( "LogErrGetOlChildFolderFormat, EntryId={0}, {1}, {2}", entryId, e.GetType(), e.Message );
				}
			}

			return succeeded;
		}

		/// <summary>
		/// This function must be called when you changed account or re-init outlook
		/// </summary>
		/// <param name="profile"></param>
		/// <returns></returns>
		public bool ReInitOutlookEx( string profile )
		{
			bool succeeded = false;
			OutlookProfile = profile;
			// Cleared first so GetLastError only reports a failure from this attempt.
			m_lastError = string.Empty;
			try
			{
				// Re-initializes with the new profile directly, without the installed-profile
				// check InitOutlookEx makes. Without a translator object it returns false and
				// records no error.
				if ( OutlookTransEx != null )
				{
					OutlookTransEx.InitOutlook( OutlookProfile );
					succeeded = true;
				}
			}
			catch ( Exception e )
			{
				succeeded = false;
				m_lastError = string.Format( "LogErrReInitOL, {0}, {1}", e.GetType().ToString(), e.Message );
				Trace.TraceError( m_lastError );
			}
			return succeeded;
		}

		/// <summary>
		/// UnInit Outlook manually
		/// </summary>
		/// <returns></returns>
		public void UnInitOutlookEx()
		{
			try
			{
				// Skips the call when the translator was never initialized. Exceptions are only
				// traced.
				if ( m_olTransEx != null && m_olTransEx.IsInit )
					m_olTransEx.UnInitOutlook();
			}
			catch ( Exception ex )
			{
				Trace.TraceError( "UnInitOutlookEx fails: {0}", ex.Message );
			}
		}

		/// <summary>
		/// Create new folder
		/// </summary>
		/// <param name="parentFolderName">Parent contact folder name</param>
		/// <param name="parentId">New folder parent folder ID</param>
		/// <param name="parentStore">New folder parent folder store ID</param>
		/// <param name="folderName">Folder name for created folder</param>
		/// <param name="folderId">Returns created folder entry ID</param>
		/// <param name="folderStore">Returns created folder store ID</param>
		/// <returns>True if succeded</returns>
		public bool CreateNewFolder(
			string parentFolderName,
			string parentId,
			string parentStore,
			string folderName,
			out string folderId,
			out string folderStore )
		{
			bool succeeded = false;

			folderId = string.Empty;
			folderStore = string.Empty;

			if ( InitOutlookEx() )
			{
				try
				{
					OutlookTransEx.CreateNewFolder( parentId, parentStore, folderName, out folderId, out folderStore );
					succeeded = true;
				}
				catch ( Exception e )
				{
					succeeded = false;
					Trace.TraceError(
						"LogErrCreateFolderFormat, Folder Name={0}, Parent={1}, {2}, {3}", folderName, parentFolderName, e.GetType(), e.Message );
				}
			}

			return succeeded;
		}

		/// <summary>
		/// Check if specific folder exists under parent folder
		/// </summary>
		/// <param name="parentFolderName">Parent contact folder name</param>
		/// <param name="parentId">Parent contact folder ID</param>
		/// <param name="parentStore">Parent contact folder store ID</param>
		/// <param name="folderName">Folder name for check</param>
		/// <param name="hasFolder">Set to T if folder exists</param>
		/// <returns></returns>
		public bool HasNamedFolder(
			string parentFolderName,
			string parentId,
			string parentStore,
			string folderName,
			out bool hasFolder )
		{
			bool succeded = false;
			hasFolder = false;

			if ( InitOutlookEx() )
			{
				try
				{
					OutlookTransEx.HasNamedFolder( parentId, parentStore, folderName, out hasFolder );
					succeded = true;
				}
				catch ( Exception e )
				{
					succeded = false;
					Trace.TraceError(
						"LogErrCheckNamedFolderFormat, Folder Name={0}, Parent={1}, {2}, {3}", folderName, parentFolderName, e.GetType(), e.Message );
				}
			}
			return succeded;
		}

		/// <summary>
		/// Get child folders
		/// </summary>
		/// <param name="entryId"></param>
		/// <param name="storeId"></param>
		/// <param name="childFolderIds"></param>
		/// <param name="childFolderStores"></param>
		/// <param name="childFolderNames"></param>
		/// <returns></returns>
		public bool GetFolders(
			string entryId,
			string storeId,
			out Array childFolderIds,
			out Array childFolderStores,
			out Array childFolderNames )
		{
			bool succeeded = false;
			childFolderIds = null;
			childFolderNames = null;
			childFolderStores = null;

			if ( InitOutlookEx() )
			{
				try
				{
					OutlookTransEx.GetFolders( entryId, storeId, out childFolderIds, out childFolderStores, out childFolderNames );
					succeeded = true;
				}
				catch ( Exception e )
				{
					succeeded = false;
					Trace.TraceError( "LogErrGetOlChildFolderFormat, EntryId={0}, {1}, {2}", entryId, e.GetType(), e.Message );
				}
			}

			return succeeded;
		}

		/// <summary>
		/// Get folder last date/time modified
		/// </summary>
		/// <param name="entryId"></param>
		/// <param name="storeId"></param>
		/// <param name="lastModified"></param>
		/// <returns></returns>
		public bool GetFolderLastModified( string entryId, string storeId, out DateTime lastModified, out int numOfContacts )
		{
			bool succeeded = false;
			lastModified = DateTime.MinValue;
			numOfContacts = 0;

			if ( InitOutlookEx() )
			{
				try
				{
					OutlookTransEx.FolderLastModified( entryId, storeId, out lastModified, out numOfContacts );
					succeeded = true;
				}
				catch ( Exception e )
				{
					succeeded = false;
					Trace.TraceError( "LogErrGetFolderLastModifiedFormat, EntryId={0}, {1}, {2}", entryId, e.GetType(), e.Message );
				}
			}

			return succeeded;
		}

		/// <summary>
		/// Check if currently there is a window opened in Outlook
		/// </summary>
		/// <returns></returns>
		public bool HasActiveWindow()
		{
			bool hasActiveWindow = false;
			try
			{
				if ( OutlookTransEx != null )
					hasActiveWindow = OutlookTransEx.HasActiveWindow;
			}
			catch
			{
				hasActiveWindow = false;
			}

			return hasActiveWindow;
		}

		/// <summary>
		/// Close outlook application if its runnint only wizard.
		/// </summary>
		/// <param name="closeAlways"></param>
		public void CloseApplication( bool closeAlways )
		{
			try
			{
				if ( OutlookTransEx != null )
				{
					// Unless forced, the client is closed only if it had no window open when first
					// initialized, so a session the user opened stays open.
					if ( closeAlways || ( ( _hasActiveWindow == false ) && ( IsOutlookInitalized() ) ) )
						OutlookTransEx.CloseApp();
				}
			}
			catch ( Exception ex )
			{
				Trace.TraceError( "CloseApplication fails: {0}", ex.Message );
			}
		}

		/// <summary>
		/// Get default contacts folder.
		/// </summary>
		/// <param name="folderName"></param>
		/// <param name="folderStore"></param>
		/// <param name="folderId"></param>
		/// <returns></returns>
		public bool GetDefaultContactsFolder( out string folderName, out string folderStore, out string folderId )
		{
			bool succeeded = false;
			folderName = string.Empty;
			folderId = string.Empty;
			folderStore = string.Empty;

			if ( InitOutlookEx() )
			{
				try
				{
					OutlookTransEx.GetDefaultContactsFolder( out folderName, out folderStore, out folderId );
					succeeded = true;
				}
				catch ( Exception e )
				{
					succeeded = false;
					Trace.TraceError( "LogErrGetDefaultContactsFolder, {0}, {1}", e.GetType(), e.Message );
				}
			}
			return succeeded;
		}

		/// <summary>
		/// Returns last error that occurred in OlTranslatorEx.DLL
		/// </summary>
		/// <returns>Last error</returns>
		public string GetLastError()
		{
			string lastError = string.Empty;
			try
			{
				if ( OutlookTransEx != null )
					OutlookTransEx.GetLastError( out lastError );
			}
			catch ( Exception e )
			{
				if ( m_lastError.Length > 0 )
					lastError = m_lastError;
				Trace.TraceError( "LogErrGetOLLastError, {0}, {1}", e.GetType(), e.Message );
			}

			return lastError;
		}
		#endregion

		/// <summary>
		/// Check if Outlook is initiated.
		/// </summary>
		/// <returns>True if succeeds</returns>
		private bool InitOutlookEx()
		{
			// Starts true, so an already-initialized translator or a missing translator object
			// both return true when a profile exists.
			bool succeeded = true;
			m_lastError = string.Empty;
			try
			{
				// Just to make sure that Outlook is installed
				if ( Util.OutlookHasProfile() == false )
				{
					Trace.TraceWarning( "LogErrOutlookNotConfigured" );
					succeeded = false;
				}
				else if ( OutlookTransEx != null && !OutlookTransEx.IsInit )
				{
					OutlookTransEx.InitOutlook( OutlookProfile );
					// Read right after initialization so it reflects the client's state before
					// this class touches it.
					_hasActiveWindow = OutlookTransEx.HasActiveWindow;
				}
			}
			catch ( Exception e )
			{
				succeeded = false;
				m_lastError = string.Format( "LogErrInitOutlook, {0}, {1}", e.GetType().ToString(), e.Message );
				Trace.TraceError( m_lastError );
			}

			return succeeded;
		}

		#region IDisposable implementation

		public void Dispose()
		{
			// Uninitializes only if initialized, then drops the reference so IsOutlookInitalized
			// reports false afterwards.
			if ( m_olTransEx != null )
			{
				if ( m_olTransEx.IsInit )
					m_olTransEx.UnInitOutlook();
				m_olTransEx = null;
			}
		}
		#endregion
	}
}
