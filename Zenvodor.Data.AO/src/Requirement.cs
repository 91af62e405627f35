/*
 * Holds one requirement, made of an attribute key, an operator and a value, and turns it into HTML
 * or plain text for an item's requirement listing. Non-raw rendering runs in three stages:
 * attribute-specific text, then operator-specific text, then a generic "attribute operator value"
 * line. A stage that finds no match falls through to the next one. Every stage reads text from the
 * owner's Mmdb tables or builds links from the owner's Database. The owner is fixed at
 * construction, while the triple can be changed through the properties. RequirementList uses the
 * Operator setter to fold a Not entry into the term before it.
 */
using System;
using System.Text;

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// One item requirement as a (key, operator, value) triple. Equality compares only the triple,
    /// not the owner.
    /// </summary>
    public class Requirement : IEquatable<Requirement>
    {
        #region Member variables
        /// <summary>
        /// Attribute id that ToHtml casts to AttributeKey. A value with no matching enum member
        /// matches no special case and gets the generic rendering.
        /// </summary>
        private int mKey;
        /// <summary>
        /// The meaning of the value depends on key and operator: a text-table index, a bit mask, or
        /// an item, nano or perk id passed to the link helpers.
        /// </summary>
        private int mValue;
        /// <summary>
        /// Stored as a raw int and compared against (int)OperatorKey members, so ids the enum does
        /// not name still round-trip unchanged.
        /// </summary>
        private int mOperator;
        /// <summary>
        /// Owner supplies the text tables (Mmdb) and item database used for rendering, so it must
        /// be non-null before ToHtml is called.
        /// </summary>
        private ItemInfo mOwner;
        #endregion

        #region Construction
        /// <summary>
        /// Key, value and operator stay zero until set through the properties.
        /// </summary>
        public Requirement(ItemInfo owner)
        {
            mOwner = owner;
        }
        /// <summary>
        /// The parameter order is key, value, operator, which is not the key, operator, value order
        /// of the triple.
        /// </summary>
        public Requirement(int key, int value, int op, ItemInfo owner)
            : this(owner)
        {
            mKey = key;
            mValue = value;
            mOperator = op;
        }
        /// <summary>
        /// Each column is converted with Convert.ToInt32, so any boxed numeric type the row holds
        /// is narrowed to int. Convert throws an OverflowException when a stored number is outside
        /// the int range.
        /// </summary>
        public Requirement(SQLiteResult row, ItemInfo owner)
            : this(owner)
        {
            mKey = Convert.ToInt32(row["key"]);
            mValue = Convert.ToInt32(row["value"]);
            mOperator = Convert.ToInt32(row["operator"]);
        }
        #endregion

        #region Public members
        public int Key
        {
            get { return mKey; }
            set { mKey = value; }
        }

        public int Value
        {
            get { return mValue; }
            set { mValue = value; }
        }

        /// <summary>
        /// RequirementList.ToHtml writes through this setter when it folds a Not entry, for example
        /// turning Eq into NotEqual.
        /// </summary>
        public int Operator
        {
            get { return mOperator; }
            set { mOperator = value; }
        }

        /// <summary>
        /// Raw mode shows the attribute name, key, operator and formatted value. The numeric value
        /// is appended only when formatting changed it, e.g. "... 5 (5)" collapses to "... 5".
        /// </summary>
        public string ToHtml(bool raw)
        {
            // Raw mode skips all special-case text and always shows the attribute, key, operator
            // and value.
            if(raw)
            {
                // GetAttrValue formats the value according to key and operator and may replace the
                // number with a name. The check below compares its text with the plain number.
                string valueRaw = ItemFormatter.GetAttrValue(mKey, mOperator, mValue, mOwner.Mmdb);
                if(valueRaw == mValue.ToString())
                {
                    // If the operator id is not defined in OperatorKey, the cast formats as its
                    // number instead of a name.
                    return string.Format("{0} ({1}) {2} {3}", ItemFormatter.GetAttr(mKey, mOwner.Mmdb), mKey, (OperatorKey) mOperator, valueRaw);
                }
                return string.Format("{0} ({1}) {2} {3} ({4})", ItemFormatter.GetAttr(mKey, mOwner.Mmdb), mKey, 
                    (OperatorKey) mOperator, valueRaw, mValue);
            }
            // Special cases come first. A case that breaks without returning falls through to the
            // generic operator switch below.
            switch((AttributeKey) mKey)
            {
                // The value indexes table 2004. Only Eq and NotEqual get text here; any other
                // operator reaches the generic switch.
                case AttributeKey.Profession:
                    if(mOperator == (int) OperatorKey.Eq)
                    {
                        return string.Format("<b>{0}</b>", mOwner.Mmdb.GetString(2004, mValue));
                    }
                    else if(mOperator == (int) OperatorKey.NotEqual)
                    {
                        return string.Format("Not <b>{0}</b>", mOwner.Mmdb.GetString(2004, mValue));
                    }
                    break;
                case AttributeKey.VisualProfession:
                    if(mOperator == (int) OperatorKey.Eq)
                    {
                        return string.Format("Visual Profession: <b>{0}</b>", mOwner.Mmdb.GetString(2004, mValue));
                    }
                    else if(mOperator == (int) OperatorKey.NotEqual)
                    {
                        return string.Format("Visual Profession: Not <b>{0}</b>", mOwner.Mmdb.GetString(2004, mValue));
                    }
                    break;
                case AttributeKey.EquippedWeaponType:
                    // Each set bit of the value becomes a weapon type name from table 2013. When
                    // no bits are set, the enum name of the raw value is used instead.
                    int[] bits = Zenvodor.Utilities.Flag.GetBits(mValue);
                    // Each name is followed by a space, so the list keeps a trailing space. The
                    // string stays empty only when GetBits returns no bits.
                    string weaponTypes = string.Empty;
                    foreach(int i in bits)
                    {
                        weaponTypes += mOwner.Mmdb.GetString(2013, i) + " ";
                    }
                    if(string.IsNullOrEmpty(weaponTypes))
                    {
                        weaponTypes = ItemFormatter.CleanEnum((WeaponType) mValue);
                    }
                    // Only BitAnd and NotBitAnd have wording for weapon types. Other operators
                    // break out and are rendered generically.
                    if(mOperator == (int) OperatorKey.BitAnd)
                    {
                        // Game text templates use "%s" as the slot for the inserted text. The
                        // English fallback is used when the table lacks the entry.
                        string template = mOwner.Mmdb.GetString(1005, 162952846);
                        if(!string.IsNullOrEmpty(template))
                        {
                            return template.Replace("%s", weaponTypes);
                        }
                        return "Equiped " + weaponTypes;
                    }
                    else if(mOperator == (int) OperatorKey.NotBitAnd)
                    {
                        string template = mOwner.Mmdb.GetString(1005, 226077982);
                        if(!string.IsNullOrEmpty(template))
                        {
                            return template.Replace("%s", weaponTypes);
                        }
                        return "Not Equiped " + weaponTypes;
                    }
                    break;
                // The flag name comes from the enum, not from a text table.
                case AttributeKey.Expansion:
                    string exp = ItemFormatter.CleanEnum((ExpansionFlag) mValue);
                    if(mOperator == (int) OperatorKey.BitAnd)
                    {
                        string template = mOwner.Mmdb.GetString(1005, 146655790);
                        if(!string.IsNullOrEmpty(template))
                        {
                            return template.Replace("%s", exp);
                        }
                        // Without a template the bare flag name is returned with no prefix.
                        return exp;
                    }
                    break;
                // The operator is ignored here. Only RubiKa and ShadowLands have text, and any
                // other value falls through.
                case AttributeKey.ExpansionPlayfield:
                    switch((ExpansionPlayfield) mValue)
                    {
                        case ExpansionPlayfield.RubiKa:
                            return mOwner.Mmdb.GetString(1005, 267085425);
                        case ExpansionPlayfield.ShadowLands:
                            return mOwner.Mmdb.GetString(1005, 114151651);
                    }
                    break;
                case AttributeKey.PlayfieldType:
                    // Only the combination NotBitAnd with value 1 has dedicated text.
                    if(mOperator == (int) OperatorKey.NotBitAnd && mValue == 1)
                    {
                        return mOwner.Mmdb.GetString(1005, 66916441);
                    }
                    break;
                case AttributeKey.MonsterType:
                    // A break inside this inner switch leaves only the inner switch. The outer
                    // break after it then ends the special cases.
                    switch((MonsterType) mValue)
                    {
                        case MonsterType.NPC:
                            if(mOperator == (int) OperatorKey.Eq)
                            {
                                return mOwner.Mmdb.GetString(1005, 255731522);
                            }
                            else if(mOperator == (int) OperatorKey.NotEqual)
                            {
                                return mOwner.Mmdb.GetString(1005, 17281922);
                            }
                            break;
                        case MonsterType.LandControlTower:
                            if(mOperator == (int) OperatorKey.Eq)
                            {
                                return mOwner.Mmdb.GetString(1005, 247233266);
                            }
                            else if(mOperator == (int) OperatorKey.NotEqual)
                            {
                                return mOwner.Mmdb.GetString(1005, 174826242);
                            }
                            break;
                    }
                    break;
                case AttributeKey.NumFightingOpponents:
                    // Only Eq with value 0 has dedicated text. Other values, such as Eq 2, use the
                    // generic line.
                    if(mOperator == (int) OperatorKey.Eq && mValue == 0)
                    {
                        return mOwner.Mmdb.GetString(1005, 179552215);
                    }
                    break;
                case AttributeKey.ShapeShift:
                    // As with NumFightingOpponents, only Eq with value 0 is special-cased.
                    if(mOperator == (int) OperatorKey.Eq && mValue == 0)
                    {
                        return mOwner.Mmdb.GetString(1005, 139231573);
                    }
                    break;
                // The value indexes table 2005. NotEqual reuses the same entry with "Not " put in
                // front.
                case AttributeKey.Side:
                    if(mOperator == (int) OperatorKey.Eq)
                    {
                        return mOwner.Mmdb.GetString(2005, mValue);
                    }
                    else if(mOperator == (int) OperatorKey.NotEqual)
                    {
                        return "Not " + mOwner.Mmdb.GetString(2005, mValue);
                    }
                    break;
                case AttributeKey.Specialization:
                    // The operator is ignored, and only exact single flags match. A value such as
                    // First|Third matches no case and falls through.
                    switch((Specialization) mValue)
                    {
                        // The combined First|Second value deliberately gets no dedicated text and
                        // uses the generic rendering.
                        case Specialization.First | Specialization.Second:
                            break;
                        case Specialization.First:
                            return mOwner.Mmdb.GetString(1005, 104594638);
                        case Specialization.Second:
                            return mOwner.Mmdb.GetString(1005, 103152846);
                        case Specialization.Third:
                            return mOwner.Mmdb.GetString(1005, 102366414);
                        case Specialization.Fourth:
                            return mOwner.Mmdb.GetString(1005, 101432526);
                    }
                    break;
                // This case returns for every operator. The value is shown as an item link, and
                // GetAttrOp is called without ref, so the value is not adjusted as it is in the
                // default case.
                case AttributeKey.ShadowBreedTemplate:
                    return string.Format("<b>{0}</b> {1} <span class='headline'>{2}</span>",
                        ItemFormatter.GetAttr(mKey, mOwner.Mmdb),
                        ItemFormatter.GetAttrOp(mOperator),
                        ItemFormatter.GetItemLink(mValue, mOwner.Database));
                case AttributeKey.WaitState:
                    // Only values 0 and 2 under Eq have text. Eq 1 falls through to the generic
                    // line.
                    if(mOperator == (int) OperatorKey.Eq && mValue == 0)
                    {
                        return mOwner.Mmdb.GetString(1005, 116138407);
                    }
                    else if(mOperator == (int) OperatorKey.Eq && mValue == 2)
                    {
                        return mOwner.Mmdb.GetString(1005, 239200100);
                    }
                    break;
                // The braces scope j to this case.
                case AttributeKey.WornItem:
                    {
                        // j chooses between paired string ids: base+0 for NotBitAnd and base+1 for
                        // BitAnd. For example, a Grid_Armor BitAnd requirement reads entry 501.
                        // Any other operator leaves j at -1 and uses the generic text.
                        int j = -1;
                        if(mOperator == (int) OperatorKey.NotBitAnd) j = 0;
                        if(mOperator == (int) OperatorKey.BitAnd) j = 1;
                        // A WornItem value outside the six listed ones also falls through, even
                        // with a valid j.
                        if(j >= 0)
                        {
                            switch((WornItem) mValue)
                            {
                                case WornItem.Basic_CyberDeck:
                                    return mOwner.Mmdb.GetString(1005, 508 + j);
                                case WornItem.Augmented_CyberDeck:
                                    return mOwner.Mmdb.GetString(1005, 506 + j);
                                case WornItem.Jobe__Chipped_CyberDeck:
                                    return mOwner.Mmdb.GetString(1005, 504 + j);
                                case WornItem.Izgimmer__Modified_CyberDeck:
                                    return mOwner.Mmdb.GetString(1005, 502 + j);
                                case WornItem.Grid_Armor:
                                    return mOwner.Mmdb.GetString(1005, 500 + j);
                                case WornItem.Profession_Nanodeck:
                                    return mOwner.Mmdb.GetString(1005, 510 + j);
                            }
                        }
                    }
                    break;
            }
            // This switch is reached only when no special case returned. Apart from
            // SameAsSelectedTarget, its named cases ignore the key and render from the operator
            // and value alone.
            switch((OperatorKey) mOperator)
            {
                // Worn and wielded checks share one template and one fallback. Only the negated
                // pair has different wording.
                case OperatorKey.HasWornItem:
                case OperatorKey.HasWieldedItem:
                    {
                        string template = mOwner.Mmdb.GetString(1005, 237116148);
                        if(!string.IsNullOrEmpty(template))
                        {
                            return template.Replace("%s", ItemFormatter.GetItemLink(mValue, mOwner.Database));
                        }
                        return "Wearing " + ItemFormatter.GetItemLink(mValue, mOwner.Database);
                    }
                case OperatorKey.HasNotWornItem:
                case OperatorKey.HasNotWieldedItem:
                    {
                        string template = mOwner.Mmdb.GetString(1005, 93771044);
                        if(!string.IsNullOrEmpty(template))
                        {
                            return template.Replace("%s", ItemFormatter.GetItemLink(mValue, mOwner.Database));
                        }
                        return "Not wearing " + ItemFormatter.GetItemLink(mValue, mOwner.Database);
                    }
                // For the formula and running-nano operators, the value is a nano id turned into a
                // link by GetNanoLink.
                case OperatorKey.HasFormula:
                    return string.Format("Must have uploaded {0}", ItemFormatter.GetNanoLink(mValue, mOwner.Database));
                case OperatorKey.HasNotFormula:
                    return string.Format("Must not have uploaded {0}", ItemFormatter.GetNanoLink(mValue, mOwner.Database));
                case OperatorKey.HasRunningNano:
                    return string.Format("Must have {0} running.", ItemFormatter.GetNanoLink(mValue, mOwner.Database));
                case OperatorKey.HasNotRunningNano:
                    return string.Format("Must not have {0} running.", ItemFormatter.GetNanoLink(mValue, mOwner.Database));
                // For nano-line operators, the value indexes table 2009, so the line is shown as
                // plain bold text rather than a link.
                case OperatorKey.HasRunningNanoLine:
                    return string.Format("Must have a <b>{0}</b> nano running", mOwner.Mmdb.GetString(2009, mValue));
                case OperatorKey.HasNotRunningNanoLine:
                    return string.Format("Must not have a <b>{0}</b> nano running", mOwner.Mmdb.GetString(2009, mValue));
                // The perk prefix is taken straight from table 100 with no English fallback, so an
                // empty entry leaves only the leading space before the link.
                case OperatorKey.HasPerk:
                    return string.Format("{0} {1}", mOwner.Mmdb.GetString(100, 226935915), ItemFormatter.GetPerkLink(mValue, mOwner.Database));
                case OperatorKey.HasNotPerk:
                    return string.Format("{0} {1}", mOwner.Mmdb.GetString(100, 39801003), ItemFormatter.GetPerkLink(mValue, mOwner.Database));
                // Lock and unlock checks use the same template pattern as the worn-item cases,
                // with a perk link in the %s slot.
                case OperatorKey.IsPerkLocked:
                    {
                        string template = mOwner.Mmdb.GetString(1005, 175924644);
                        if(!string.IsNullOrEmpty(template))
                        {
                            return template.Replace("%s", ItemFormatter.GetPerkLink(mValue, mOwner.Database));
                        }
                        return string.Format("Perk {0} locked.", ItemFormatter.GetPerkLink(mValue, mOwner.Database));
                    }
                case OperatorKey.IsPerkUnlocked:
                    {
                        string template = mOwner.Mmdb.GetString(1005, 187467428);
                        if(!string.IsNullOrEmpty(template))
                        {
                            return template.Replace("%s", ItemFormatter.GetPerkLink(mValue, mOwner.Database));
                        }
                        return string.Format("Perk {0} unlocked.", ItemFormatter.GetPerkLink(mValue, mOwner.Database));
                    }
                // These operators produce fixed text; key and value do not affect the output.
                case OperatorKey.CanTeleport:
                    return mOwner.Mmdb.GetString(1005, 263089668);
                case OperatorKey.FlyingIsAllowed:
                    return mOwner.Mmdb.GetString(100, 44660212);
                case OperatorKey.IsPlayerOwnedPet:
                    return mOwner.Mmdb.GetString(1005, 38097604);
                case OperatorKey.AlliedInCombat:
                    return mOwner.Mmdb.GetString(1005, 74285572);
                // Only the attribute name is shown; the value plays no part in the text.
                case OperatorKey.SameAsSelectedTarget:
                    return string.Format("Must has the same <b>{0}</b> as the selected target.", ItemFormatter.GetAttr(mKey, mOwner.Mmdb));
                default:
                    // GetAttrOp may rewrite the value through ref, so the adjusted copy, not
                    // mValue, is what gets formatted.
                    int value = mValue;
                    // The attribute is bold and the value sits in a headline span, the same layout
                    // ShadowBreedTemplate uses.
                    return string.Format("<b>{0}</b> {1} <span class='headline'>{2}</span>", ItemFormatter.GetAttr(mKey, mOwner.Mmdb),
                        ItemFormatter.GetAttrOp(mOperator, ref value),
                        ItemFormatter.GetAttrValue(mKey, mOperator, value, mOwner.Mmdb));
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Because it depends on ToHtml(false), this needs the same non-null owner, and any
        /// special-case text appears here without markup.
        /// </summary>
        public override string ToString()
        {
            // The plain-text form is the non-raw HTML with its tags stripped.
            return Zenvodor.Utilities.Text.StripHtmlTags(ToHtml(false));
        }
        #endregion

        #region IEquatable<Requirement> Members

        /// <summary>
        /// RequirementList.Equals relies on this through SequenceEqual. The default equality
        /// comparer picks up IEquatable&lt;Requirement&gt;, so lists compare by triples rather than
        /// by reference.
        /// </summary>
        public bool Equals(Requirement other)
        {
            // A null argument is never equal, even when both sides are requirements with all-zero
            // fields.
            if(other == null) return false;
            // The owner is left out, so requirements with the same triple from different items
            // count as equal.
            return mKey == other.mKey && mValue == other.mValue && mOperator == other.mOperator;
        }

        #endregion
    }
}
