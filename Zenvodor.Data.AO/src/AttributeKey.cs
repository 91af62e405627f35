namespace Zenvodor.Data.AO
{
    /// <summary>
    /// The game's stat numbers, as stored in the attribute, attack/defense and requirement tables.
    /// Only the stats the code names have a member; any other number is a valid key as well.
    /// </summary>
    public enum AttributeKey
    {
        Flags = 0,
        Breed = 4,
        Duration = 8,
        Can = 30,
        Side = 33,
        Level = 54,
        Gender = 59,
        Profession = 60,
        ClanTokens = 62,
        OmniTokens = 75,
        EquipmentPage = 76,
        Icon = 79,
        DefaultPos = 88,
        MultiMelee = 101,
        MultiRanged = 134,
        Specialization = 182,
        EffectIcon = 183,
        RechargeDelay = 210,
        EquipDelay = 211,
        MaxEnergy = 212,
        NumFightingOpponents = 221,
        EquippedWeaponType = 274,
        CriticalBonus = 284,
        MaxDamage = 285,
        MinDamage = 286,
        AttackRange = 287,
        AttackDelay = 294,
        Slot = 298,
        WornItem = 355,
        VisualProfession = 368,
        BurstRecharge = 374,
        FullAutoRecharge = 375,
        Expansion = 389,
        NanoSchool = 405,
        AmmoType = 420,
        WaitState = 430,
        PlayfieldType = 431,
        DamageType = 436,
        DamageType2 = 437,
        InitiativeType = 440,
        MonsterType = 455,
        ShadowBreedTemplate = 466,
        ShapeShift = 470,
        ExpansionPlayfield = 531,
        AMSCap = 538,
        StackingOrder = 551,
        NanoLineCooldown = 552,
        Rarity = 553
    }
}
