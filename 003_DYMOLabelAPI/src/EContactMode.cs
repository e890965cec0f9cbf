namespace DYMO.LabelAPI
{
    /// <summary>
    /// The application that produced the vcard, this controls how we handle 
    /// various fields since there is no standard vcard and each application 
    /// uses slightly different fields.
    /// </summary>
    public enum EContactMode
    {
        #region Members
        /// <summary> The vCards (contacts) from the DYMO Address Book program. </summary>
        DYMO,
        /// <summary> The vCards (contacts) from Google. </summary>
        Google,
        /// <summary> The vCards (contacts) from Microsoft Outlook. </summary>
        Outlook,
        /// <summary> The vCards (contacts) from Apple Address Book. </summary>
        Apple
        #endregion
    }
}
