/*
 * Declares vCard-related enums: phone types that combine as bit flags, and single-choice home/work
 * and address label kinds.
 */
using System;
using DYMO.Common.VCard;

namespace DYMO.Common.VCard
{
    /// <summary>
    /// Each value is a distinct bit, so VOICE | CELL gives 9.
    /// </summary>
    [Flags]
    public enum PhoneTypes : int
    {
        None = 0,
        VOICE = 1,
        FAX = 2,
        MSG = 4,
        CELL = 8,
        PAGER = 16,
    }

    public enum HomeWorkTypes : int
    {
        None,
        HOME,
        WORK,
    }

    public enum LabelTypes : int
    {
        DOM,
        INTL,
        POSTAL,
        PARCEL
    }
}
