/*
 * Battery level and charging state, with an event that carries the new level as an int.
 */
using System;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IBattery
    {
        event EventHandler<int> BatteryLevelChanged;
        int BatteryLevel { get; }
        bool IsCharging { get; }
    }
}
