/*
 * Plain enum with sparse explicit values; NPC, which is zero, is the default.
 */
namespace Zenvodor.Data.AO
{
    public enum MonsterType
    {
        NPC = 0,
        Advy__Charmed_Leet = 94,
        Robotic_Pet = 95,
        MPMezzPet = 96,
        MPAttackPet = 97,
        MPHealPet = 98,
        LandControlTower = 157,
        Leet_Pet = 221
    }
}
