/*
 * Extends consumable detection with the number of labels remaining, roll validity, and events for
 * roll changes and unknown labels.
 */
using System;
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Public.Interfaces
{
    public interface IRollStatus : IConsumableDetection
    {
        event EventHandler RollStatusChanged;
        event EventHandler UnknownLabelInserted;
        int LabelsRemaining { get; }

        ERollValidity RollValidity { get; }
    }
}
