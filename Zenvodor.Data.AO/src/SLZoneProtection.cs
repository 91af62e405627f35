/*
 * Four bit flags; all four zones together give 15.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum SLZoneProtection
    {
        Adonis = 1,
        Penumbra = 2,
        Inferno = 4,
        Pandemonium = 8
    }
}
