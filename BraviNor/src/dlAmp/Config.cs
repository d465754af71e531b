/*
 * Names three 16-bit configuration identifiers, numbered 0, 1 and 2.
 */
using System;

namespace BraviNor.dlAmp
{
    public enum Config : UInt16
    {
        WAIT = 0,
        MIN_GAIN,
        MAX_GAIN
    }
}
