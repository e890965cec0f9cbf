/*
 * Declares an exception type with no members of its own beyond constructors that forward to
 * Exception.
 */
using System;

namespace DYMO.LabelAPI
{
    public class DYMOBarcodeEngineException : Exception
    {
        public DYMOBarcodeEngineException()
        {
        }

        public DYMOBarcodeEngineException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException.
        /// </summary>
        public DYMOBarcodeEngineException(string message, System.Exception inner)
            : base(message, inner)
        {
        }
    }
}
