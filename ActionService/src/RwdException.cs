using System;

namespace ActionService
{
    /// <summary>
    /// Thrown by the Rwd CheckSuccess for a status it does not handle; the message is the
    /// status's ToString text.
    /// </summary>
    [Serializable]
    public class RwdException : Exception
    {
        public BraviNor.Status_t Status { get; set; }

        public RwdException(BraviNor.Status_t status) :
            base(status.ToString())
        {
            Status = status;
        }
        public RwdException(string message) : base(message) { }
    }
}
