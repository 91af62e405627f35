/*
 * Six bit flags, 1 to 32; for example, Self | Team = 3.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum SelectedTargetType
    {
        Self = 1,
        Team = 2,
        Hostile = 4,
        AOItem = 8,
        Monster = 16,
        Same_Side = 32
    }
}
