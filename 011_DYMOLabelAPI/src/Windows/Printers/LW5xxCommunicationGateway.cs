/*
 * Reaches an external communication library only through reflection. The static constructor loads
 * the assembly once and resolves one type. Each public wrapper then looks up a public static
 * method by name on that type, invokes it with boxed arguments and casts the result. The CLR runs
 * the static constructor before the first wrapper call.
 */
using DYMO.CrossPlatform.Common.Windows.Helpers;
using System;
using DYMO.LabelAPI.Helpers;
using DYMO.LabelAPI.Interfaces;
using System.Reflection;

namespace DYMO.LabelAPI.Windows.Printers
{
  public class LW5xxCommunicationGateway
  {
    private static Type _lw5xxGatewayType;

    private const string ASSEMBLY_NAME = "LW5xxCommunicationLibrary.dll";

    static LW5xxCommunicationGateway()
    {
      _lw5xxGatewayType = FileLoader.LoadAssembly(ASSEMBLY_NAME).GetType("DYMO.Managed.LW5xxCommunicationGateway");
    }

    public static byte[] GetStatus(string printerName, bool isNetworked, bool hasRollSwitching)
    {
      return (byte[])GetStaticMethod("GetStatus").Invoke(null, new object[] { printerName, isNetworked, hasRollSwitching });
    }

    public static byte[] GetLANConfigOverUSB(string printerName)
    {
      return (byte[])GetStaticMethod("GetEthernetConfiguration").Invoke(null, new object[] { printerName });
    }

    public static int SetLANConfigOverUSB(string printerName, byte[] configBytes)
    {
      return (int)GetStaticMethod("SetEthernetConfiguration").Invoke(null, new object[] { printerName, configBytes });
    }

    /// <summary>
    /// The method is looked up on every call; nothing is cached apart from the type.
    /// </summary>
    private static MethodInfo GetStaticMethod(string name)
    {
      return _lw5xxGatewayType.GetMethod(name, BindingFlags.Static | BindingFlags.Public);
    }
  }
}
