/*
 * Decides by name whether a label is a Day of the Week Storage label and, only for such names,
 * returns the editable paper info and its layout bounds. Both come from one named entry in
 * PaperInfoFactory.
 */
using DYMO.LabelAPI.Interfaces;

namespace DYMO.LabelAPI.Helpers
{
    /// <summary>
    /// Helper class used to determine the layout bounds for the editable
    /// Day of the Week Storage paper info and DYMORect values.
    /// </summary>
    public static class DowStorageLabelHelper
    {
        public static bool IsDowStorageLabel(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }

            // True for an exact match on one name or for any name with the DowHideDayBarImage
            // prefix; null or whitespace names already returned false above.
            return name == "2187329" 
                || name.StartsWith("DowHideDayBarImage");
        }

        public static IDieCutPaperInfo GetEditablePaperInfo()
        {
            // The cast throws if the named paper info is not an IDieCutPaperInfo; a null result
            // passes through as null.
            return (IDieCutPaperInfo)PaperInfoFactory.GetPaperInfoByName("Day of the Week Storage Paper Editable");
        }

        public static DYMORect GetEditableLayoutBounds(ELabelOrientation labelOrientation)
        {
            // Null when no paper info is found, instead of throwing.
            return GetEditablePaperInfo()?.LayoutBounds(labelOrientation);
        }

        public static DYMORect GetEditableLayoutBounds(string name, ELabelOrientation labelOrientation)
        {
            if(!IsDowStorageLabel(name))
            {
                return null;
            }

            return GetEditableLayoutBounds(labelOrientation);
        }

        public static IDieCutPaperInfo GetEditablePaperInfo(string name)
        {
            if (!IsDowStorageLabel(name))
            {
                return null;
            }

            return GetEditablePaperInfo();
        }
    }
}
