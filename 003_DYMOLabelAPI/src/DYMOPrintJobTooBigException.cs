/*
 * Exception for a print job judged too big; each constructor passes its message and inner
 * exception to Exception unchanged.
 */
using System;

namespace DYMO.LabelAPI
{
    public class DYMOPrintJobTooBigException:Exception
    {
        public DYMOPrintJobTooBigException() : base()
        {
        }

        public DYMOPrintJobTooBigException(String message) : base(message)
        {
        }

        public DYMOPrintJobTooBigException(String message, Exception inner) : base(message, inner)
        {

        }
    }
}
