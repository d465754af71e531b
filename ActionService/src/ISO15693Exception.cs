/*
 * An exception type shaped like ICodeException, carrying an optional Status_t alongside the usual
 * message and inner-exception constructors.
 */
using System;

using BraviNor;

namespace ActionService
{
    [Serializable]
    public class ISO15693Exception : Exception
    {
        public Status_t Status { get; set; }

        public ISO15693Exception() { }

        /// <summary>
        /// Only this constructor sets Status, and its message is the status converted with
        /// ToString.
        /// </summary>
        public ISO15693Exception(Status_t status) : base(status.ToString())
        {
            Status = status;
        }

        public ISO15693Exception(string message) : base(message) { }

        public ISO15693Exception(string message, Exception inner) : base(message, inner) { }
        protected ISO15693Exception(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

}

}
