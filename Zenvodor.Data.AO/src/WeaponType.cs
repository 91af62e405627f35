/*
 * Fourteen bit flags, 1 to 8192, combined by OR, e.g. Melee | One_Hand_Edge = 34; no member is
 * zero.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum WeaponType
    {
        Fists = 1,
        Melee = 2,
        Ranged = 4,
        Bow = 8,
        SMG = 16,
        One_Hand_Edge = 32,
        One_Hand_Blunt = 64,
        Two_Hand_Edge = 128,
        Two_Hand_Blunt = 256,
        Piercing = 512,
        Pistol = 1024,
        Assault_Rifle = 2048,
        Rifle = 4096,
        Shotgun = 8192
    }
}
