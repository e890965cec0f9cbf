/*
 * Refresh call made after printing, which ILayoutManager also extends; specificValue defaults to
 * an empty string.
 */
namespace DYMO.LabelAPI.Interfaces
{
    public interface IUpdateAfterPrint
    {
        void Update(string specificValue = "");
    }
}
