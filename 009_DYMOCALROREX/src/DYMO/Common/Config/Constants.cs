/*
 * Gathers shared constants: executable and file names, registry key and value names, data table
 * and column names, Windows message numbers, and the element names, attribute names and XPath
 * fragments of an XML configuration document. Because they are const, their values are compiled
 * into every assembly that references them, so changing one requires rebuilding those assemblies.
 */
namespace DYMO.Common.Config
{
	public class Constants
	{
		#region Constants
		public const string WINDOWS_CONTACTS_FILE_EXTENSION = ".contact";
		/// <summary>
		/// Both image formats hold the same text with a {0} placeholder for a resource name, filled
		/// in with String.Format.
		/// </summary>
		public const string PLUG_IN_CONFIG_IMAGE_MANIFEST_FORMAT_OL = "ValbeVan.CSNetPlg.AppConfigResources.{0}";
		public const string PLUG_IN_CONFIG_IMAGE_MANIFEST_FORMAT_OE = "ValbeVan.CSNetPlg.AppConfigResources.{0}";
		/// <summary>
		/// Complete manifest resource names, with no placeholder to fill.
		/// </summary>
		public const string PLUG_IN_CONFIG_RC_MANIFEST_OL = "ValbeVan.CSNetPlg.AppConfigResources.CSNetPlgConfigOL";
		public const string PLUG_IN_CONFIG_RC_MANIFEST_OE = "ValbeVan.CSNetPlg.AppConfigResources.CSNetPlgConfigOE";

		public const int MSG_BOX_STRING_WRAP_LIMIT = 40;
		public const int MSG_BOX_STRING_WRAP_LIMIT_VGA = 30;

		public const int AUTOSYNC_CHANGE_TIMEOUT = 5;

		public const string PLUG_IN_OL_MAIN_FORM_TITLE = "ValbeVan AtYourService for Outlook Plug-in";
		public const string PLUG_IN_OE_MAIN_FORM_TITLE = "ValbeVan AtYourService for OE Plug-in";
		/// <summary>
		/// 260 matches the Windows MAX_PATH limit on path length, which includes the terminating
		/// null.
		/// </summary>
		public const int MAX_FILE_PATH_LENGTH = 260;

		public const string CSNET_PLUGIN_OL_EXE = "CSNetPlgOL.exe";
		public const string CSNET_PLUGIN_OE_EXE = "CSNetPlgOE.exe";
		public const string LORDAREL_WEB_UPDATE_EXE = "UpdAgent.exe";
		/// <summary>
		/// The process name is the executable name without its .exe extension, the form that
		/// process lookups by name expect.
		/// </summary>
		public const string COREXT_WEB_UPDATE_PROC_NAME = "UpdAgent";

		/// <summary>
		/// Pressing Ctrl+A gives character code 1 in key-press character handling.
		/// </summary>
		public const int KEY_CODE_CTRL_A = 1;
		/// <summary>
		/// Indices into an image list: 0 for the ascending sort image, 1 for the descending one.
		/// </summary>
		public const int LIST_SORT_ASCENDING_IMAGE = 0;
		public const int LIST_SORT_DESCENDING_IMAGE = 1;
		/// <summary>
		/// Standard Windows message values; WM_USER (0x0400) starts the range an application may
		/// use for its own messages.
		/// </summary>
		public const int WM_CLOSE = 0x0010;
		public const int WM_USER = 0x0400;

		/// <summary>
		/// WM_USER + 4 = 0x0404, or 1028 in decimal.
		/// </summary>
		public const int CS_MSG_SHOW_WIZARD = WM_USER + 4;
		public const int DEFAULT_MAX_LOG_SIZE = 1024;

		public const string DUMMY_NODE_NAME = "Dummy";

		#region PIM plug-in
		public const string PLUG_IN_TRUE = "1";
		public const string PLUG_IN_FALSE = "0";

