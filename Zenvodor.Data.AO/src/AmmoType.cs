/*
 * Names ammunition kinds by code. No_Ammo is -1, and codes 7 and 9 have no member.
 */
namespace Zenvodor.Data.AO
{
    public enum AmmoType
    {
        No_Ammo = -1,
        Energy_Weapon = 1,
        Bullets = 2,
        Flamethrower = 3,
        Shotgun_Shells = 4,
        Arrows = 5,
        Grenades = 6,
        Anti__Vehicle_Rockets = 8,
        Self__Supplied = 10
    }    
}
