/*
 * Bit flags of what an item can do or be used for, one name for each of the 32 bits of an int. A
 * set of abilities combines by OR, e.g. Carry | Wear = 5. No member is zero, so an empty set
 * prints as 0.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum ItemCanFlag
    {
        Carry = 1,
        Sit = 2,
        Wear = 4,
        Use = 8,
        Confirm_Use = 16,
        Consume = 32,
        Tutor_Chip = 64,
        Tutor_Device = 128,
        Breaking_And_Entering = 256,
        Stackable = 512,
        No_Ammo = 1024,
        Burst = 2048,
        Fling_Shot = 4096,
        Full_Auto = 8192,
        Aimed_Shot = 16384,
        Bow = 32768,
        Throw_Attack = 65536,
        Sneak_Attack = 131072,
        Fast_Attack = 262144,
        Disarm_Traps_Flag = 524288,
        Auto_Select = 1048576,
        Apply_On_Friendly = 2097152,
        Apply_On_Hostile = 4194304,
        Apply_On_Self = 8388608,
        Cant_Split = 16777216,
        Brawl = 33554432,
        Dimach = 67108864,
        Enable_Hand_Attractors = 134217728,
        Can_Be_Worn_With_Social_Armor = 268435456,
        Can_Parry_Riposte = 536870912,
        Can_Be_Parried_Riposted = 1073741824,
        /// <summary>
        /// Bit 31 is the sign bit, so any set that includes it is a negative int.
        /// </summary>
        Apply_On_Fighting_Target = int.MinValue
    }
}
