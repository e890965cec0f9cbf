using System;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    /// <summary>
    /// An exception that carries an ExceptionId beside the usual message and inner exception. Its
    /// three constructors match the standard Exception ones, each with the id added and stored for
    /// read-only access.
    /// </summary>
    [NoCoverage]
    public class PaperNameNotSupportedException : Exception
    {
        private readonly ExceptionId _exceptionId;

        public ExceptionId ExceptionId
        {
            get { return _exceptionId; }
        }

        public PaperNameNotSupportedException(ExceptionId exceptionId)
        {
            _exceptionId = exceptionId;
        }

        public PaperNameNotSupportedException(string message, ExceptionId exceptionId)
            : base(message)
        {
            _exceptionId = exceptionId;
        }

        public PaperNameNotSupportedException(string message, Exception innerException, ExceptionId exceptionId)
		: base(message, innerException)
        {
            _exceptionId = exceptionId;
        }
    }

}
