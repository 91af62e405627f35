/*
 * Bit flags of item state and behaviour, one name for each of the 32 bits of an int; a set
 * combines by OR, e.g. Visible | Locked = 65.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum ItemFlag
    {
        Visible = 1,
        Modified_Description = 2,
        Modified_Name = 4,
        Can_Be_Template_Item = 8,
        Turn_On_Use = 16,
        Special = 32,
        Locked = 64,
        Open = 128,
        Item_Social_Armor = 256,
        Tell_Collission = 512,
        No_Selection_Indicator = 1024,
        Use_Empty_Destruct = 2048,
        Stationary = 4096,
        Repulsive = 8192,
        Default_Target = 16384,
        Item_Texture_Override = 32768,
        /// <summary>
        /// Null is bit 16 (65536), not zero, so it is a real flag and is tested like any other.
        /// </summary>
        Null = 65536,
        Has_Animation = 131072,
        Has_Rotation = 262144,
        Want_Collision = 524288,
        Want_Signals = 1048576,
        Has_Sent_First_IIR = 2097152,
        Has_Energy = 4194304,
        Mirror_In_Left_Hand = 8388608,
        Illegal_Clan = 16777216,
        Illegal_Omni = 33554432,
        NoDrop = 67108864,
        Unique = 134217728,
        Can_Be_Attacked = 268435456,
        Disable_Falling = 536870912,
        Has_Damage = 1073741824,
        /// <summary>
        /// Bit 31 is the sign bit, so sets holding it are negative ints.
        /// </summary>
        Disable_Statel_Collision = int.MinValue
    }
}
