/*
 * Plain enum; the values jump from Vehicle, 8, to Perk, 98, and Nano, 99.
 */
namespace Zenvodor.Data.AO
{
    public enum ItemType
    {
        Misc = 0,
        Weapon = 1,
        Armor = 2,
        Implant = 3,
        NPC = 4,
        Spirit = 5,
        Utility = 6,
        Tower = 7,
        Vehicle = 8,
        Perk = 98,
        Nano = 99
    }
}
