namespace DYMO.CrossPlatform.Services.Interfaces
{
    /// <summary>
    /// Both values are set only by the constructor, so a result cannot change after it is created.
    /// </summary>
    public class DYMOPromptResult
    {
        /// <summary>
        /// The result of the prompt
        /// </summary>
        public bool Ok { get; private set; }

        /// <summary>
        /// The text that was typed in
        /// </summary>
        public string Text { get; private set; }

        public DYMOPromptResult(bool ok, string text)
        {
            this.Ok = ok;
            this.Text = text;
        }
    }
}
