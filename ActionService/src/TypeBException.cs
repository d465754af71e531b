using System;

namespace ActionService
{
    /// <summary>
	/// Type B exception related to low-level communication status
    /// </summary>
    [Serializable()]
    public class TypeBException : Exception
    {
        /// <summary>
        /// Gets or sets status related to exception
        /// </summary>
        public BraviNor.Status_t Status { get; set; }

        public TypeBException() { }

        /// <summary>
        /// Creates a <see cref="ActionService.TypeBException" /> class with <see cref="BraviNor.Status_t"/>
        /// </summary>
        /// <param name="status">Associated status</param>
        public TypeBException(BraviNor.Status_t status) : base(status.ToString())
        {
            // The message is the status text; Status keeps the raw value so handlers can check the
            // code.
            Status = status;
        }

        /// <summary>
        /// Constructors without a status leave Status at its default value.
        /// </summary>
        public TypeBException(string message) : base(message) { }
        public TypeBException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Needed for Serializable exceptions to be deserialized.
        /// </summary>
        protected TypeBException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
