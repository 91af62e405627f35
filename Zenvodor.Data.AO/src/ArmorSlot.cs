/*
 * Names armor slots as single-bit flags that combine with bitwise OR. None is the bit 1, not zero,
 * so an empty mask has no name.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum ArmorSlot
    {
        None = 1,
        Neck = 2,
        Head = 4,
        Back = 8,
        Right_Shoulder = 0x10,
        Chest = 0x20,
        Left_Shoulder = 0x40,
        Right_Arm = 0x80,
        Hands = 0x100,
        Left_Arm = 0x200,
        Right_Wrist = 0x400,
        Legs = 0x800,
        Left_Wrist = 0x1000,
        Right_Finger = 0x2000,
        Feet = 0x4000,
        Left_Finger = 0x8000
    }
}
