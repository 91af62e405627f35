/*
 * Declares int-backed enums that name numeric codes for breeds, feature and expansion flags, event
 * keys, girth, sides, playfields and data categories. The four [Flags] enums hold one bit per
 * member, so their values can be OR-combined and tested by mask, while the others map one code to
 * one name.
 */
using System;

#pragma warning disable 1591

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// Nothing is the zero member, so an unassigned Breed field or a default(Breed) reads as
    /// Nothing.
    /// </summary>
    public enum Breed : int
    {
        Nothing		        =	0,
        Solitus		        =	1,
        Opifex		        =	2,
        Nanomage            =	3,
        Atrox		        =	4,
        Special		        =	5,
        Monster				=	6,
        Human_Monster		=	7
    }

    /// <summary>
    /// Unknown takes bit 0x01 instead of zero, so no member names an empty set and a zero value
    /// formats as "0"; for example Moving | Chat is 0x24 and ToString gives "Moving, Chat".
    /// </summary>
    [Flags]
    public enum FeatureFlag : int
    {
        Unknown		                =   0x01,
        Fighting		            =   0x02,
        Moving		                =   0x04,
        Falling	                    =   0x08,
        Implant_Access			    =   0x10,
        Chat		                =   0x20,
        Skill_Time                  =   0x40,
        Concealment			        =   0x80,
        Cry_For_Help                =  0x100,
        Vicinity_Info               =  0x200,
        Attack                      =  0x400,
        On_Grid                     =  0x800,
        Bank_Access                 = 0x1000,
        Zoning                      = 0x2000,
        Help                        = 0x4000,
        Walk_On_Land                = 0x8000,
        Swim_In_Water		        =0x20000,
        Fly_In_Air		            =0x40000,
        Terminate                   =0x80000,
        Anon                        =0x1000000,
        PVP	                        =0x4000000,
    }

    public enum CharacterGirth : int
    {
        Thin    = 0,
        Normal  = 1,
        Fat     = 2
    }

    /// <summary>
    /// The codes skip numbers such as 0x06 and 0x0B; casting such an int still yields an EventKey,
    /// but Enum.IsDefined returns false for it.
    /// </summary>
    public enum EventKey : int
    {
        On_Use                      = 0x00,
        On_Repair                   = 0x01,
        On_Wield                    = 0x02,
        On_Target_In_Vicinity       = 0x03,
        On_Use_Item_On              = 0x04,
        On_Hit                      = 0x05,
        On_Create                   = 0x07,
        On_Effects                  = 0x08,
        On_Run                      = 0x09,
        On_Activate                 = 0x0A,
        On_Start_Effect             = 0x0C,
        On_End_Effect               = 0x0D,
        On_Wear                     = 0x0E,
        On_Use_Failed               = 0x0F,
        On_Enter                    = 0x10,
        On_Open                     = 0x12,
        On_Close                    = 0x13,
        On_Terminate                = 0x14,
        On_End_Collide              = 0x17,
        On_Friendly_In_Vicinity     = 0x18,
        On_Enemy_In_Vicinity        = 0x19,
        Personal_Modifier           = 0x1A,
        On_Failure                  = 0x1B,
        On_Trade                    = 0x25
    }

    public enum BattleStationSide : int
    {
        Clan		= 0,
        Omni__Tek	= 1
    }

    public enum ExpansionPlayfield : int
    {
        RubiKa      = 0,
        ShadowLands = 1
    }

    /// <summary>
    /// Each member shifts 1 by its position, giving one distinct bit apiece; for example
    /// Legacy_Of_Xan is 1 &lt;&lt; 7 = 128.
    /// </summary>
    [Flags]
    public enum ExpansionFlag : int
    {
        Notum_Wars                  =   1 << 0,
        Shadowlands                 =   1 << 1,
        Shadowlands_Pre__Order      =   1 << 2,
        Alien_Invasion              =   1 << 3,
        Alien_Invasion_Pre__Order   =   1 << 4,
        Lost_Eden                   =   1 << 5,
        Lost_Eden_Pre__Order        =   1 << 6,
        Legacy_Of_Xan               =   1 << 7,
        Legacy_Of_Xan_Pre__Order    =   1 << 8,
    }

    /// <summary>
    /// All ORs the four categories, 1 | 2 | 4 | 8 = 15, and None as zero means no category, so
    /// HasFlag(None) is true for every value.
    /// </summary>
    [Flags]
    public enum DataType : int
    {
        None     = 0,
        Items     = 1,
        Nanos     = 2,
        Perks   = 4,
        Icons   = 8,
        All     = Items | Nanos | Perks | Icons,
    }
}
