/*
 * Bit flags naming one map for each of the 32 bits of an int, so a set of maps is one int built by
 * OR, e.g. Aegean | Avalon = 18.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum MapA
    {
        Four_Holes = 1,
        Aegean = 2,
        Athen_Shire = 4,
        Athen_West = 8,
        Avalon = 16,
        Belial_Forest = 32,
        Broken_Shores = 64,
        Central_Artery_Valley = 128,
        Deep_Artery_Valley = 256,
        Eastern_Foul_Plains = 512,
        /// <summary>
        /// MapB also has a Galway_County at a different bit; the two enums are separate types, so
        /// the names don't clash.
        /// </summary>
        Galway_County = 1024,
        Lush_Fields = 2048,
        Milky_Way = 4096,
        Mort = 8192,
        Newland_Desert = 16384,
        Omni_Forest = 32768,
        Omni__1_Entertainment = 65536,
        Perpetial_Wasteland = 131072,
        Pleasant_Meadows = 262144,
        Southern_Artery_Valley = 524288,
        Southern_Foul_Plains = 1048576,
        Stret_East_Bank = 2097152,
        The_Longest_Road = 4194304,
        Tir_City = 8388608,
        Tir_County = 16777216,
        Upper_Stret_East_Bank = 33554432,
        Varmint_Woods = 67108864,
        Andromeda = 134217728,
        Old_Athen = 268435456,
        Bay_Of_Rome = 536870912,
        Clondyke = 1073741824,
        /// <summary>
        /// Bit 31 is int.MinValue, the sign bit, so any set holding it is negative.
        /// </summary>
        Map_A31 = int.MinValue
    }
}
