/*
 * Names only bit 13 (8192), so any value with another bit set prints as a number.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum MissionBitA
    {
        Uncle_Bazzit_Quest = 8192
    }
}
