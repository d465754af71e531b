using System;

namespace ActionService
{
    /// <summary>
    /// Thrown by the EPCUID CheckSuccess for a status it does not handle; the message is the
    /// status's ToString text.
    /// </summary>
    [Serializable]
    public class EPCUIDException : Exception
    {
        public BraviNor.Status_t Status { get; set; }

        public EPCUIDException(BraviNor.Status_t status) :
            base(status.ToString())
        {
            Status = status;
        }
    }
}
