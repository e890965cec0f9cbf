/*
 * Names the numeric session change codes 1 through 0xb as a public enum, covering console and
 * remote connect and disconnect, logon and logoff, lock and unlock, remote control, create and
 * terminate.
 */
using Microsoft.Win32.SafeHandles;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

namespace DYMO.CALROREX.Printing.Host
{
	#region Session change notification
	public enum SessionState
	{
		WTS_CONSOLE_CONNECT = 1,
		WTS_CONSOLE_DISCONNECT = 2,
		WTS_REMOTE_CONNECT = 3,
		WTS_REMOTE_DISCONNECT = 4,
		WTS_SESSION_LOGON = 5,
		WTS_SESSION_LOGOFF = 6,
		WTS_SESSION_LOCK = 7,
		WTS_SESSION_UNLOCK = 8,
		WTS_SESSION_REMOTE_CONTROL = 9,
		WTS_SESSION_CREATE = 0xa,
		WTS_SESSION_TERMINATE = 0xb
	}
	#endregion
}
