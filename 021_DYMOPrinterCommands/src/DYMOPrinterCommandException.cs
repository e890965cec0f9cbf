/*
 * Exception that carries one of the numeric error codes declared here beside its message and an
 * optional inner exception.
 */
using System;

namespace DYMO.PrinterCommands {
    public class DYMOPrinterCommandException : Exception {
        public const int ERROR_CODE_RESPONSE_LENGTH_MISMATCH = 1;
        public const int ERROR_CODE_UNABLE_TO_CONNECT = 2;
        public const int ERROR_CODE_READ_TIMEOUT = 3;
        public const int ERROR_CODE_DISCONNECT_FAILURE = 3;
        public const int ERROR_CODE_UNKNOWN = 999;
        public const int ERROR_INVALID_DATA=13;
        public const int ERROR_WRITE_FAULT =29;

        public int ErrorCode { get; private set; }

        public DYMOPrinterCommandException(int errorCode, string message)
            : this(errorCode, message, null) {
        }

        public DYMOPrinterCommandException(int errorCode, string message, Exception inner)
            : base(message, inner) {
            // ErrorCode is set only here, once per instance.
            ErrorCode = errorCode;
        }
    }
}
