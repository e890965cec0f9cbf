using DYMO.CrossPlatform.Common.Attributes;
using DYMO.LabelAPI.Resources.Localization;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// A (7) day week showing some meta in addition to the actual days.
    /// </summary>
    public enum EDayOfTheWeek
    {
        #region Members
        /// <summary> Monday. </summary>
        [DisplayAttribute(typeof(LabelObjectRes), Name = "Monday")]
        Monday = 0,
        /// <summary> Tuesday. </summary>
        [DisplayAttribute(typeof(LabelObjectRes), Name = "Tuesday")]
        Tuesday = 1,
        /// <summary> Wednesday. </summary>
        [DisplayAttribute(typeof(LabelObjectRes), Name = "Wednesday")]
        Wednesday = 2,
        /// <summary> Thursday. </summary>
        [DisplayAttribute(typeof(LabelObjectRes), Name = "Thursday")]
        Thursday = 3,
        /// <summary> Friday. </summary>
        [DisplayAttribute(typeof(LabelObjectRes), Name = "Friday")]
        Friday = 4,
        /// <summary> Saturday. </summary>
        [DisplayAttribute(typeof(LabelObjectRes), Name = "Saturday")]
        Saturday = 5,
        /// <summary> Sunday. </summary>
        [DisplayAttribute(typeof(LabelObjectRes), Name = "Sunday")]
        Sunday = 6,
        /// <summary> NonDay. </summary>
        [DisplayAttribute(typeof(LabelObjectRes), Name = "Noday")]
        Noday = 7,
        #endregion
    }
}
