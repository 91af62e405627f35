namespace Zenvodor.Data.AO
{
    /// <summary>
    /// The game's requirement operators. A requirement list is in postfix order: And/Or/Not act
    /// on the terms before them and the On... members set the target of the terms before them.
    /// Each Has... operator has its negation (Not folds one into the other): 7/8, 31/32, 33/34,
    /// 35/36, 91/101, 92/102 and 93/254.
    /// </summary>
    public enum OperatorKey
    {
        Eq = 0,
        LessThan = 1,
        GreaterThan = 2,
        Or = 3,
        And = 4,
        HasItem = 7,
        HasNotItem = 8,
        OnTarget = 18,
        OnSelf = 19,
        BitAnd = 22,
        NotEqual = 24,
        OnUser = 26,
        HasWornItem = 31,
        HasNotWornItem = 32,
        HasWieldedItem = 33,
        HasNotWieldedItem = 34,
        HasFormula = 35,
        HasNotFormula = 36,
        Not = 42,
        OnValidTarget = 85,
        OnInvalidTarget = 86,
        OnValidUser = 87,
        OnInvalidUser = 88,
        HasRunningNano = 91,
        HasRunningNanoLine = 92,
        HasPerk = 93,
        IsPerkLocked = 94,
        OnCaster = 100,
        HasNotRunningNano = 101,
        HasNotRunningNanoLine = 102,
        CanTeleport = 104,
        IsPerkUnlocked = 105,
        IsPlayerOwnedPet = 106,
        NotBitAnd = 107,
        OnGeneralBeholder = 110,
        FlyingIsAllowed = 111,
        AlliedInCombat = 112,
        SameAsSelectedTarget = 113,
        SomethingOrOther = 114,
        HasNotPerk = 254
    }
}