		public const string DATATABLE_NAME_SYNC_FOLDER = "DataTableSyncFolder";
		public const string DATASET_NAME_SYNC_CONTACTS = "DataSetSyncContacts";
		/// <summary>
		/// The key for an extended property on a DataTable, not a column name.
		/// </summary>
		public const string DATATABLE_EXTEND_PROP_INIT = "Initialized";
		public const string DATATABLE_NAME_MAPPED = "DataTableMapped";
		public const string DATATABLE_COLUMN_OL_NAME = "OutlookFolder";
		public const string DATATABLE_COLUMN_CN_NAME = "CSNetFile";
		public const string DATATABLE_COLUMN_FOLDER_ID = "OLFolderId";
		public const string DATATABLE_COLUMN_FOLDER_PATH = "OLFolderPath";
		public const string DATATABLE_COLUMN_File_ID = "CNFileId";
		public const string DATATABLE_COLUMN_SYNC_TIME = "LastSyncTime";
		public const string DATATABLE_COLUMN_NUM_CONTACTS = "NumOfContacts";
		/// <summary>
		/// This column name contains a space, so DataColumn expressions and row filters must wrap
		/// it in square brackets.
		/// </summary>
		public const string DATATABLE_COLUMN_AC_STATUS = "Update Status";
		public const string DATATABLE_COLUMN_DISPLAYNAME = "DisplayName";
		public const string DATATABLE_COLUMN_IMAGE = "Image";
		
		/// <summary>
		/// The standard Windows Run key, whose values name programs started at logon.
		/// </summary>
		public const string REG_KEY_AUTO_START = @"Software\Microsoft\Windows\CurrentVersion\Run";
		public const string REG_VAL_AUTOSYNC_OL = "ValbeVan AtYourService for Outlook";
		public const string REG_VAL_AUTOSYNC_OE = "ValbeVan AtYourService for Outlook Express";
		public const string REG_KEY_MAIL_CLIENT = @"SOFTWARE\Clients\Mail";
		public const string REG_VAL_DATA_MAIL_CLIENT_OL = "Microsoft Outlook";
		/// <summary>
		/// The same path as REG_KEY_OUTLOOK_DEFPROFILE; the two constants hold identical text.
		/// </summary>
		public const string REG_KEY_OUTLOOK_PROFILES = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles";
		/// <summary>
		/// The {0} placeholder is filled with String.Format to name a subkey under
		/// REG_KEY_MSOFFICE_ROOT.
		/// </summary>
		public const string REG_KEY_OUTLOOK_PROFILES_MASK = @"Software\Microsoft\Office\{0}\Outlook\Profiles\Outlook";
		public const string REG_KEY_OUTLOOK_DEFPROFILE = @"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles";
		public const string REG_KEY_OUTLOOK_DEFPROFILE_MASK = @"Software\Microsoft\Office\{0}\Outlook";
		public const string REG_VAL_OUTLOOK_DEFAULT_PROFILE = "DefaultProfile";
		public const string REG_KEY_MSOFFICE_ROOT = @"Software\Microsoft\Office";
		public const string REG_KEY_EXCHANGE_OPTIONS = @"Software\Microsoft\Exchange\Client\Options";
		public const string REG_VAL_PICK_PROFILE = "PickLogonProfile";
		public const string VAL_PROMPT_FOR_OL_PROFILE = "1";
		public const string OL_DOWNLOAD_ROOT_FOLDER_NAME = "ValbeVan AtYourService";
		public const string REG_KEY_WAB_FILE_NAME = @"Software\Microsoft\Wab\WAB4\Wab File Name";
		public const string REG_KEY_IDENTITIES = @"Identities";
		public const string REG_VAL_LAST_USER_ID = "Last User ID";
		public const string REG_VAL_LAST_USER_NAME = "Last Username";
		public const string REG_KEY_USER_SHELL_FOLDERS = @"Software\Microsoft\Windows\CurrentVersion\Explorer\User Shell Folders";
		/// <summary>
		/// A braced GUID string; the braces are part of the constant and must stay in it.
		/// </summary>
		public const string REG_VAL_VISTA_CONTACTS_FOLDER_GUID = "{56784854-C6CB-462B-8169-88E350ACB882}";
		/// <summary>
		/// Written with escaped backslashes rather than as a verbatim string, so at runtime it is
		/// the same single-backslash path.
		/// </summary>
		public const string REG_KEY_WEBUPDATE_REMIND_DATE = "Software\\Lordarel\\WebUpdates\\RemindDates";
		public const string REG_VAL_WEBUPDATE_PRODUCT_OL = "ValbeVan AtYourService for Outlook";
		public const string REG_VAL_WEBUPDATE_PRODUCT_OE = "ValbeVan AtYourService for Outlook Express";
		/// <summary>
		/// REG_KEY_OLTRANS_FILES is a subkey of REG_KEY_OLTRANS; changing the parent path means
		/// changing both.
		/// </summary>
		public const string REG_KEY_OLTRANS_FILES	= @"Software\Lordarel\CSSyncEng\OlTrans\Files";
		public const string REG_KEY_OLTRANS			= @"Software\Lordarel\CSSyncEng\OlTrans"; 

