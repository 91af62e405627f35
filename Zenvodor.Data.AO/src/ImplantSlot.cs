/*
 * Bit flags, one per implant slot, so a set combines by OR, e.g. Eyes | Head = 6; None is bit 1,
 * not zero, so a zero value has no name.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum ImplantSlot
    {
        None = 1,
        Eyes = 2,
        Head = 4,
        Ears = 8,
        Right_Arm = 16,
        Chest = 32,
        Left_Arm = 64,
        Right_Wrist = 128,
        Waist = 256,
        Left_Wrist = 512,
        Right_Hand = 1024,
        Legs = 2048,
        Left_Hand = 4096,
        Feet = 8192
    }
}
