/*
 * True only when every flag in other is also set in tBoxItem; zero always matches.
 */
namespace DYMO.Common
{
    public static class EnumObjectExtension
    {
        public static bool ValueIsExist(this ToolBoxItems tBoxItem, ToolBoxItems other)
        {
            return (tBoxItem & other) == other;
        }
    }
}
