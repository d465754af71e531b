/*
 * Static helpers that test and trim a list of MifareData rows by their Block value, parsed as
 * decimal. Three checks test whether the blocks form a run of adjacent numbers: ascending,
 * descending, or a wrapped order. removeTrailors deletes, in place, each entry whose block ends a
 * sector. The methods share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GALRENIA.Resources;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleMfp
{
    public static class MFPDataGridManipulationsEV1
    {
        /// <summary>
        /// True only when each block is one more than the one before, e.g. 4,5,6; empty or
        /// single-entry lists give false.
        /// </summary>
        public static bool CheckForContinuosSelection(ref List<MifareData> newList)
        {
            if (newList.Count <= 1)
                return false;

            for (int i = 0, j = i + 1; i < newList.Count - 1; i++, j++)
            {
                ushort max = HexStringConverter.StringToUShort(newList[i].Block, MaskType.Decimal);
                ushort min = HexStringConverter.StringToUShort(newList[j].Block, MaskType.Decimal);
                // The ushort is promoted to int, so a next block of 0 gives -1 and fails the
                // check.
                if (max != min - 1)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts a run whose first entry is one past the last and whose remaining entries ascend,
        /// e.g. 5,1,2,3,4.
        /// </summary>
        public static bool CheckForContinuosSelectionReverse1(ref List<MifareData> newList)
        {
            if (newList.Count <= 1)
                return false;

            ushort checkFirst = HexStringConverter.StringToUShort(newList[0].Block, MaskType.Decimal);
            ushort checkLast = HexStringConverter.StringToUShort(newList[newList.Count - 1].Block, MaskType.Decimal);
            if (checkFirst != checkLast + 1)
                return false;

            // Starts at index 1, so the first pair is checked only by the first-versus-last test
            // above.
            for (int i = 1, j = i + 1; i < newList.Count - 1; i++, j++)
            {
                ushort max = HexStringConverter.StringToUShort(newList[i].Block, MaskType.Decimal);
                ushort min = HexStringConverter.StringToUShort(newList[j].Block, MaskType.Decimal);
                if (max != min - 1)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// True only for a strictly descending run, e.g. 6,5,4.
        /// </summary>
        public static bool CheckForContinuosSelectionReverse2(ref List<MifareData> newList)
        {
            if (newList.Count <= 1)
                return false;

            for (int i = 0, j = i + 1; i < newList.Count - 1; i++, j++)
            {
                ushort max = HexStringConverter.StringToUShort(newList[i].Block, MaskType.Decimal);
                ushort min = HexStringConverter.StringToUShort(newList[j].Block, MaskType.Decimal);
                if (max != min + 1)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Mutates the caller's list; blocks below 128 sit in 4-block sectors, higher ones in
        /// 16-block sectors.
        /// </summary>
        public static void removeTrailors(ref List<MifareData> newList)
        {
            int count = newList.Count;
            byte mifareBlock;
            for (int i = 0; i < count; i++)
            {
                mifareBlock = HexStringConverter.StringToByte(newList[i].Block, MaskType.Decimal);
                if (mifareBlock < 128)
                {
                    //  0 ... 127 -> block max. 4KB (32 sectors * 4 blocks = 128)
                    //  (0 + 1) % 4 == 0 -> 3 blocks in sector
                    if ((mifareBlock + 1) % 4 == 0)
                    {
                        // For example, block 7 gives (7+1)%4 == 0, and block 143 gives
                        // (143-128+1)%16 == 0.
                        newList.RemoveAt(i);
                        count--;
                        // Stepping back and shrinking count makes the entry that shifted into slot
                        // i get checked.
                        i--;
                    }
                }
                else
                {
                    //  128  ... 255 -> block max. 4KB (8 sectors * 16 blocks = 128)
                    //  (0+128) + 1 % 16 == 0 -> 15 blocks in sector
                    if ((mifareBlock - 128 + 1) % 16 == 0)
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
