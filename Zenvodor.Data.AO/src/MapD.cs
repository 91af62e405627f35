/*
 * Fourth bank of 32 map bits, combined by OR; most names end in their bit index, e.g.
 * Penumbra__Map_D7 = 1 << 7 = 128.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum MapD
    {
        Elysium__Map_D0 = 1,
        Scheol__Map_D1 = 2,
        Scheol__Map_D2 = 4,
        Adonis__Map_D3 = 8,
        Adonis__Map_D4 = 16,
        Adonis__Map_D5 = 32,
        Adonis__Map_D6 = 64,
        Penumbra__Map_D7 = 128,
        Penumbra__Map_D8 = 256,
        Penumbra__Map_D9 = 512,
        Penumbra__Map_D10 = 1024,
        Inferno__Map_D11 = 2048,
        Inferno__Map_D12 = 4096,
        Inferno__Map_D13 = 8192,
        Inferno__Map_D14 = 16384,
        Scheol__Map_D15 = 32768,
        /// <summary>
        /// Bits 16 and 17 carry plain names with no index suffix.
        /// </summary>
        Coast_Of_Peace = 65536,
        Coast_Of_Tranquility = 131072,
        Scheol__Map_D18 = 262144,
        Pandemonium__Map_D19 = 524288,
        /// <summary>
        /// From bit 20 on, only generic Map_Dn names remain, with n again equal to the bit.
        /// </summary>
        Map_D20 = 1048576,
        Map_D21 = 2097152,
        Map_D22 = 4194304,
        Map_D23 = 8388608,
        Map_D24 = 16777216,
        Map_D25 = 33554432,
        Map_D26 = 67108864,
        Map_D27 = 134217728,
        Map_D28 = 268435456,
        Map_D29 = 536870912,
        Map_D30 = 1073741824,
        Map_D31 = int.MinValue
    }
}
