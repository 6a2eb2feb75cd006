/*
 * Internal plain data struct of four unsigned 32-bit values with no behaviour.
 */
using UnityEngine;

internal struct SwrveABCDStruct {
    public uint A;
    public uint B;
    public uint C;
    public uint D;
}
