/*
 * Three DPI kinds, with explicit values 0 to 2.
 */
namespace DYMO.LabelAPI.Windows
{
    public enum DpiType
    {
        Effective = 0,
        Angular = 1,
        Raw = 2,
    }
}
