/*
 * Late-bound IDispatch contract that lets COM clients query auto-cut support on DZ printers.
 */
using System;
using System.Runtime.InteropServices;

namespace DYMO.Label.Framework.Com {

    [Guid("6EF267DB-1DF5-46B4-80AF-7C5BAA690F00")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IDZPrinter: IPrinter {

        bool IsAutoCutSupported { get; }

    }
}
