namespace Windows.Win32.Devices.DeviceAndDriverInstallation;

/// <summary>
/// Configuration Manager result codes. CR_SUCCESS is zero and every failure is non-zero. Several
/// names are aliases that share a value with their newer name.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.183+73e6125f79.RR")]
internal enum CONFIGRET : uint
{
    CR_SUCCESS = 0x00000000,              //  Successful completion.
    CR_DEFAULT = 0x00000001,              //  Default code; unexpected error.
    CR_OUT_OF_MEMORY = 0x00000002,              //  Unable to allocate needed memory.
    CR_INVALID_POINTER = 0x00000003,              //  Pointer to outside of user address space.
    CR_INVALID_FLAG = 0x00000004,              //  One or more flags are invalid.
    CR_INVALID_DEVNODE = 0x00000005,              //  'dnDevInst' arg is not a valid devnode
    /// <summary>
    /// Same value as CR_INVALID_DEVNODE, so a switch cannot list both names as cases.
    /// </summary>
    CR_INVALID_DEVINST = CR_INVALID_DEVNODE,  //  Old name of CR_INVALID_DEVNODE.
    CR_INVALID_RES_DES = 0x00000006,              //  'ResourceDes' arg is not a valid resource des.
    CR_INVALID_LOG_CONF = 0x00000007,              //  'lcdLogConfToQuery' arg = not a valid log conf.
    CR_INVALID_ARBITRATOR = 0x00000008,              //  'ardCommitArb' arg = not a valid registered arb.
    CR_INVALID_NODELIST = 0x00000009,              //  'pNodeList' arg = not a valid node list.
    CR_DEVNODE_HAS_REQS = 0x0000000A,              //  'dnDevInst' arg = a devnode with requirements.
    /// <summary>
    /// Alias of CR_DEVNODE_HAS_REQS with the same value.
    /// </summary>
    CR_DEVINST_HAS_REQS = CR_DEVNODE_HAS_REQS,  //  Old name of CR_DEVNODE_HAS_REQS.
    CR_INVALID_RESOURCEID = 0x0000000B,              //  'ResourceID' arg is not a valid res des ID.
    CR_DLVXD_NOT_FOUND = 0x0000000C,              //  SWCR_DlvxdInit failed for hw Windows95 devnode.
    CR_NO_SUCH_DEVNODE = 0x0000000D,              //  Requested devnode was not found.
    /// <summary>
    /// Alias of CR_NO_SUCH_DEVNODE with the same value.
    /// </summary>
    CR_NO_SUCH_DEVINST = CR_NO_SUCH_DEVNODE,  //  Old name of CR_NO_SUCH_DEVNODE.
    CR_NO_MORE_LOG_CONF = 0x0000000E,              //  'ldlNextLc' is not a valid log conf.
    CR_NO_MORE_RES_DES = 0x0000000F,              //  'ResourceID' is not a valid res des.
    CR_ALREADY_SUCH_DEVNODE = 0x00000010,              //  Oops.
    /// <summary>
    /// Alias of CR_ALREADY_SUCH_DEVNODE with the same value.
    /// </summary>
    CR_ALREADY_SUCH_DEVINST = CR_ALREADY_SUCH_DEVNODE,  //  Old name of CR_ALREADY_SUCH_DEVNODE.
    CR_INVALID_RANGE_LIST = 0x00000011,              //  Range list is not valid.
    CR_INVALID_RANGE = 0x00000012,              //  Range is not valid.
    CR_FAILURE = 0x00000013,              //  General failure, unspecified error.
    CR_NO_SUCH_LOGICAL_DEV = 0x00000014,              //  No longer used.
    CR_CREATE_BLOCKED = 0x00000015,              //  Create operation disallowed by veto.
    CR_NOT_SYSTEM_VM = 0x00000016,              //  No longer used.
    CR_REMOVE_VETOED = 0x00000017,              //  Removal of devnode disallowed by veto.
    CR_APM_VETOED = 0x00000018,              //  No longer used.
    CR_INVALID_LOAD_TYPE = 0x00000019,              //  Trying to load a driver of an unknown type.
    CR_BUFFER_SMALL = 0x0000001A,              //  Insufficient buffer to recieve results.
    CR_NO_ARBITRATOR = 0x0000001B,              //  Given config cannot be satisfied.
    CR_NO_REGISTRY_HANDLE = 0x0000001C,              //  Failed to open registry key.
    CR_REGISTRY_ERROR = 0x0000001D,              //  Failed registry operation.
    CR_INVALID_DEVICE_ID = 0x0000001E,              //  No longer used.
    CR_INVALID_DATA = 0x0000001F,              //  Invalid data of some sort.
    CR_INVALID_API = 0x00000020,              //  No longer used.
    CR_DEVLOADER_NOT_READY = 0x00000021,              //  No loader for legacy hw.
    CR_NEED_RESTART = 0x00000022,              //  Indicate restart after registry change.
    CR_NO_MORE_HW_PROFILES = 0x00000023,              //  no more hardware profile.
    CR_DEVICE_NOT_THERE = 0x00000024,              //  Device has been removed.
    CR_NO_SUCH_VALUE = 0x00000025,              //  Value does not exist.
    CR_WRONG_TYPE = 0x00000026,              //  DataType is incorrect.
    CR_INVALID_PRIORITY = 0x00000027,              //  No longer used.
    CR_NOT_DISABLEABLE = 0x00000028,              //  Specified operation cannot disable target.
    CR_FREE_RESOURCES = 0x00000029,              //  Warm eject detected w/o order/release.
    CR_QUERY_VETOED = 0x0000002A,              //  Query operation disallowed by veto.
    CR_CANT_SHARE_IRQ = 0x0000002B,              //  Device cannot share IRQ with another device.
    CR_NO_DEPENDENT = 0x0000002C,              //  Device has no dependants.
    CR_SAME_RESOURCES = 0x0000002D,              //  No longer used.
    CR_NO_SUCH_REGISTRY_KEY = 0x0000002E,              //  No hw profile registry root key.
    CR_INVALID_MACHINENAME = 0x0000002F,              //  Non-NULL remote machine handle.
    CR_REMOTE_COMM_FAILURE = 0x00000030,              //  Pipe read failed.
    CR_MACHINE_UNAVAILABLE = 0x00000031,              //  Unable to connect to remote machine.
    CR_NO_CM_SERVICES = 0x00000032,              //  Windows 95 - Net start failed.
    CR_ACCESS_DENIED = 0x00000033,              //  Windows NT - Logged in as non-administrator(access denied).
    CR_CALL_NOT_IMPLEMENTED = 0x00000034,              //  This function not supported on this version of 'OS'
    CR_INVALID_PROPERTY = 0x00000035,              //  Device interface property is invalid.
    CR_DEVICE_INTERFACE_ACTIVE = 0x00000036,              //  Device interface is active.
    CR_NO_SUCH_DEVICE_INTERFACE = 0x00000037,              //  Device interface not registered.
    CR_INVALID_REFERENCE_STRING = 0x00000038,              //  Invalid reference string passed in.
    CR_INVALID_CONFLICT_LIST = 0x00000039,              //  Invalid conflict list passed in (client is unable to load conflict dll).
    CR_INVALID_INDEX = 0x0000003A,              //  Invalid index passed in.
    CR_INVALID_STRUCTURE_SIZE = 0x0000003B,              //  Invalid structure size passed in.
    /// <summary>
    /// A count, not a result. It is one more than the highest code, 0x3B, so valid results lie
    /// between 0 and 0x3B.
    /// </summary>
    NUM_CR_RESULTS = 0x0000003C,              //  Number of CR_ error codes.
}
