/*
 * Checks a two-roll printer status for mismatched or empty label rolls and turns those checks into
 * message strings. The status object supplies a SKU string for the left and right roll, the active
 * bay and the labels left on each side. The boolean checks compare those values, and the message
 * methods call the checks and pick one of the texts the caller passes in. When no problem is
 * found, the messages come back as an empty string rather than null. The class is registered
 * through the DYMOExport attribute under the ITwinTurboHelper interface.
 */
namespace DYMO.CrossPlatform.Services.ServiceImplementations
{
    using DYMO.LabelAPI.Public.Interfaces;
    using PrinterCommands;
    using CrossPlatform.Common.ServiceLocator;
    using Services.Interfaces;

    [DYMOExport(typeof(ITwinTurboHelper), true)]
    public class TwinTurboHelper : ITwinTurboHelper
    {
        /// <summary>
        /// Returns true only when the two rolls hold different SKUs and the active roll is low,
        /// meaning fewer than 20 labels remain or fewer than the job needs. For example, with the
        /// left bay active, 25 labels left and 30 requested, it returns true. With matching SKUs it
        /// always returns false. ttRs is read without a null check, so it must not be null.
        /// </summary>
        public bool IsRemainingLowBothSidesDoNotMatch(ITwinRollStatus ttRs, int numberLabels)
        {
            if (ttRs.SkuNumberLeft != ttRs.SkuNumberRight)
            {
                if (ttRs.ActiveBay == EActiveBay.Left && (ttRs.LabelsRemainingLeft < 20 || numberLabels > ttRs.LabelsRemainingLeft))
                {
                    return true;
                }
                if (ttRs.ActiveBay == EActiveBay.Right && (ttRs.LabelsRemainingRight < 20 || numberLabels > ttRs.LabelsRemainingRight))
                {
                    return true;
                }
            }

            return false;
        }

        public string IsBothSidesDoNotMatch(DYMO.LabelAPI.Interfaces.ILabelInfo<DYMO.LabelAPI.Interfaces.IPaperInfo> newConsumable,
                                            DYMO.LabelAPI.Interfaces.ILabelInfo<DYMO.LabelAPI.Interfaces.IPaperInfo> oldConsumable,
                                            ITwinRollStatus ttRs)
        {
            var returnValue = string.Empty;
            // The null-conditional makes a null consumable count as a null SKU, so null versus a
            // real SKU counts as a change. A bay name is returned only when the two bays also hold
            // different SKUs. The result is Left unless the new SKU equals the right roll's SKU.
            // For example, with new SKU "B", left "C" and right "B", the result is "Right".
            if (newConsumable?.SKU != oldConsumable?.SKU)
            {
                if (ttRs.SkuNumberLeft != ttRs.SkuNumberRight)
                {
                    var sideThatChanged = EActiveBay.Left.ToString();
                    if (newConsumable?.SKU == ttRs.SkuNumberRight)
                    {
                        sideThatChanged = EActiveBay.Right.ToString();
                    }

                    returnValue = sideThatChanged;
                }
            }

            return returnValue;
        }

        public bool BothRollHasDifferentSku(ITwinRollStatus ttRollStatus, bool useBothRolls)
        {
            // True only when both-roll mode is requested, the status exists, both SKUs are
            // non-empty, and they differ.
            return (useBothRolls && ttRollStatus != null
                    && !string.IsNullOrEmpty(ttRollStatus.SkuNumberLeft)
                    && !string.IsNullOrEmpty(ttRollStatus.SkuNumberRight)
                    && ttRollStatus.SkuNumberLeft != ttRollStatus.SkuNumberRight);
        }

        public string BothRollHasDifferentSkuMessage(ITwinRollStatus ttRollStatus, bool useBothRolls, string bothSidesDoNotMatch)
        {
            if (ttRollStatus != null)
            {
                if (BothRollHasDifferentSku(ttRollStatus, useBothRolls))
                {
                    return bothSidesDoNotMatch;
                }
            }

            return string.Empty;
        }

        public bool UseBothRollsHasError(ITwinRollStatus ttRollStatus, bool useBothRolls)
        {
            // Because && binds tighter than ||, this reads as (both rolls and no status) or (both
            // rolls, status present, and either SKU empty or the SKUs differ). It is false
            // whenever useBothRolls is false.
            return ((useBothRolls && ttRollStatus == null)
                    || useBothRolls && ttRollStatus != null
                    && (string.IsNullOrEmpty(ttRollStatus.SkuNumberLeft)
                        || string.IsNullOrEmpty(ttRollStatus.SkuNumberRight)
                        || ttRollStatus.SkuNumberLeft != ttRollStatus.SkuNumberRight));
        }

        public string UseBothRollsErrorMessage(ITwinRollStatus ttRollStatus, bool useBothRolls, string sideIsEmpty, string bothSidesDoNotMatch)
        {
            var returnValue = string.Empty;
            if (ttRollStatus != null)
            {
                if (UseBothRollsHasError(ttRollStatus, useBothRolls))
                {
                    // The left side is checked first, then the right, and only then the mismatch
                    // text. sideIsEmpty is used as a format string whose {0} receives the bay enum
                    // name. A null status yields an empty string here, even though
                    // UseBothRollsHasError reports it as an error.
                    returnValue = string.IsNullOrWhiteSpace(ttRollStatus.SkuNumberLeft)
                                      ? string.Format(sideIsEmpty, EActiveBay.Left)
                                      : (string.IsNullOrWhiteSpace(ttRollStatus.SkuNumberRight)
                                             ? string.Format(sideIsEmpty, EActiveBay.Right)
                                             : bothSidesDoNotMatch);
                }
            }

            return returnValue;
        }
    }
}
