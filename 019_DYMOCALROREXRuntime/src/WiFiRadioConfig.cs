/*
 * Radio roles are marked as flags, and MultiRole's value 3 equals Station (1) combined with
 * AccessPoint (2).
 */
using System;

using System.Windows;
using System.Drawing.Printing;
using System.Printing;
using System.Net.NetworkInformation;
using DYMO.Common;

namespace DYMO.CALROREX.Runtime
{
    [Flags]
    public enum WiFiRadioConfig
    {
        Off = 0,
        Station = 1,
        AccessPoint = 2,
        MultiRole = 3,
    }
}
