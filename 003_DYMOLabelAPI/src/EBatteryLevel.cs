namespace DYMO.LabelAPI
{
    /// <summary>
    /// The battery level.
    /// </summary>
    public enum EBatteryLevel
    {
        #region Members
        /// <summary> Critically low level the battery should be recharged immediately. </summary>
        CriticallyLow = 0,
        /// <summary> Low level the battery should be recharged. </summary>
        Low,
        /// <summary> Medium level enough power to finish the job and recharge the battery. </summary>
        Medium,
        /// <summary> High level enough power to print few jobs. </summary>
        High
        #endregion
    }
}
