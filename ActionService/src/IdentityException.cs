using System;

namespace ActionService
{
    /// <summary>
    /// Thrown by the Identity CheckSuccess for a status it does not handle; the message is the
    /// status's ToString text.
    /// </summary>
    [Serializable]
    public class IdentityException : Exception
    {
        public BraviNor.Status_t Status { get; set; }

        public IdentityException(BraviNor.Status_t status) :
            base(status.ToString())
        {
            Status = status;
        }
    }
}
