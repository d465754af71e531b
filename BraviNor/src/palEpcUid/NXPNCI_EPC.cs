/*
 * Byte codes for slot counts, close-slot options and label kinds.
 */
namespace BraviNor.palEpcUid
{
    public enum NumSlots : byte
    {
        VALUE_1     = 0x00,
        /// <summary>
        /// From VALUE_4 on, each code is the count halved minus one: 16 gives 7, 512 gives 255.
        /// </summary>
        VALUE_4     = 0x01,
        VALUE_8     = 0x03,
        VALUE_16    = 0x07,
        VALUE_32    = 0x0F,
        VALUE_64    = 0x1F,
        VALUE_128   = 0x3F,
        VALUE_256   = 0x7F,
        VALUE_512   = 0xFF,
    }

    public enum CloseSlotOption : byte
    {
        NON_LAST = 0x00,
        LAST     = 0x01,
        SLOT_IRQ = NON_LAST,
    }

    public enum LabelType : byte
    {
        LABEL_EPC = 0x00,
        LABEL_UID = 0x01,
    }
}
