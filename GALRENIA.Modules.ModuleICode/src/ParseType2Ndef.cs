/*
 * Walks the TLV blocks of a Type 2 tag memory image. The first four bytes are taken as header
 * bytes, and each later block is read as a tag, a length and a value. The constructor hands the
 * value of each NDEF Message block to NdefURIMessage.ParseMessage and collects the results in Msg.
 * RemoveLockControlTLV instead rebuilds the image without its Lock Control blocks. Both read
 * lengths the same way: either one byte, or 0xFF followed by a two-byte big-endian length.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GALRENIA.Modules.ModuleICode
{
    public class ParseType2Ndef
    {
        private byte[] _message;
        /// <summary>
        /// This stays null when the constructor gets a null array; otherwise it holds one entry per
        /// NDEF Message block found, in order.
        /// </summary>
        private List<NdefURIMessage> m_msg;
        private byte cc0;
        private byte cc1;
        private byte cc2;
        private byte cc3;

        #region Properties

        public List<NdefURIMessage> Msg
        {
            get { return m_msg; }
            // The setter discards its value, so Msg only changes through the constructor.
            private set { }
        }
        #endregion

        public ParseType2Ndef(byte[] message)
        {
            _message = message;
            long idx = 0;
            TLV_BLOCK_NAME t = TLV_BLOCK_NAME.Null_TLV;
            bool isEnd = false;
            short l = 0;
            byte[] value;
            long len = message != null ? message.LongLength : 0;
            // Any exception, including one from ParseMessage or from a copy that runs past the
            // buffer, ends parsing in the empty catch; Msg keeps the messages already added.
            try
            {
                if (message != null)
                {
                    m_msg = new List<NdefURIMessage>();
                    
                    // The header bytes are consumed first; with fewer than four bytes, the loop
                    // below never runs.
                    if (idx < len) cc0 = message[idx++];
                    if (idx < len) cc1 = message[idx++];
                    if (idx < len) cc2 = message[idx++];
                    if (idx < len) cc3 = message[idx++];

                    while (idx < len)
                    {
                        t = (TLV_BLOCK_NAME)(message[idx++]);
                        switch (t)
                        {
                            case TLV_BLOCK_NAME.Null_TLV:
                                // A Null block has no length byte, so the next byte is read as a
                                // new tag.
                                continue;

                            case TLV_BLOCK_NAME.Terminator_TLV:
                                isEnd = true;
                                break;

                            default:
                                break;
                        }

                        // A tag in the last byte has no length to read, so scanning ends here.
                        if (isEnd || idx >= len) break;

                        l = message[idx++];
                        // A zero length ends the whole scan rather than skipping one empty block.
                        if (l == 0) break;
                        if (l == 0xFF)
                        {
                            if (idx >= len) break;
                            l = message[idx++];
                            l <<= 8;
                            if (idx >= len) break;
                            // For example, the bytes FF 01 20 give 0x01 << 8 | 0x20 = 288 value
                            // bytes.
                            l |= message[idx++];
                        }

                        // realloc value size
                        value = new byte[l];
                        // A length not smaller than the whole buffer ends the scan.
                        if (l >= message.Length) break;
                        Array.Copy(message, idx, value, 0, l);
                        // Every block is copied and stepped over, so blocks other than NDEF
                        // Message are passed without being read.
                        idx += l;

                        // search Ndef Message TLV
                        if (t == TLV_BLOCK_NAME.Ndef_Message_TLV)
                        {
                            NdefURIMessage tmp = new NdefURIMessage();
                            tmp.ParseMessage(value);
                            m_msg.Add(tmp);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                
            }

        }

        /// <summary>
        /// Returns a copy of the image with every Lock Control block removed and all other bytes
        /// kept in order. For example, four header bytes, then a Lock Control block of length 3, an
        /// NDEF block of length 2 with value x y, and a Terminator give the four header bytes, the
        /// NDEF tag, 02, x, y and the Terminator.
        /// </summary>
        public static byte[] RemoveLockControlTLV(byte[] message)
        {
            long idx = 0;
            TLV_BLOCK_NAME t = TLV_BLOCK_NAME.Null_TLV;
            List<byte> vec = new List<byte>();
            short l = 0;
            bool leave = false;
            long len = message != null ? message.LongLength : 0;

            if (message != null)
            {
                // The four header bytes pass through unchanged.
                if (idx < len) vec.Add(message[idx++]);
                if (idx < len) vec.Add(message[idx++]);
                if (idx < len) vec.Add(message[idx++]);
                if (idx < len) vec.Add(message[idx++]);

                while (idx < len)
                {
                    t = (TLV_BLOCK_NAME)(message[idx++]);

                    switch (t)
                    {
                        case TLV_BLOCK_NAME.Lock_Control_TLV:
                            if (idx < len)
                                l = message[idx++];
                            else
                            {
                                // A truncated block stops the walk, and the output keeps what was
                                // copied before it.
                                leave = true;
                                break;
                            }
                            // In this case only the tag and the length byte are dropped.
                            if (l == 0) continue;
                            if (l == 0xFF)
                            {
                                if (idx < len)
                                    l = message[idx++];
                                else
                                {
                                    leave = true;
                                    break;
                                }
                                l <<= 8;
                                if (idx < len)
                                    l |= message[idx++];
                                else
                                {
                                    leave = true;
                                    break;
                                }
                            }

                            // The value is skipped without a bounds check; if it runs past the
                            // end, the while condition ends the loop.
                            idx += l;
                            break;

                        case TLV_BLOCK_NAME.Null_TLV:
                            {
                                vec.Add((byte)t);
                                break;
                            }

                        case TLV_BLOCK_NAME.Terminator_TLV:
                            {
                                vec.Add((byte)t);

                                // Unlike the constructor, scanning continues past a Terminator, so
                                // blocks after it are still filtered.
                                continue;
                            }

                        default:
                            vec.Add((byte)t);

                            if (idx < len)
                            {
                                l = message[idx];
                                // The length byte is read into l and copied out at the same time,
                                // so the block is written back unchanged.
                                vec.Add(message[idx++]);
                            }
                            else
                            {
                                leave = true;
                                break;
                            }
                            if (l == 0) continue;
                            if (l == 0xFF)
                            {
                                if (idx < len)
                                {
                                    l = message[idx];
                                    vec.Add(message[idx++]);
                                }
                                else
                                {
                                    leave = true;
                                    break;
                                }
                                l <<= 8;
                                if (idx < len)
                                {
                                    l |= message[idx];
                                    vec.Add(message[idx++]);
                                }
                                else
                                {
                                    leave = true;
                                    break;
                                }
                            }

                            // Copies exactly l value bytes; if the block is cut short, leave is
                            // set and the walk ends once this loop exits.
                            for (int ii = 0; ii < l; ii++)
                            {
                                if (idx < len) vec.Add(message[idx++]);
                                else { leave = true; break; }
                            }
                            break;
                    }
                    if (leave) break;
                }
            }

            // A null input gives an empty array.
            return vec.ToArray();
        }

    }
}