		public const string REG_VAL_OLTRANS_STOREID		= "SID";
		public const string REG_VAL_OL_TRANS_ENTITYID	= "EID";
		public const string REG_VAL_OL_TRANS_FOLDER		= "Folder";
		public const string REG_VAL_OL_PROFILE			= "Profile";
		public const string REG_VAL_OL_PUBLISH_FORM		= "PublishForm";
		public const string REG_VAL_OL_FORM_PUBLISHED	= "FormPublished";

		public const string REG_KEY_CS_PLUG_IN_LOCALE = @"Software\ValbeVan\CSNet Plug-in\Locale";
		public const string REG_VAL_DEFAULT_LANGUAGE = "DefaultLanguage";

		/// <summary>
		/// Upper-case SOFTWARE here versus Software elsewhere does not matter, since registry key
		/// names are case-insensitive.
		/// </summary>
		public const string REG_KEY_CN_PLUG_IN = @"SOFTWARE\ValbeVan\CSNet Plug-in";
		public const string REG_VAL_ACTIVE_PIM = "ActivePIM";
		public const string REG_VAL_AUTOSYNC_MAX_INTERVAL = "AutoSyncMaxInterval";
		public const string REG_VAL_AUTOSYNC_TIMER_INTERVAL	= "AutoSyncTimerInterval";
		public const string REG_VAL_CNUPDATE_TIMER_INTERVAL	= "CNUpdateTimerInterval";
		public const string REG_VAL_LAST_USER				= "LastUser";
		public const string REG_VAL_MAX_LOG_FILE			= "MaxLogFileSize";
		public const string REG_VAL_CHECK_PRODUCT_UPDATE	= "CheckProductUpdate";
		public const string REG_VAL_PRODUCT_UPDATE_TIMER_INTERVAL	= "ProductUpdateTimerInterval";		
		public const string REG_KEY_DEBUG					= "Debug";
		public const string REG_VAL_SERVER					= "Server";		
		public const string REG_VAL_AC_ACTIVE				= "Active";

		/// <summary>
		/// These are bare folder and file names, not full paths.
		/// </summary>
		public const string PATH_VALBEVAN		= "ValbeVan";
		public const string PATH_CSNET_PLUGIN	= "CSNetPlugIn";
		public const string CONFIG_FILE			= "CSPlugInConfig.xml";
		public const string LOG_FILE			= "CSPlugIn.log";
		public const string LOG_FILE_OLD		= "CSPlugIn.old.log";
		public const string PATH_LORDAREL			= "Lordarel";
		public const string PATH_CSSYNC			= "CSSync";
		public const string SYNC_LOG_FILE_OL	= "CSNetPlgOL.log";
		public const string SYNC_LOG_FILE_OE	= "CSNetPlgOE.log";

		/// <summary>
		/// The root element of this stub has the same name as XPATH_ROOT, so a document created
		/// from the stub can be queried with that root name.
		/// </summary>
		public const string XML_STUB = "<?xml version=\"1.0\" encoding=\"utf-8\" ?><ValbeVanPlugIn/>";


