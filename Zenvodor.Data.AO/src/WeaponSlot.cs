/*
 * Bit flags filling bits 0 to 15; None is 1, not zero.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum WeaponSlot
    {
        None = 1,
        Hud1 = 2,
        Hud3 = 4,
        Util1 = 8,
        Util2 = 16,
        Util3 = 32,
        Right_Hand = 64,
        Belt = 128,
        Left_Hand = 256,
        NCU1 = 512,
        NCU2 = 1024,
        NCU3 = 2048,
        NCU4 = 4096,
        NCU5 = 8192,
        NCU6 = 16384,
        /// <summary>
        /// Hud2 sits at the top bit, apart from Hud1 and Hud3.
        /// </summary>
        Hud2 = 32768
    }
}
