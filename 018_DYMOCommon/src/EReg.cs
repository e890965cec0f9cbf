/*
 * Wraps exported functions of the native dymoreg.dll. Each public call except SetLocale first
 * hands the current thread's UI culture LCID to the native SetLocale, then forwards the window
 * handle and product name, marshalled as ANSI strings.
 */
using System.Threading;
using System.Runtime.InteropServices;

namespace DYMO.Common
{
  [NoCoverage]
  public static class EReg
  {
    #region P/Invokes

    private static class NativeMethods
    {
      [DllImport("dymoreg.dll", EntryPoint = "RegisterNow", CharSet = CharSet.Ansi)]
      internal static extern void _RegisterNow(int windowHandle, string productName);

      [DllImport("dymoreg.dll", EntryPoint = "Startup", CharSet = CharSet.Ansi)]
      internal static extern int _Startup(int windowHandle, string productName);

      [DllImport("dymoreg.dll", EntryPoint = "Survey", CharSet = CharSet.Ansi)]
      internal static extern void _Survey();

      [DllImport("dymoreg.dll", EntryPoint = "SetLocale", CharSet = CharSet.Ansi)]
      internal static extern void _SetLocale(int localeId);
    }
    #endregion

    public static void RegisterNow(int windowHandle, string productName)
    {
      // The locale is sent again on every call, not once, so a UI culture changed since the last
      // call takes effect on this one.
      SetLocale(Thread.CurrentThread.CurrentUICulture.LCID);
      NativeMethods._RegisterNow(windowHandle, productName);
    }

    public static int Startup(int windowHandle, string productName)
    {
      SetLocale(Thread.CurrentThread.CurrentUICulture.LCID);
      // The native Startup result is returned unchanged; this wrapper does not interpret it.
      return NativeMethods._Startup(windowHandle, productName);
    }

    public static void Survey()
    {
      SetLocale(Thread.CurrentThread.CurrentUICulture.LCID);
      NativeMethods._Survey();
    }

    public static void SetLocale(int localeId)
    {
      NativeMethods._SetLocale(localeId);
    }
  }
}
