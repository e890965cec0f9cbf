/*
 * Holds the last-used label file and layout, and an optional file to always open at start.
 */
using System.Windows;

namespace DYMO.CALROREX
{
    public class LabelFileSettings
    {
        public string LastUsedLabelFile { get; set; }
        public string LastUsedLayoutName { get; set; }
        public bool IsLastUsedFileUntitled { get; set; }

        public string AlwaysStartWithFileName { get; set; }
        public bool IsAlwaysStartWithFile { get; set; }
    }
}
