namespace DYMO.CrossPlatform.Common.Enums
{
    /// <summary>
    /// Values are implicit ints by position; append new members last.
    /// </summary>
    public enum ECommunicationMethods
    {
        Bluetooth,

        BLE,  // Bluetooth Low Energy

        TCP,

        FSK,  // Frequency-Shift Keying

        USB,

        Dummy,

        Simulator,

        Failure,
    }
}
