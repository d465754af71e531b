using System;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;
using NdefLibrary.Ndef;

namespace GALRENIA.Modules.ModuleNtagi2c.General
{
    /// <summary>
    /// Helpers that build and parse tag data messages as hex strings for the tag write and read
    /// pages.
    /// </summary>
    static class NDEFHelperV3
    {
        #region Encode

        #region FormatterMethods

        /// <summary>
        /// Converts a URI string to a NDEF URI message 
        /// </summary>
        /// <param name="tempRawURI"></param>
        /// <param name="Identifier"></param>
        /// <returns></returns>
        public static string URIConversion(string tempRawURI, string Identifier)
        {
            // The input is already hex text here, unlike URL2NDEF in the model, which takes the
            // address as ASCII.
            byte[] temp = HexStringConverter.StringToByteArray(tempRawURI);
            NdefUriRecord UriReord = new NdefUriRecord
            {
                RawUri = temp
            };
            // A single record message, so the record header sits at byte 0, type length at 1,
            // payload length at 2, type at 3 and the prefix byte at 4.
            NdefMessage ndefMessageUri = new NdefMessage { UriReord };
            byte[] ndefMessageBytes = ndefMessageUri.ToByteArray();
            // Byte 4 is the first payload byte of the URI record, where the prefix code goes; the
            // chosen identifier overwrites whatever the library put there.
            ndefMessageBytes[4] = HexStringConverter.StringToByte(Identifier); 
            // The result is cast to a byte, so a payload length above 251 wraps round; for example
            // a payload length of 10 gives 14.
            byte NDEFLen = (byte)(ndefMessageBytes[2] + 4);                // Len = Payload len + Identifier byte + type field +long Payload Indicator length

            // Two byte length prefix in front of the message: the high byte stays zero and the low
            // byte carries NDEFLen.
            byte[] DataLen = new byte[2];
            DataLen[1] = NDEFLen;
            byte[] outarray = new byte[DataLen.Length + ndefMessageBytes.Length];
            Buffer.BlockCopy(DataLen, 0, outarray, 0, DataLen.Length);
            Buffer.BlockCopy(ndefMessageBytes, 0, outarray, DataLen.Length, ndefMessageBytes.Length);

            return HexStringConverter.ByteArrayToString2(outarray);

        }


        /// <summary>
        /// Converts a hex string into NDEF message text
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static string ConvertToNdefMessage(string hexString)
        {
            // The catch only rethrows, so any parse or index error reaches the caller unchanged.
            try
            {

                string ndefMessageText = null;
                byte[] array1 = new byte[2];
                byte[] array2 = new byte[2];
                array1 = HexStringConverter.StringToByteArray(hexString);
                // array1 needs at least two bytes; shorter input throws when it is copied or
                // indexed.
                Array.Copy(array1, array2, 2);
                //If we got an NTAG424 DNA and SDM is set, then the FirstTwoBytes should be set to 0800 or 100
                if (array1[0] != 0xD1)
                {
                    // A first byte of 0x08 or 0x10 is taken as a length prefix, and only its
                    // second byte is read as the length, so at most 255 message bytes are parsed.
                    if (array2[0] == 0x08 || array2[0] == 0x10)
                    {
                        byte LSB = array1[1];
                        byte MSB = 0x00;
                        long Length = ((long)MSB << 8) | LSB;
                        byte[] NdefBytes = new byte[Length];
                        // Skips the two prefix bytes; this throws if the input holds fewer than
                        // Length bytes after them.
                        Array.Copy(array1, 2, NdefBytes, 0, (Length));//Need to avaid the first two bytes and always call with message

                        NdefMessage message = NdefMessage.FromByteArray(NdefBytes);
                        ndefMessageText = NDEFMessageHelper.CreateNdefMessageText(message);
                        return ndefMessageText;

                    }
                }

                // Anything not recognised as a prefixed message, including data that begins with a
                // record header, is returned as plain hex.
                ndefMessageText = HexStringConverter.ByteArrayToString(array1);
                return ndefMessageText;

            }
            catch
            {
                throw;
            }
        }
        #endregion
        #endregion

        #region Decode

        /// <summary>
        /// Converts a hex string holding a NDEF URI message into its URI
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static string ConvertHexStringToMessage(string hexString)
        {
            try
            {
                // The hex has to start straight at the record header with no length prefix in
                // front.
                var message = NdefMessage.FromByteArray(HexStringConverter.StringToByteArray(hexString));

                // Only the first record is read; if it is not a URI record, uriRecord is null and
                // the next line throws.
                var uriRecord = message[0] as NdefUriRecord;
                // new Uri throws for a value that is not an absolute address.
                var uri = new Uri(uriRecord.Uri);

                string text = uri.AbsoluteUri;

                return text;
            }
            catch
            {
                throw;
            }
        }


        #endregion

    }
}
