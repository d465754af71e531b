/*
 * An exception that carries a Status_t, so a failure status can be thrown and read back from
 * Status by the catcher.
 */
using System;
using BraviNor;

namespace ActionService
{
    [Serializable]
    public class SamException : Exception
    {
        public Status_t Status { get; set; }

        public SamException()
        {
        }

        /// <summary>
        /// Message is the status's ToString() text. Only this constructor sets Status; the others
        /// leave it at its default.
        /// </summary>
        public SamException(Status_t status)
            : base(status.ToString())
        {
            this.Status = status;
        }

        public SamException(string message)
            : base(message)
        {
        }

        public SamException(string message, Exception inner)
            : base(message, inner)
        {
        }

        protected SamException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
