namespace DYMO.CALROREX.Printing.Host
{
	/// <summary>
	/// Windows error codes returned by the HTTP Server API configuration calls.
	/// </summary>
	enum WinError : uint
	{
		NO_ERROR = 0,
		ERROR_FILE_NOT_FOUND = 2,
		ERROR_ACCESS_DENIED = 5,
		ERROR_INVALID_PARAMETER = 87,
		ERROR_INSUFFICIENT_BUFFER = 122,
		ERROR_ALREADY_EXISTS = 183,
		ERROR_NO_MORE_ITEMS = 259,
	}

	/// <summary>
	/// Values mirror the native WTS_INFO_CLASS; members must not be reordered.
	/// </summary>
	enum WTS_INFO_CLASS
	{
		WTSInitialProgram, WTSApplicationName, WTSWorkingDirectory, WTSOEMId, WTSSessionId, WTSUserName,
		WTSWinStationName, WTSDomainName, WTSConnectState, WTSClientBuildNumber, WTSClientName,
		WTSClientDirectory, WTSClientProductId, WTSClientHardwareId, WTSClientAddress, WTSClientDisplay,
		WTSClientProtocolType, WTSIdleTime, WTSLogonTime, WTSIncomingBytes, WTSOutgoingBytes,
		WTSIncomingFrames, WTSOutgoingFrames, WTSClientInfo, WTSSessionInfo, WTSSessionInfoEx,
	}

	enum WTS_CONNECTSTATE_CLASS
	{
		WTSActive, WTSConnected, WTSConnectQuery, WTSShadow, WTSDisconnected, WTSIdle, WTSListen, WTSReset,
		WTSDown, WTSInit,
	}

	enum WTS_SESSIONSTATE_FLAGS : int
	{
		WTS_SESSIONSTATE_UNKNOWN = -1,
		WTS_SESSIONSTATE_LOCK = 0,
		WTS_SESSIONSTATE_UNLOCK = 1,
	}
}
