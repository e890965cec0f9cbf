/*
 * Kinds of label change: length, orientation, label or object outline, and adding, removing,
 * changing or reordering objects.
 */
namespace DYMO.CALROREX.Runtime
{
    public enum ELabelChangeType
    {
        LabelLength,

        LabelOrientation,

        LabelOutline,

        ObjectOutline,

        LabelObjectAdd,

        LabelObjectRemove,

        LabelObjectChanged,
        
        LabelObjectReorder,
    }
}
