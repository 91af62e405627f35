/*
 * Five bit flags, 1 to 16; all of them together make 31.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum MapUpgrade
    {
        Side = 1,
        Monsters = 2,
        People = 4,
        Machines = 8,
        Arrow = 16
    }
}
