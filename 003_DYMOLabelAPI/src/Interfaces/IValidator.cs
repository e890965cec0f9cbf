/*
 * Contract for checking input text, either as a string result or as a pass or fail flag.
 */
namespace DYMO.LabelAPI.Interfaces
{
    public interface IValidator
    {
        string Validate(string inputText);
        bool IsValid(string inputText);
    }
}
