/*
 * Plain enum from 0 to 7; Neutral, which is zero, is the default.
 */
namespace Zenvodor.Data.AO
{
    public enum Side
    {
        Neutral = 0,
        Clan = 1,
        Omni__Tek = 2,
        Monster = 3,
        Advisor = 4,
        Guardian = 5,
        GM = 6,
        Mixed = 7
    }
}
