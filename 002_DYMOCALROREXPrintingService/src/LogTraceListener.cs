/*
 * Appends trace output to a UTF-8 file with no byte order mark. Before each write it checks the
 * file size, and once the file passes LogSize bytes it rolls it over. Only one archive is kept,
 * under the ".1" suffix.
 */
using System;
using System.IO;
using System.Text;
namespace DYMO.CALROREX.Printing.Service
{
  using System.Diagnostics;

  internal class LogTraceListener : TextWriterTraceListener
  {
    private string _fileName = null;

    public LogTraceListener(string fileName, string name, TraceOptions options, int logSize)
    {
      _fileName = fileName;
      LogSize = logSize;
      this.TraceOutputOptions = options;
      this.Writer = GetWriter();
    }

    public int LogSize { get; set; }

    public override void Write(string message)
    {
      CheckLogSize();
      base.Write(message);
    }

    public override void WriteLine(string message)
    {
      CheckLogSize();
      base.WriteLine(message);
    }

    private StreamWriter GetWriter()
    {
      try
      {
        // Opening with append set to true keeps earlier log text across restarts. If the file
        // cannot be opened, the writer is null.
        return new StreamWriter(this._fileName, true, new UTF8Encoding(false), 4096);
      }
      catch (Exception)
      {
        return null;
      }
    }

    private void CheckLogSize()
    {
      try
      {
        if (string.IsNullOrEmpty(_fileName))
        {
          return;
        }
        // The size is checked before writing, so a file can exceed LogSize by one message. For
        // example, with LogSize 1000 and a 1001-byte file, the next write archives the file first.
        if (File.Exists(_fileName) && (new FileInfo(_fileName)).Length > LogSize)
        {
          // Close releases the file handle so Move can succeed. Deleting the old archive first
          // stops Move failing on an existing target.
          Close();
          string logArchive = _fileName + ".1";
          File.Delete(logArchive);
          File.Move(_fileName, logArchive);
          this.Writer = GetWriter();
        }
      }
      catch (Exception)
      {
        // ignore
      }
    }

  }
}
