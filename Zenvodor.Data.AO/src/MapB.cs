/*
 * Second bank of 32 map bits, one per bit of an int, combined by OR like the other map enums.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum MapB
    {
        Omni__1_HQ = 1,
        Omni__1_Trade = 2,
        Plains_Of_Salt = 4,
        Rome_Blue_District = 8,
        Rome_Green_District = 16,
        Rome_Red_District = 32,
        Stret_West_Bank = 64,
        The_Reck = 128,
        The_Spur = 256,
        Three_Craters = 512,
        Broken_Crest = 1024,
        Borealis_City = 2048,
        Newland_City = 4096,
        Gangly_Mountains = 8192,
        Galway_County = 16384,
        /// <summary>
        /// Bits 15 to 23 carry only generic names that match their bit index, e.g. Map_B15 = 1
        /// &lt;&lt; 15 = 32768.
        /// </summary>
        Map_B15 = 32768,
        Map_B16 = 65536,
        Map_B17 = 131072,
        Map_B18 = 262144,
        Map_B19 = 524288,
        Map_B20 = 1048576,
        Map_B21 = 2097152,
        Map_B22 = 4194304,
        Map_B23 = 8388608,
        Greater_Tir_County = 16777216,
        Greater_Omni_Forest = 33554432,
        Galway_Shire = 67108864,
        Holes_In_The_Wall = 134217728,
        Mutant_Domain = 268435456,
        Newland = 536870912,
        Wailing_Wastes = 1073741824,
        /// <summary>
        /// Bit 31 is the sign bit, so sets holding it are negative.
        /// </summary>
        Wartorn_Valley = int.MinValue
    }
}
