/*
 * Declares a single parameterless Initialize contract for implementing types.
 */
namespace DYMO.LabelAPI.Interfaces
{
    public interface IInitialize
    {
        void Initialize();
    }
}
