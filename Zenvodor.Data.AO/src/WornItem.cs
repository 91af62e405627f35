/*
 * Seven bit flags, 1 to 64; all of them together make 127.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum WornItem
    {
        Basic_CyberDeck = 1,
        Augmented_CyberDeck = 2,
        Jobe__Chipped_CyberDeck = 4,
        Izgimmer__Modified_CyberDeck = 8,
        Grid_Armor = 16,
        Social_Armor = 32,
        Profession_Nanodeck = 64
    }
}
