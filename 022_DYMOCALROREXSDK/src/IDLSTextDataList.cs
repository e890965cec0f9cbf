using System.Linq;


namespace DYMO.CALROREX.SDK
{
    //
    // Represents a list of strings
    //
    // Count [readonly] : the number of string in this list
    // string GetTextData(int index) : returns a string from the list that index refers to
    // void SetTextData(int index, string textData) : sets the value of a string in the list
    // void AddTextData(string textData) : adds a string to the end of the list
    // void RemoveTextData(int index) : removes a string from the list
    // void Clear() : removed all strings from the list
    interface IDLSTextDataList
    {
        int Count { get; }
        string GetTextData(int index);
        /// <summary>
        /// Replaces the string at an existing index; it does not add one.
        /// </summary>
        void SetTextData(int index, string textData);
        void AddTextData(string textData);
        /// <summary>
        /// Removing a string moves the later ones down by one index.
        /// </summary>
        void RemoveTextData(int index);
        void Clear();
    }
}
