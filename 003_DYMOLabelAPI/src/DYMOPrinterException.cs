/*
 * Declares an Exception subclass whose constructors pass any message and inner exception straight
 * to the base class.
 */
using System;

namespace DYMO.LabelAPI
{
    public class DYMOPrinterException : Exception
    {
        public DYMOPrinterException() { }
        public DYMOPrinterException(string message) : base(message) { }
        public DYMOPrinterException(string message, Exception inner) : base(message, inner) { }
    }
}
