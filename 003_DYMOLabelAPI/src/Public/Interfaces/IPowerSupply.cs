/*
 * Power supply state, where Unknown is zero and so the default value, with an event carrying the
 * new status.
 */
using System;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public enum EPowerSupply
    {
        Unknown = 0,
        Present,
        NotPresent
    }

    public interface IPowerSupply
    {
        event EventHandler<EPowerSupply> PowerSupplyStatusChanged;
        EPowerSupply Status { get; }
    }
}
