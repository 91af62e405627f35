/*
 * Third bank of 32 map bits over an int, combined by OR. Each name ends in its bit index, so a
 * member is 1 << n, e.g. Elysium__Map_C7 = 1 << 7 = 128, and the index can be read from the name.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum MapC
    {
        Nascence__Jobe__Map_C0 = 1,
        Nascence__Jobe__Map_C1 = 2,
        Nascence__Jobe__Map_C2 = 4,
        Nascence__Jobe__Map_C3 = 8,
        Nascence__Jobe__Map_C4 = 16,
        Nascence__Jobe__Map_C5 = 32,
        Nascence__Jobe__Map_C6 = 64,
        Elysium__Map_C7 = 128,
        Elysium__Map_C8 = 256,
        Elysium__Map_C9 = 512,
        Elysium__Map_C10 = 1024,
        Elysium__Map_C11 = 2048,
        Elysium__Map_C12 = 4096,
        Inferno__Map_C13 = 8192,
        Inferno__Map_C14 = 16384,
        /// <summary>
        /// Names that share a prefix are not contiguous; this prefix resumes here after runs of
        /// other prefixes.
        /// </summary>
        Nascence__Jobe__Map_C15 = 32768,
        Nascence__Jobe__Map_C16 = 65536,
        Nascence__Jobe__Map_C17 = 131072,
        Nascence__Jobe__Map_C18 = 262144,
        Nascence__Jobe__Map_C19 = 524288,
        Penumbra__Map_C20 = 1048576,
        Penumbra__Map_C21 = 2097152,
        Penumbra__Map_C22 = 4194304,
        Scheol__Map_C23 = 8388608,
        Scheol__Map_C24 = 16777216,
        Adonis__Map_C25 = 33554432,
        Adonis__Map_C26 = 67108864,
        Nascence__Jobe__Map_C27 = 134217728,
        Nascence__Jobe__Map_C28 = 268435456,
        Elysium__Map_C29 = 536870912,
        Elysium__Map_C30 = 1073741824,
        /// <summary>
        /// Index 31 is int.MinValue, the sign bit, so sets containing it are negative ints.
        /// </summary>
        Elysium__Map_C31 = int.MinValue
    }
}
