using System;

namespace DYMO.CrossPlatform.Common.MVVM.Binding.Implementation.Bindings
{
    /// <summary>
    /// Exception thrown when a binding cannot be set up or a value cannot be transferred
    /// </summary>
    public class BindingException : Exception
    {
        /// <summary>
        /// Thrown for configuration changes after finalization and for values that cannot be
        /// transferred.
        /// </summary>
        public BindingException(String message) : base(message)
        {
        }

        public BindingException(String message, Exception innerEx) : base(message, innerEx)
        {
        }
    }
}
