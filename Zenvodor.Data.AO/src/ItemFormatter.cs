using System;
using System.Collections.Generic;
using System.Globalization;
using Zenvodor.Utilities;

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// Text and HTML for the game's numbers: stat names and values, requirement operators and
    /// targets, actions, equipment slots, times, and links to items, nanos, perks and nano lines.
    /// </summary>
    public static class ItemFormatter
    {
        /// <summary>
        /// The text.mdb categories: stat names, profession names and nano line names.
        /// </summary>
        private const int mStatNames = 2003;
        private const int mProfessionNames = 2004;
        private const int mNanolineNames = 2009;

        /// <summary>
        /// Stats whose values are members of an enum (or sets of its flags).
        /// </summary>
        private static readonly Dictionary<AttributeKey, Type> mValueEnums = new Dictionary<AttributeKey, Type>
        {
            { AttributeKey.Flags, typeof(ItemFlag) },
            { AttributeKey.Can, typeof(ItemCanFlag) },
            { AttributeKey.Breed, typeof(Breed) },
            { AttributeKey.Gender, typeof(Gender) },
            { AttributeKey.Side, typeof(Side) },
            { AttributeKey.NanoSchool, typeof(NanoSchool) },
            { AttributeKey.AmmoType, typeof(AmmoType) },
            { AttributeKey.EquipmentPage, typeof(ItemType) },
            { AttributeKey.EquippedWeaponType, typeof(WeaponType) },
            { AttributeKey.Expansion, typeof(ExpansionFlag) },
            { AttributeKey.ExpansionPlayfield, typeof(ExpansionPlayfield) },
            { AttributeKey.PlayfieldType, typeof(PlayfieldType) },
            { AttributeKey.MonsterType, typeof(MonsterType) },
            { AttributeKey.Specialization, typeof(Specialization) },
            { AttributeKey.WornItem, typeof(WornItem) },
            { AttributeKey.Rarity, typeof(ItemRarity) }
        };

        /// <summary>
        /// The display form of an enum member: "__" becomes "-" and "_" a space, so Self__Supplied
        /// reads "Self-Supplied". A set of flags gives its members joined by ", ".
        /// </summary>
        public static string CleanEnum(Enum value)
        {
            return value.ToString().Replace("__", "-").Replace("_", " ");
        }

        /// <summary>
        /// The name of a stat: its AttributeKey member, else the game's text, else "Stat N".
        /// </summary>
        public static string GetAttr(int key, Mmdb mmdb)
        {
            if (Enum.IsDefined(typeof(AttributeKey), key))
            {
                return CleanEnum((AttributeKey)key);
            }
            string name = mmdb.GetString(mStatNames, key);
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }
            return "Stat " + key;
        }

        /// <summary>
        /// The value of a stat as shown: a profession name, the name of a stat (for the stats that
        /// name another stat), enum members for stats whose values are enums or flags, else the
        /// number itself, so callers can tell a formatted value by comparing with value.ToString().
        /// </summary>
        public static string GetAttrValue(int key, int op, int value, Mmdb mmdb)
        {
            switch ((AttributeKey)key)
            {
                case AttributeKey.Profession:
                case AttributeKey.VisualProfession:
                    string profession = mmdb.GetString(mProfessionNames, value);
                    if (!string.IsNullOrEmpty(profession))
                    {
                        return profession;
                    }
                    break;
                case AttributeKey.InitiativeType:
                case AttributeKey.DamageType:
                case AttributeKey.DamageType2:
                    return GetAttr(value, mmdb);
            }
            Type type;
            if (mValueEnums.TryGetValue((AttributeKey)key, out type))
            {
                // Enum.ToString gives the number back when the value is no member (or no set of
                // flags), and then the number is what is shown.
                return CleanEnum((Enum)Enum.ToObject(type, value));
            }
            return value.ToString();
        }

        /// <summary>
        /// The operator between a stat and its value, or the connective for And/Or.
        /// </summary>
        public static string GetAttrOp(int op)
        {
            switch ((OperatorKey)op)
            {
                case OperatorKey.Eq:
                    return "=";
                case OperatorKey.NotEqual:
                    return "!=";
                case OperatorKey.LessThan:
                    return "&lt;";
                case OperatorKey.GreaterThan:
                    return "&gt;";
                case OperatorKey.BitAnd:
                    return "has";
                case OperatorKey.NotBitAnd:
                    return "has not";
                case OperatorKey.And:
                    return "and";
                case OperatorKey.Or:
                    return "or";
                case OperatorKey.Not:
                    return "not";
            }
            return CleanEnum((OperatorKey)op);
        }

        /// <summary>
        /// As GetAttrOp(op), but the game's strict comparisons are shown inclusive: GreaterThan 10
        /// reads "&gt;= 11" and LessThan 10 reads "&lt;= 9", so value is rewritten.
        /// </summary>
        public static string GetAttrOp(int op, ref int value)
        {
            switch ((OperatorKey)op)
            {
                case OperatorKey.GreaterThan:
                    value++;
                    return "&gt;=";
                case OperatorKey.LessThan:
                    value--;
                    return "&lt;=";
            }
            return GetAttrOp(op);
        }

        /// <summary>
        /// The header for the requirements that follow a target operator, e.g. "On target:".
        /// </summary>
        public static string GetTarget(int op, Mmdb mmdb)
        {
            string name = ((OperatorKey)op).ToString();
            string text = string.Empty;
            // Split the member name into words: OnValidTarget reads "On valid target".
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]))
                {
                    text += " " + char.ToLower(name[i]);
                }
                else
                {
                    text += name[i];
                }
            }
            return string.Format("<span class='header'>{0}:</span>", text);
        }

        /// <summary>
        /// The header of an action's requirements, e.g. "To Wear:".
        /// </summary>
        public static string GetAction(int key)
        {
            string name = "Action " + key;
            if (Enum.IsDefined(typeof(ActionKey), key))
            {
                name = "To " + CleanEnum((ActionKey)key);
            }
            return string.Format("<span class='header'>{0}:</span>", name);
        }

        /// <summary>
        /// The slots set in slotMask, named from the slot enum of the equipment page (weapon,
        /// armor or implant), joined by ", ". Any other page gives the mask as a number.
        /// </summary>
        public static string GetSlot(int slotMask, ItemType page)
        {
            Type type;
            switch (page)
            {
                case ItemType.Weapon:
                    type = typeof(WeaponSlot);
                    break;
                case ItemType.Armor:
                    type = typeof(ArmorSlot);
                    break;
                case ItemType.Implant:
                    type = typeof(ImplantSlot);
                    break;
                default:
                    return slotMask.ToString();
            }
            List<string> slots = new List<string>();
            foreach (int bit in Flag.GetBits(slotMask))
            {
                slots.Add(CleanEnum((Enum)Enum.ToObject(type, 1 << bit)));
            }
            return string.Join(", ", slots.ToArray());
        }

        /// <summary>
        /// A duration such as "2.5s", "3m" or "1h 2m 5s"; parts that are zero are left out.
        /// </summary>
        public static string FormatTime(double seconds)
        {
            if (seconds < 60)
            {
                return seconds.ToString("0.##", CultureInfo.InvariantCulture) + "s";
            }
            List<string> parts = new List<string>();
            int whole = (int)Math.Floor(seconds);
            if (whole >= 86400)
            {
                parts.Add(whole / 86400 + "d");
            }
            if (whole % 86400 >= 3600)
            {
                parts.Add(whole % 86400 / 3600 + "h");
            }
            if (whole % 3600 >= 60)
            {
                parts.Add(whole % 3600 / 60 + "m");
            }
            double rest = seconds - whole + whole % 60;
            if (rest > 0)
            {
                parts.Add(rest.ToString("0.##", CultureInfo.InvariantCulture) + "s");
            }
            return string.Join(" ", parts.ToArray());
        }

        /// <summary>
        /// A link to the item with that id, named after it; the id alone when db lacks it.
        /// </summary>
        public static string GetItemLink(int id, Database db)
        {
            Item item = Item.Load(id, db);
            if (item == null)
            {
                return id.ToString();
            }
            return string.Format("<a href='item://{0}'>{1}</a>", id, item.Name);
        }

        /// <summary>
        /// A link to the nano with that id, named after it; the id alone when db lacks it.
        /// </summary>
        public static string GetNanoLink(int id, Database db)
        {
            Nano nano = Nano.Load(id, db);
            if (nano == null)
            {
                return id.ToString();
            }
            return string.Format("<a href='nano://{0}'>{1}</a>", id, nano.Name);
        }

        /// <summary>
        /// A link to the perk with that id, named after its template item; the id alone when db
        /// lacks the perk or its item.
        /// </summary>
        public static string GetPerkLink(int id, Database db)
        {
            Perk perk = Perk.Load(id, db);
            Item item = perk != null ? Item.Load((int)perk.Template, db) : null;
            if (item == null)
            {
                return id.ToString();
            }
            return string.Format("<a href='perk://{0}'>{1}</a>", id, item.Name);
        }

        /// <summary>
        /// The name of a nano line (strain) from the game's text, as a link; the number when the
        /// text lacks it.
        /// </summary>
        public static string GetNanolineLink(int strain, Mmdb mmdb)
        {
            string name = mmdb.GetString(mNanolineNames, strain);
            if (string.IsNullOrEmpty(name))
            {
                return strain.ToString();
            }
            return string.Format("<a href='nanoline://{0}'>{1}</a>", strain, name);
        }
    }
}
