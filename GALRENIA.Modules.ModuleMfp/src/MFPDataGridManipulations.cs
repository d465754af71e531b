/*
 * Checks and filters lists of MifareData entries by their Block strings, parsed to numbers. Three
 * predicates test whether the blocks run by steps of one in the list's given order: ascending,
 * ascending with the run's last value moved to the front, or descending. A filter drops the last
 * block of each block group. Each predicate returns false for fewer than two entries.
 */
using System.Collections.Generic;
using GALRENIA.Resources;

using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleMfp
{
    public static class MFPDataGridManipulations
    {
        /// <summary>
        /// Walks adjacent pairs and fails at the first pair whose right block is not exactly one
        /// above the left, so 4,5,6 passes while 4,6 fails.
        /// </summary>
        public static bool CheckForContinuosSelection(ref List<MifareData> newList) // checks for continuos data in sorted list
        {
            int listCount = newList.Count;
            if (listCount <= 1)
                return false;

            int countLeft = 0;
            int countRight = countLeft + 1;
            while (countLeft < (listCount - 1))
            {
                ushort blockLeft = HexStringConverter.StringToUShort(newList[countLeft].Block, MaskType.INT);
                ushort blockRight = HexStringConverter.StringToUShort(newList[countRight].Block, MaskType.INT);
                // The ushort values are promoted to int here, so a right block of 0 gives -1
                // rather than wrapping.
                if (blockLeft != blockRight - 1)
                {
                    return false;
                }


                countLeft++;
                countRight++;
            }

            return true;
        }
        /// <summary>
        /// Accepts an ascending run rotated by one: the first entry must be one above the last, and
        /// entries from index 1 on must ascend by one, so 7,4,5,6 passes; with two entries only the
        /// first test runs, so 5,4 passes.
        /// </summary>
        public static bool CheckForContinuosSelectionReverse1(ref List<MifareData> newList) // checks for continuosly reversed data in sorted list
        {
            int listCount = newList.Count;
            if (listCount <= 1)
                return false;

            if(HexStringConverter.StringToUShort(newList[0].Block, MaskType.INT) != (HexStringConverter.StringToUShort(newList[listCount - 1].Block, MaskType.INT) + 1))
                return false;

            int countLeft = 1;
            int countRight = countLeft+1;
            ushort blockLeft;
            ushort blockRight;
            while (countLeft < (listCount - 1))
            {
                blockLeft = HexStringConverter.StringToUShort(newList[countLeft].Block, MaskType.INT);
                blockRight = HexStringConverter.StringToUShort(newList[countRight].Block, MaskType.INT);
                if (blockLeft != blockRight - 1)
                {
                    return false;
                }


                countLeft++;
                countRight++;
            }

            return true;
        }
        /// <summary>
        /// Passes only when every entry is exactly one above the next one, such as 6,5,4.
        /// </summary>
        public static bool CheckForContinuosSelectionReverse2(ref List<MifareData> newList)  // checks for continuosly reversed data in sorted list
        {
            int listCount = newList.Count;
            if (listCount <= 1)
                return false;

            int countLeft = 0;
            int countRight = countLeft + 1;
            while (countLeft < (listCount - 1))
            {
                ushort blockLeft = HexStringConverter.StringToUShort(newList[countLeft].Block, MaskType.INT);
                ushort blockRight = HexStringConverter.StringToUShort(newList[countRight].Block, MaskType.INT);
                if (blockLeft != blockRight + 1)
                {
                    return false;
                }


                countLeft++;
                countRight++;
            }

            return true;
        }

        /// <summary>
        /// Removes, in place, the last block of each 4-block group below 0x80 (3, 7, …, 0x7F) and
        /// of each 16-block group from 0x80 up (0x8F, 0x9F, …, 0xFF).
        /// </summary>
        public static void removeTrailors(ref List<MifareData> newList) // remove trailor numbers from list
        {
            int count = newList.Count;
            byte blockNumber;

            for (int i = 0; i < count; i++)
            {
                blockNumber = HexStringConverter.StringToByte(newList[i].Block, MaskType.INT);
                if (blockNumber < 0x80)
                {
                    if ((blockNumber + 1) % 4 == 0)
                    {
                        // The next entry shifts into index i, so i and count both drop to recheck
                        // that index and keep the loop bound in range.
                        newList.RemoveAt(i);
                        count--;
                        i--;
                    }
                }
                else
                {
                    if ((blockNumber - 0x80 + 1) % 16 == 0)
                    {
                        newList.RemoveAt(i);
                        count--;
                        i--;
                    }
                }
            }
        }
    }
}
