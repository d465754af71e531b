using System.Text;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using NdefLibrary.Ndef;

namespace GALRENIA.Modules.ModuleNtagi2c.General
{
    /// <summary>
    /// Shows a decoded NDEF message as text for the tag read pages.
    /// </summary>
    static class NDEFMessageHelper
    {
        /// <summary>
        /// One line a record: the address of a URI record, the payload as hex otherwise.
        /// </summary>
        public static string CreateNdefMessageText(NdefMessage message)
        {
            StringBuilder text = new StringBuilder();
            foreach (NdefRecord record in message)
            {
                NdefUriRecord uriRecord = record as NdefUriRecord;
                text.AppendLine(uriRecord != null ? uriRecord.Uri : HexStringConverter.ByteArrayToString2(record.Payload));
            }
            return text.ToString();
        }
    }
}
