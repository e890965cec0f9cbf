/*
 * Wraps the Windows HTTP Server API configuration functions so the host can read, add and remove
 * SSL certificate bindings and URL reservations. The constructor initializes the API in
 * configuration mode, and Dispose or the finalizer terminates it, so each query, set or delete
 * call belongs between the two on a live instance. The set and delete methods pass buffers already
 * prepared by SslConfig and UrlAclConfig and return the raw status as a WinError. GetSslSet builds
 * its own query and converts the result into an SslSet.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
namespace DYMO.CALROREX.Printing.Host {
    internal sealed class HttpServer : IDisposable {
        /// <summary>
        /// Only HTTP_INITIALIZE_CONFIG is used in this class, which enables the configuration
        /// functions without the request-handling server functions.
        /// </summary>
        [Flags]
        public enum HttpInitFlags : uint {
            HTTP_INITIALIZE_SERVER = 0x00000001,
            HTTP_INITIALIZE_CONFIG = 0x00000002,
        }
        /// <summary>
        /// Bit values for the CertCheckMode field of HTTP_SERVICE_CONFIG_SSL_PARAM, combinable
        /// because of the Flags attribute.
        /// </summary>
        [Flags]
        public enum ClientCertCheckMode {
            NoVerifyRevocation = 0x00000001,
            CachedRevocationOnly = 0x00000002,
            UseRevocationFreshnessTime = 0x00000004,
            NoUsageCheck = 0x00010000,
        }
        /// <summary>
        /// Bit values for the Flags field of HTTP_SERVICE_CONFIG_SSL_PARAM.
        /// </summary>
        [Flags]
        public enum SslConfigFlag {
            UseDSMapper = 0x00000001,
            NegotiateClientCertificates = 0x00000002,
            DoNotRouteToRawIsapiFilters = 0x00000004,
        }
        /// <summary>
        /// Members take the default values 0 through 5 in declaration order, which must match the
        /// native enumeration, so reordering or inserting members would send the wrong
        /// configuration ID; this class uses only SSLCertInfo (1) and UrlAclInfo (2).
        /// </summary>
        public enum HTTP_SERVICE_CONFIG_ID : uint {
            HttpServiceConfigIPListenList,
            HttpServiceConfigSSLCertInfo,
            HttpServiceConfigUrlAclInfo,
            HttpServiceConfigTimeout,
            HttpServiceConfigCache,
            HttpServiceConfigMax,
        }
        /// <summary>
        /// Exact looks up a single key; Next walks the records using the dwToken index of the query
        /// struct.
        /// </summary>
        public enum HTTP_SERVICE_CONFIG_QUERY_TYPE {
            HttpServiceConfigQueryExact,
            HttpServiceConfigQueryNext,
        }
        /// <summary>
        /// pIpPort points to an unmanaged socket address; GetSslSet fills it from
        /// Win32.MakeSockAddr and frees it itself.
        /// </summary>
        public struct HTTP_SERVICE_CONFIG_SSL_KEY {
            public IntPtr pIpPort;
        }
        /// <summary>
        /// Field order and types must mirror the native structure, because it is marshalled to and
        /// from unmanaged memory field by field; the LPWStr fields travel as pointers to UTF-16
        /// strings.
        /// </summary>
        public struct HTTP_SERVICE_CONFIG_SSL_PARAM {
            public int SslHashLength;
            public IntPtr pSslHash;
            public Guid AppId;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pSslCertStoreName;
            public ClientCertCheckMode CertCheckMode;
            public int RevocationFreshnessTime;
            public int RevocationUrlRetrievalTimeout;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pSslCtlIdentifier;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pSslCtlStoreName;
            public SslConfigFlag Flags;
        }
        public struct HTTP_SERVICE_CONFIG_SSL_SET {
            public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
            public HTTP_SERVICE_CONFIG_SSL_PARAM ParamDesc;
        }
        /// <summary>
        /// dwToken only matters for Next queries; GetSslSet leaves it zero.
        /// </summary>
        public struct HTTP_SERVICE_CONFIG_SSL_QUERY {
            public HTTP_SERVICE_CONFIG_QUERY_TYPE QueryDesc;
            public HTTP_SERVICE_CONFIG_SSL_KEY KeyDesc;
            public int dwToken;
        }
        public struct HTTP_SERVICE_CONFIG_URLACL_KEY {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pUrlPrefix;
        }
        public struct HTTP_SERVICE_CONFIG_URLACL_PARAM {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pStringSecurityDescriptor;
        }
        public struct HTTP_SERVICE_CONFIG_URLACL_SET {
            public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;
            public HTTP_SERVICE_CONFIG_URLACL_PARAM ParamDesc;
        }
        /// <summary>
        /// Sequential layout keeps major ahead of minor, the order HttpInitialize reads when this
        /// struct is passed by value.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct HTTPAPI_VERSION {
            public UInt16 major;
            public UInt16 minor;
            public HTTPAPI_VERSION(UInt16 majorVersion, UInt16 minorVersion) {
                major = majorVersion;
                minor = minorVersion;
            }
        }
        [DllImport("httpapi.dll")]
        private static extern uint HttpInitialize(HTTPAPI_VERSION version, HttpInitFlags flags, IntPtr reserved);
        [DllImport("httpapi.dll")]
        private static extern uint HttpQueryServiceConfiguration(
            IntPtr ServiceHandle,
            HTTP_SERVICE_CONFIG_ID ConfigId,
            IntPtr pInputConfigInfo,
            uint InputConfigInfoLength,
            IntPtr pOutputConfigInfo,
            uint OutputConfigInfoLength,
            out uint pReturnLength,
            IntPtr pOverlapped);
        [DllImport("httpapi.dll")]
        private static extern uint HttpSetServiceConfiguration(
            IntPtr ServiceHandle,
            HTTP_SERVICE_CONFIG_ID ConfigId,
            IntPtr pConfigInformation,
            uint ConfigInformationLength,
            IntPtr pOverlapped);
        [DllImport("httpapi.dll")]
        private static extern uint HttpDeleteServiceConfiguration(
            IntPtr ServiceHandle,
            HTTP_SERVICE_CONFIG_ID ConfigId,
            IntPtr pConfigInformation,
            uint ConfigInformationLength,
            IntPtr pOverlapped);
        [DllImport("Httpapi.dll")]
        private static extern uint HttpTerminate(HttpInitFlags flags, IntPtr reserved);
        /// <summary>
        /// Version 1.0 with configuration-only initialization is enough for the query, set and
        /// delete configuration calls in this class.
        /// </summary>
        public HttpServer() {
            // Http Server API must be initialized before use
            HttpInitialize(
                new HTTPAPI_VERSION(1, 0),
                HttpInitFlags.HTTP_INITIALIZE_CONFIG,
                IntPtr.Zero);
        }
        /// <summary>
        /// Finalizer path, so the API is still terminated when Dispose is never called.
        /// </summary>
        ~HttpServer() {
            Dispose(false);
        }
        internal SslSet GetSslSet(IPEndPoint endpoint) {
            // Find the SSL certificate set that is registered for the specified IP endpoint
            HTTP_SERVICE_CONFIG_SSL_QUERY inputConfigInfoQuery = new HTTP_SERVICE_CONFIG_SSL_QUERY();
            // With an exact query, only a binding registered for this precise address and port is
            // returned.
            inputConfigInfoQuery.QueryDesc = HTTP_SERVICE_CONFIG_QUERY_TYPE.HttpServiceConfigQueryExact;
            inputConfigInfoQuery.KeyDesc.pIpPort = Win32.MakeSockAddr(endpoint);
            // The query struct, including its socket-address pointer, is copied to unmanaged
            // memory because the native call takes a raw pointer and a byte length.
            int inputConfigInfoQuerySize = Marshal.SizeOf(typeof(HTTP_SERVICE_CONFIG_SSL_QUERY));
            IntPtr pInputConfigInfoQuery = Marshal.AllocHGlobal(inputConfigInfoQuerySize);
            Marshal.StructureToPtr(inputConfigInfoQuery, pInputConfigInfoQuery, false);
            uint returnLength = 0;
            // The first call passes no output buffer so the API reports the needed size in
            // returnLength; when a record exists it fails with ERROR_INSUFFICIENT_BUFFER, while
            // any other result skips the second call.
            UInt32 retVal = HttpQueryServiceConfiguration(
                IntPtr.Zero,
                HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                pInputConfigInfoQuery,
                (uint)inputConfigInfoQuerySize,
                IntPtr.Zero,
                0,
                out returnLength,
                IntPtr.Zero);
            // retVal == 122: The data area passed to a system call is too small
            SslSet retSslConfig = null;
            if (retVal == (uint)WinError.ERROR_INSUFFICIENT_BUFFER) {
                uint outputLength = returnLength;
                // Allocates exactly the size reported by the first call and zeroes it before the
                // second call fills it.
                IntPtr pQuerySslConfig = Marshal.AllocHGlobal((int)outputLength);
                Win32.RtlZeroMemory(pQuerySslConfig, outputLength);
                retVal = HttpQueryServiceConfiguration(
                    IntPtr.Zero,
                    HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                    pInputConfigInfoQuery,
                    (uint)inputConfigInfoQuerySize,
                    pQuerySslConfig,
                    outputLength,
                    out returnLength,
                    IntPtr.Zero);
                if (retVal == (uint)WinError.NO_ERROR) {
                    // The native record lives in pQuerySslConfig, so pointer fields of the
                    // marshalled struct such as pIpPort and pSslHash refer into that buffer and
                    // are invalid once it is freed below.
                    retSslConfig = new SslSet((HTTP_SERVICE_CONFIG_SSL_SET)Marshal.PtrToStructure(pQuerySslConfig, typeof(HTTP_SERVICE_CONFIG_SSL_SET)));
                }
                Marshal.FreeHGlobal(pQuerySslConfig);
            }
            // Both query allocations are released on every path, whether or not a record was
            // found.
            Marshal.FreeHGlobal(inputConfigInfoQuery.KeyDesc.pIpPort);
            Marshal.FreeHGlobal(pInputConfigInfoQuery);
            // Callers never receive null: when the endpoint has no binding or either query fails,
            // an empty SslSet is returned.
            return retSslConfig ?? new SslSet();
        }
        /// <summary>
        /// Registers an SSL binding from the unmanaged buffer held by config; the service handle
        /// and overlapped arguments are reserved and passed as zero, and the native status is
        /// returned unchanged for the caller to check.
        /// </summary>
        internal WinError SetSslConfig(SslConfig config) {
            UInt32 retVal = HttpSetServiceConfiguration(
                IntPtr.Zero,
                HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                config.ConfigPtr,
                config.ConfigSize,
                IntPtr.Zero);
            return (WinError)retVal;
        }
        /// <summary>
        /// Removes the binding identified by the key in config's buffer, using the same calling
        /// pattern as SetSslConfig.
        /// </summary>
        internal WinError DeleteSslConfig(SslConfig config) {
            UInt32 retVal = HttpDeleteServiceConfiguration(
                IntPtr.Zero,
                HTTP_SERVICE_CONFIG_ID.HttpServiceConfigSSLCertInfo,
                config.ConfigPtr,
                config.ConfigSize,
                IntPtr.Zero);
            return (WinError)retVal;
        }
        /// <summary>
        /// Same pattern as SetSslConfig, but for a URL reservation whose buffer UrlAclConfig
        /// prepared.
        /// </summary>
        internal WinError SetUrlAclConfig(UrlAclConfig config) {
            UInt32 retVal = HttpSetServiceConfiguration(
                IntPtr.Zero,
                HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
                config.ConfigPtr,
                config.ConfigSize,
                IntPtr.Zero);
            return (WinError)retVal;
        }
        /// <summary>
        /// Removes the URL reservation described by config's buffer and returns the native status.
        /// </summary>
        internal WinError DeleteUrlAclConfig(UrlAclConfig config) {
            UInt32 retVal = HttpDeleteServiceConfiguration(
                IntPtr.Zero,
                HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
                config.ConfigPtr,
                config.ConfigSize,
                IntPtr.Zero);
            return (WinError)retVal;
        }
        /// <summary>
        /// Suppressing finalization after this explicit call keeps the finalizer from calling
        /// HttpTerminate again for the same instance.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// disposing is not consulted because no managed resources are held; both paths only undo
        /// the constructor's HttpInitialize, using the same flag.
        /// </summary>
        private void Dispose(bool disposing) {
            // Tell the System API that we're shutting down, so it can free state held for the process
            HttpTerminate(HttpInitFlags.HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
        }
    }
}
