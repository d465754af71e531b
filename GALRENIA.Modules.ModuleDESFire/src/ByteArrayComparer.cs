/*
 * Compares two byte arrays by length and then byte by byte, returning true only when both match.
 */
using GALRENIA.Modules.ControlsAndUtilities.Utilities;


namespace GALRENIA.Modules.ModuleDESFire
{
    public class ByteArrayComparer
    {
        public bool Compare(byte[] x, byte[] y)
        {
            // Neither argument may be null, because Length is read without a check.
            if (x.Length != y.Length)
            {
                return false;
            }

            for (int i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
