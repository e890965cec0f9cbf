/*
 * Event data that carries a settable message string for RSS reader errors.
 */
using System;

namespace DYMO.CALROREX
{


public class RssReaderErrorEventArgs : EventArgs
{
    private string message;
    public string Message
    {
        get { return message; }
        set { message = value; }
    }
}

}
