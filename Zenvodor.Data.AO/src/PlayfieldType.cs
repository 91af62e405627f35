/*
 * Two bit flags; a playfield with both set has the value 3.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum PlayfieldType
    {
        Indoors = 1,
        BattleStation = 2
    }
}
