/*
 * Names action codes by number. Each member's value is set explicitly, and the values are not
 * contiguous: they jump from 0x22 to 100 and then to 0x66, 0x6f and 0x88. A number with no member
 * still casts to ActionKey but prints as the bare number, so stored codes must match these values.
 */
namespace Zenvodor.Data.AO
{
    public enum ActionKey
    {
        Any = 0,
        Get = 1,
        Drop = 2,
        Use = 3,
        Repair = 4,
        Use_Item_On_Item = 5,
        Wear = 6,
        Remove = 7,
        Wield = 8,
        Unwield = 9,
        Split = 0xa,
        Attack = 11,
        AMS = 12,
        DMS = 13,
        Double_Attack = 14,
        Idle = 15,
        Combat_Idle = 0x10,
        Walk = 0x11,
        Run = 0x12,
        Sneak = 0x13,
        Crawl = 20,
        Aimed_Shot = 0x15,
        Burst = 0x16,
        Full_Auto = 0x17,
        Left_Attack = 0x18,
        Fast_Attack = 0x19,
        Combat_Idle_Start = 0x1a,
        Combat_Idle_End = 0x1b,
        Fling_Shot = 0x1c,
        Sneak_Attack = 0x1d,
        Terminate = 30,
        Impact = 0x1f,
        Use_Item_On_Character = 0x20,
        Left_Foot = 0x21,
        Right_Foot = 0x22,
        Open = 100,
        Close = 0x66,
        Trigger_Target_In_Vicinity = 0x6f,
        Playshift_Requirements = 0x88
    }
}
