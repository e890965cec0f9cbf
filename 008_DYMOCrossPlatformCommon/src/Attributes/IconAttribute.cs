namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Specifies a resource name of an icon to display on controls and etc.
    /// </summary>
    public class IconAttribute : System.Attribute
    {
        public string Icon { get; private set; }
        public string DisabledIcon { get; private set; }

        public IconAttribute(string iconName, string disabledIconName = null)
        {
            // DisabledIcon is null when no disabled variant is given.
            Icon = iconName;
            DisabledIcon = disabledIconName;
        }
    }
}
