/*
 * Defines a runtime exception that carries an ExceptionId beside the usual message and inner
 * exception, plus a layout subtype that passes both straight to the base.
 */
using DYMO.Common;
using System;

namespace DYMO.CALROREX.Runtime
{
    [NoCoverage]
    public class CalrorexRuntimeException : Exception
    {
        /// <summary>
        /// Set by every constructor and never changed afterwards.
        /// </summary>
        readonly ExceptionId _exceptionId;

        public ExceptionId ExceptionId
        {
            get { return _exceptionId; }
        }

        /// <summary>
        /// Only the id is supplied; the message is the default one from Exception.
        /// </summary>
        public CalrorexRuntimeException(ExceptionId exceptionId)
            :base()
        {
            _exceptionId = exceptionId;
        }

        public CalrorexRuntimeException(string message, ExceptionId exceptionId)
            : base(message)
        {
            _exceptionId = exceptionId;
        }
        public CalrorexRuntimeException(string message, Exception innerException, ExceptionId exceptionId)
            : base(message, innerException)
        {
            _exceptionId = exceptionId;
        }
    }

    /// <summary>
    /// Adds no state, so catching it picks out layout failures while ExceptionId still comes from
    /// the base class.
    /// </summary>
    public class InvalidLayoutException : CalrorexRuntimeException
    {
        public InvalidLayoutException(string message, ExceptionId exceptionId)
            : base(message, exceptionId)
        {
        }
    }
}