        //Link in Valbevan Login dialog
        public const string LINK_FORGOT_PASSWORD = "forgotpassword.aspx";

        public const string LINK_SIGN_UP = "SignUpJoin.aspx";
		
		public const uint PORT_DEFAULT = 0;
		/// <summary>
		/// Element names (XML_NODE_*) and attribute names (XML_ATTR_*) used to build the
		/// configuration document; each XPATH_ATTR_* below repeats one of these names with an @
		/// prefix, so renaming one means renaming its partner.
		/// </summary>
		public const string XML_NODE_SERVER = "Server";
		public const string XML_NODE_PORT = "Port";
		public const string XML_NODE_USERNAME = "Username";
		public const string XML_NODE_PASSWORD = "Password";
		public const string XML_ATTR_ENCRYPT  = "Encrypt";
		public const string XML_ATTR_MAPPED = "Mapped";
		public const string XML_ATTR_MAPPED_NAME = "MappedName";
		public const string XML_ATTR_ID = "Id";
		public const string XML_ATTR_TRMAP_ID = "TrMapId";
		public const string XML_NODE_PIM = "PIM";
		public const string XML_ATTR_GUID = "GUID";
		public const string XML_ATTR_DOWNLOAD = "Download";
		public const string XML_ATTR_PROFILE = "Profile";
		public const string XML_NODE_DBFOLDERS = "DBFolders";
		public const string XML_NODE_DBFOLDER = "DBFolder";
		public const string XML_ATTR_STORE_ID = "StoreId";
		public const string XML_ATTR_SUPPORT_IMAGE = "SupportImage";
		public const string XML_ATTR_AC_REMIND_OPTION	= "ACRemindOption";
		public const string XML_ATTR_CONFIRM_REMOVAL	= "ConfirmRemoval";
		public const string XML_ATTR_SYNC = "Sync";
		public const string XML_ATTR_PATH = "Path";
		public const string XML_ATTR_SYNC_REVISION_NUM = "SyncCNRevisionNum";
		public const string XML_ATTR_LAST_SYNC_TIME = "LastSyncTime";
		public const string XML_ATTR_NUM_OF_CONTACTS = "NumOfContacts";
		public const string XML_NODE_CS_NET = "ValbeVanNet";
		public const string XML_ATTR_SAVE_PASSWORD = "SavePassword";
		public const string XML_NODE_CN_FILES = "Files";
		public const string XML_NODE_CN_FILE = "File";
		public const string XML_ATTR_LINK_ID = "LinkId";
		public const string XML_NODE_SESSION_GUID = "SessionGuid";
		public const string XML_ATTR_SESSION_ID = "SessionId";
		public const string XML_ATTR_REVISION_NUM = "RevisionNum";
		public const string XML_NODE_SYNC = "Sync";
		public const string XML_ATTR_AUTO_SYNC = "AutoSync";
		public const string XML_ATTR_AUTO_START = "AutoStart";
		public const string XML_ATTR_PIM_GUID = "PIMGuid";
		public const string XML_NODE_RESOLVE_CONFLICT = "ResolveConflicts";
		public const string XML_NODE_ACCU_CARD = "AccuCard";
		public const string XML_ATTR_ENABLE = "Enable";
		public const string XML_ATTR_ENABLE_ALL = "EnableAll";
		public const string XML_ATTR_AC_SERVICE_ENABLED = "ServiceEnabled";
		public const string XML_NODE_AC_CONTACTS = "AccuCardContacts";
		public const string XML_NODE_CONTACT = "Contact";
		public const string XML_ATTR_PIM_ID = "PIM_Id";
		public const string XML_ATTR_PARENT_ID = "ParentId";
		public const string XML_ATTR_PARENT_STORE_ID = "ParentStoreId";

