namespace DYMO.LabelAPI
{
    /// <summary>
    /// abstract base for printer command implementations
    /// </summary>
    abstract internal class BaseCommand
    {
        /// <summary>
        /// Every command in this family reserves two bytes for its header; derived classes read it
        /// through HeaderLength.
        /// </summary>
        const byte COMMAND_HEADER_SIZE = 2;

        /// <summary>
        /// Extend this class to create a custom printer command
        /// </summary>
        public abstract byte[] GetRawCommandData();

        /// <summary>
        /// Expected maximum length of the response, if no response expected return 0
        /// </summary>
        public abstract int ResponseLength { get; }

        /// <summary>
        /// Bouild a result from the raw command results
        /// </summary>
        public abstract CommandResult GetResult(byte[] resultBytes);

        /// <summary>
        /// Exposes the two-byte header size to subclasses so they can offset payload positions past
        /// it.
        /// </summary>
        protected byte HeaderLength { get { return COMMAND_HEADER_SIZE; } }

    }
}
