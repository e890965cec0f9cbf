/*
 * Forwards printer status and command calls to a public static type in a separately loaded
 * library, found by name through reflection. The type is resolved once, when the class is first
 * used. Each call then looks up its method by name, invokes it with the arguments boxed in order
 * and casts the result back.
 */
using DYMO.CrossPlatform.Common.Windows.Helpers;
using System;
using System.Reflection;

namespace DYMO.LabelAPI.Windows.Printers
{
  /// <summary>
  /// Calls PrintingSupportLibrary.dll through reflection, by method name, like LW5xxCommunicationGateway:
  /// spooler state of a queue, legacy status replies and raw/control commands of the 5xx printers.
  /// </summary>
  public class PrintingSupportGateway
  {
    /// <summary>
    /// Only the static constructor sets this; if loading fails, every later use of the class throws
    /// TypeInitializationException.
    /// </summary>
    private static Type _printingSupportGatewayType;

    private const string ASSEMBLY_NAME = "PrintingSupportLibrary.dll";

    static PrintingSupportGateway()
    {
      _printingSupportGatewayType = FileLoader.LoadAssembly(ASSEMBLY_NAME).GetType("DYMO.Managed.PrintingSupportGateway");
    }

    public static bool IsPrinterConnected(string printerName)
    {
      return (bool)GetStaticMethod("IsPrinterConnected").Invoke(null, new object[] { printerName });
    }

    public static bool IsPrinterNetworked(string printerName)
    {
      return (bool)GetStaticMethod("IsPrinterNetworked").Invoke(null, new object[] { printerName });
    }

    public static string GetLabelWriterStatus(string printerName, bool isNetworked)
    {
      return (string)GetStaticMethod("GetLabelWriterStatus").Invoke(null, new object[] { printerName, isNetworked });
    }

    public static byte[] GetTapePrinterStatus(string printerName)
    {
      return (byte[])GetStaticMethod("GetTapePrinterStatus").Invoke(null, new object[] { printerName });
    }

    public static byte[] PrinterControl5xx(string printerName, bool requiresLock, int direction, int objectId, byte[] payload, bool hasResponse, int delay)
    {
      return (byte[])GetStaticMethod("PrinterControl5xx").Invoke(null, new object[] { printerName, requiresLock, direction, objectId, payload, hasResponse, delay });
    }

    public static byte[] SendRawCommand5xx(string printerName, byte[] request, int responseLength, bool requiresLock)
    {
      return (byte[])GetStaticMethod("SendRawCommand5xx").Invoke(null, new object[] { printerName, request, responseLength, requiresLock });
    }

    /// <summary>
    /// GetMethod returns null when no public static method has this name and throws
    /// AmbiguousMatchException when several do; errors thrown inside an invoked method arrive
    /// wrapped in TargetInvocationException.
    /// </summary>
    private static MethodInfo GetStaticMethod(string name)
    {
      return _printingSupportGatewayType.GetMethod(name, BindingFlags.Static | BindingFlags.Public);
    }
  }
}