		/// <summary>
		/// Paths are relative to whatever node they are evaluated against; in the _FORMAT ones each
		/// value substituted sits inside double quotes, so it must not itself contain a double
		/// quote.
		/// </summary>
		public const string XPATH_ROOT = "ValbeVanPlugIn";
		public const string XPATH_ATTR_SAVE_PASSWORD = "@SavePassword";
		/// <summary>
		/// Built from XML_NODE_CN_FILES and XML_NODE_CN_FILE.
		/// </summary>
		public const string XPATH_CN_FILES_FILE = "Files/File";
		public const string XPATH_CN_FILE_FORMAT = "File[@Id=\"{0}\"]";
		public const string XPATH_ATTR_MAPPED = "@Mapped";
		public const string XPATH_ATTR_MAPPED_NAME = "@MappedName";
		public const string XPATH_ATTR_ID = "@Id";
		public const string XPATH_ATTR_TRMAP_ID = "@TrMapId";
		public const string XPATH_ATTR_STORE_ID = "@StoreId";
		public const string XPATH_ATTR_FOLDER_PATH = "@Path";
		public const string XPATH_ATTR_SYNC_REVISION_NUM = "@SyncCNRevisionNum";
		public const string XPATH_ATTR_LAST_SYNC_TIME = "@LastSyncTime";
		public const string XPATH_ATTR_NUM_OF_CONTACTS = "@NumOfContacts";
		/// <summary>
		/// Selects the text child nodes of the current element.
		/// </summary>
		public const string XPATH_NODE_TEXT = "text()";
		public const string XPATH_PIM_WITH_GUID_FORMAT = "PIM[@GUID=\"{0}\"]";
		public const string XPATH_ATTR_GUID = "@GUID";
		public const string XPATH_ATTR_SUPPORT_IMAGE = "@SupportImage";
		public const string XPATH_ATTR_AC_REMIND_OPTION	= "@ACRemindOption";
		public const string XPATH_ATTR_PROFILE = "@Profile";
		public const string XPATH_ATTR_CONFIRM_REMOVAL	= "@ConfirmRemoval";
		public const string XPATH_PIM_FOLDERS_FOLDER = "DBFolders/DBFolder";
		public const string XPATH_PIM_FOLDERS_FOLDER_SYNC = "DBFolders/DBFolder[@Sync=\"1\"]";
		public const string XPATH_PIM_FOLDER_FILE_FORMAT = "DBFolder[@Id=\"{0}\" and @Mapped=\"{1}\"]";
		public const string XPATH_ATTR_SYNC = "@Sync";
		public const string XPATH_ATTR_DOWNLOAD = "@Download";
		public const string XPATH_SYNC_NODE_WITH_PIMGUID_FORMAT = "Sync[@PIMGuid=\"{0}\"]";
		public const string XPATH_ATTR_AUTO_SYNC = "@AutoSync";
		public const string XPATH_ATTR_AUTO_START = "@AutoStart";
		public const string XPATH_ATTR_ENABLE = "@Enable";
		public const string XPATH_ATTR_ENABLE_ALL = "@EnableAll";
		public const string XPATH_ATTR_AC_SERVICE_ENABLED = "@ServiceEnabled";
		public const string XPATH_ATTR_LINK_ID = "@LinkId";
		public const string XPATH_ATTR_REVISION_NUM = "@RevisionNum";
		public const string XPATH_ATTR_PIM_ID = "@PIM_Id";
		public const string XPATH_ATTR_PARENT_ID = "@ParentId";
		public const string XPATH_ATTR_PARENT_STORE_ID = "@ParentStoreId";
		public const string XPATH_CONTACT_WITH_ID_FORMAT = "Contact[@Id=\"{0}\"]";
		public const string XPATH_AC_CONTACTS_CONTACT = "AccuCardContacts/Contact";
		/// <summary>
		/// Reaches the SessionId attribute on the SessionGuid element, combining
		/// XML_NODE_SESSION_GUID and XML_ATTR_SESSION_ID.
		/// </summary>
		public const string XPATH_SESSION_ID = "SessionGuid/@SessionId";
		#endregion

		#endregion
	}
}
