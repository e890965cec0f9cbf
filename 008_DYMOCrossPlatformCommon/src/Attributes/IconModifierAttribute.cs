namespace DYMO.CrossPlatform.Common.Attributes
{
    /// <summary>
    /// Specifies modifications of some essences.
    /// </summary>
    public class IconModifierAttribute : System.Attribute
    {
        public string Modifier { get; private set; }

        public IconModifierAttribute(string modifier)
        {
            // The modifier is stored as given, with no checking.
            Modifier = modifier;
        }
    }
}
