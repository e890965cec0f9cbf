namespace DYMO.CALROREX
{
    /// <summary>
    /// Material of a label part number (Labels.xml "Material"; Adhesive when absent).
    /// </summary>
    public enum MaterialType
    {
        Adhesive,
    }

    /// <summary>
    /// Group of a label category (Labels.xml category "Group").
    /// </summary>
    public enum LabelCategoryGroup
    {
        General,
    }
}
