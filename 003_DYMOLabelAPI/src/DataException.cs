using System;

namespace DYMO.LabelAPI
{
    /// <summary>
    /// Exception for errors related to handling or loading DataTables, DataRows, and DataColumns
    /// </summary>
    public class DataException : Exception
    {
        #region Enums
        /// <summary>
        /// Kind of data error carried by the exception.
        /// </summary>
        public enum EDataErrorType
        {
            /// <summary>
            /// General data error, typically thrown with the base exception constructor
            /// </summary>
            Invalid,
            /// <summary>
            /// Invalid credentials while exporting with a print token
            /// </summary>
            Authentication,
            /// <summary>
            /// Invalid credentials or not allowed to export table to token
            /// </summary>
            Permissions,
            /// <summary>
            /// The data provider (driver) the file needs is not installed
            /// </summary>
            MissingDriver,
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the type of error pertaining to the data
        /// </summary>
        public EDataErrorType ErrorType { get; private set; }

        #endregion

        #region Constructor
        /// <summary>
        /// Instantiates a new instance of this type using the given message
        /// </summary>
        /// <param name="message">Message containing additional information as to why the exception was thrown</param>
        public DataException(string message, EDataErrorType error = EDataErrorType.Invalid) : base(message)
        {
            // Defaults to Invalid when no type is given.
            ErrorType = error;
        }
        #endregion
    }
}
