/*
 * Plain enum with sparse values, compared by equality rather than tested as bit flags.
 */
namespace Zenvodor.Data.AO
{
    public enum PetCheck
    {
        Has_No_Pets = 0,
        Have_No_Regular_Pets = 1,
        Has_No_Healing_Pets = 1001,
        Has_No_Psychosis_Pets = 2001,
        Has_No_Mind_Controlled_Pets = 7001,
        Has_One_Mind_Controlled_Pet = 7002
    }
}
