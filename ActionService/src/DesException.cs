/*
 * Defines an exception that can carry a BraviNor.Status_t value alongside the usual message and
 * inner-exception forms.
 */
using System;

namespace ActionService
{
    [Serializable]
    public class DesException : Exception
    {
        /// <summary>
        /// Only the status constructor sets this; the other constructors leave it at its default
        /// value.
        /// </summary>
        public BraviNor.Status_t Status { get; set; }

        public DesException() { }
        /// <summary>
        /// Uses the status's ToString text as the exception message.
        /// </summary>
        public DesException(BraviNor.Status_t status) :
            base(status.ToString())
        {
            Status = status;
        }
        public DesException(string message) : base(message) { }
        public DesException(string message, Exception inner) : base(message, inner) { }
        protected DesException(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
