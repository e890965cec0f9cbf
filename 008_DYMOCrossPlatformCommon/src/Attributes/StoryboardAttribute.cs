namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Specifies a story name and identifier of some editable instrument to be instanced from storyboard.
    /// </summary>
    public class StoryboardAttribute : System.Attribute
    {
        public string StoryboardName { get; private set; }
        public string StoryboardID { get; private set; }

        public StoryboardAttribute(string storyboardName, string storyboardID)
        {
            // Both values are stored as given, with no checking.
            StoryboardName = storyboardName;
            StoryboardID = storyboardID;
        }
    }
}
