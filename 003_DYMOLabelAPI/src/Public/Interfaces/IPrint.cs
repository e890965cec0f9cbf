/*
 * Contract for printing one label or a batch of labels at a given resolution, with a State
 * property and a change event. The event uses plain EventHandler, so handlers read State for the
 * new value, and Idle is zero and so the default.
 */
using DYMO.LabelAPI.Interfaces;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public enum EPrintState
    {
        Idle = 0,
        Printing,
        Error
    }

    public interface IPrint
    {
        Task Print(ILabel<ILayoutManager> label, PrintParameters printParam, IResolution resolution);

        Task Print(IEnumerable<ILabel<ILayoutManager>> labels, PrintParameters printParam, IResolution resolution);

        event EventHandler PrintStateChanged;

        EPrintState State { get; }
    }
}
