using DYMO.CALROREX.Runtime;

namespace DYMO.CALROREX
{
    /// <summary>
    /// What the main window knows of the open label: its file (null or empty when untitled), the
    /// layout it was made from, and the label as it was opened or last saved (to tell changes).
    /// </summary>
    public class LabelFileState
    {
        public LabelFileState(string currentFileName, string currentLayoutName, Label openedLabelSnapshot)
        {
            CurrentFileName = currentFileName;
            CurrentLayoutName = currentLayoutName;
            OpenedLabelSnapshot = openedLabelSnapshot;
        }

        public string CurrentFileName { get; private set; }
        public string CurrentLayoutName { get; private set; }
        public Label OpenedLabelSnapshot { get; private set; }
    }
}
