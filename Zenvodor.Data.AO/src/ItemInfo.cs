/*
 * Holds one game item or nano record: its scalar columns, its attribute, attack, defense, action
 * and event lists, and its animation and sound sets, loaded from and saved to a database whose
 * table prefix is chosen by the item type. A row read with the `Fields` column list goes through
 * the row constructor into `Load`, which fills the scalars first and then has each owned list load
 * itself from the `items` or `nanos` table. `Save` writes the same data back, and `ToHtml` turns
 * the attributes into an HTML description through `mMmdb` lookups and `ItemFormatter` helpers.
 * Both `ToHtml` and the sub-list loads depend on `mDatabase` being set, and `ToHtml` also needs
 * `mMmdb` to be set. Equality and ordering compare items by id, name, QL and contents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Zenvodor.Utilities;
using Zenvodor.Controls.HtmlRenderer;

namespace Zenvodor.Data.AO
{
    public class ItemInfo : IComparable, IComparable<ItemInfo>, IEquatable<ItemInfo>, IEquatable<Object>
    {
        #region Fields

        /// <summary>
        /// Shared instance built by the parameterless constructor, so every list in it starts
        /// empty.
        /// </summary>
        public static readonly ItemInfo Empty = new ItemInfo();

        /// <summary>
        /// Column list that matches the five columns `Load` reads from a row; callers use it
        /// through `Fields` to build their select statements.
        /// </summary>
        protected static string mFields = "_id, name, description, type, ql";

        /// <summary>
        /// Suffix added to the `Table` prefix, giving `items_anim_sets` or `nanos_anim_sets`;
        /// `mSoundTable` does the same for the sound tables.
        /// </summary>
        private static string mAnimTable = "_anim_sets";
        private static string mSoundTable = "_sound_sets";

        private int mId;
        private string mName;
        private string mDescription;
        private ItemType mType;
        private int mQL;
        private AttributeList mAttributes;
        private AtkDefList mAttack;
        private AtkDefList mDefense;
        private ActionList mActions;
        private EventList mEvents;
        private List<AnimSoundSet> mAnimSets;
        private List<AnimSoundSet> mSoundSets;
        private Database mDatabase;
        private Mmdb mMmdb;

        /// <summary>
        /// Label/value template for most attribute lines; `FormatAttribute` uses it unless the
        /// caller passes its own format.
        /// </summary>
        private static readonly string attributeFormat = "<div><span class='header'>{0}:</span> {1}</div>";

        #endregion

        #region Constructor

        /// <summary>
        /// Creates every owned collection, passing `this` so that each list is tied to this item,
        /// so none of them is null even before `Load` runs.
        /// </summary>
        public ItemInfo()
        {
            mAttributes = new AttributeList(this);
            mAttack = new AtkDefList("Attack", this);
            mDefense = new AtkDefList("Defense", this);
            mActions = new ActionList(this);
            mEvents = new EventList(this);
            mAnimSets = new List<AnimSoundSet>();
            mSoundSets = new List<AnimSoundSet>();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the collections exist by the time
        /// `Load` fills them.
        /// </summary>
        public ItemInfo(SQLiteResult row, Database db) : this()
        {
            Load(row, db);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Chooses the table prefix from the current `mType`: `nanos` for `ItemType.Nano`, and
        /// `items` for every other type, perks included.
        /// </summary>
        private string Table
        {
            get
            {
                var table = "items";
                if (mType == ItemType.Nano)
                {
                    table = "nanos";
                }
                return table;
            }
        }

        public static string Fields
        {
            get
            {
                return mFields;
            }
        }

        public int Id
        {
            get
            {
                return mId;
            }

            set
            {
                mId = value;
            }
        }

        public string Name
        {
            get
            {
                return mName;
            }

            set
            {
                mName = value;
            }
        }

        public string Description
        {
            get
            {
                return mDescription;
            }

            set
            {
                mDescription = value;
            }
        }

        public ItemType Type
        {
            get
            {
                return mType;
            }

            set
            {
                mType = value;
            }
        }

        public int QL
        {
            get
            {
                return mQL;
            }

            set
            {
                mQL = value;
            }
        }

        /// <summary>
        /// Reads the icon from the attribute list and returns 0 when the item has no icon
        /// attribute; `Save` writes this value to the `icon` column.
        /// </summary>
        public int Icon
        {
            get
            {
                if (mAttributes.ContainsKey((int)AttributeKey.Icon))
                {
                    return mAttributes[AttributeKey.Icon];
                }
                return 0;
            }
        }

        public AttributeList Attributes
        {
            get
            {
                return mAttributes;
            }
        }

        public AtkDefList Attack
        {
            get
            {
                return mAttack;
            }
        }

        public AtkDefList Defense
        {
            get
            {
                return mDefense;
            }
        }

        public ActionList Actions
        {
            get
            {
                return mActions;
            }
        }

        public EventList Events
        {
            get
            {
                return mEvents;
            }
        }

        public List<AnimSoundSet> AnimSets
        {
            get
            {
                return mAnimSets;
            }
        }

        public List<AnimSoundSet> SoundSets
        {
            get
            {
                return mSoundSets;
            }
        }

        public Database Database
        {
            get
            {
                return mDatabase;
            }

            set
            {
                mDatabase = value;
            }
        }

        public Mmdb Mmdb
        {
            get
            {
                return mMmdb;
            }

            set
            {
                mMmdb = value;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Order matters here: `mType` has to be set before the list loads, because `Table` reads
        /// it, and `mDatabase` has to be set before the anim and sound loads, which take it as an
        /// argument. The sets are added with `AddRange`, so anything already in those lists stays.
        /// </summary>
        protected virtual void Load(SQLiteResult row, Database db)
        {
            mId = Convert.ToInt32(row["_id"]);
            mName = Convert.ToString(row["name"]);
            mDescription = Convert.ToString(row["description"]);
            mType = (ItemType)Convert.ToInt32(row["type"]);
            mQL = Convert.ToInt32(row["ql"]);
            mDatabase = db;
            mAttributes.Load(Table);
            mAttack.Load(Table);
            mDefense.Load(Table);
            mActions.Load(Table);
            mEvents.Load(Table);
            mAnimSets.AddRange(AnimSoundSet.Load(mId, Table + mAnimTable, mDatabase));
            mSoundSets.AddRange(AnimSoundSet.Load(mId, Table + mSoundTable, mDatabase));
        }

        /// <summary>
        /// Full save, the same as calling `Save(db, true)`.
        /// </summary>
        public virtual void Save(Database db)
        {
            Save(db, true);
        }

        /// <summary>
        /// Throws `DatabaseException` when `db` is null. Otherwise it keeps `db` as the item's
        /// database and updates the main row. With `everything` false only the row and the
        /// attributes are written, and attack, defense, actions, events and the anim and sound sets
        /// are left as they are in the database.
        /// </summary>
        public virtual void Save(Database db, bool everything)
        {
            if (db == null)
            {
                throw new DatabaseException("Database not initialized.");
            }

            mDatabase = db;

            // Picks the same prefix as `Table`, `nanos` for nanos and `items` for everything else.
            var table = "items";
            if (mType == ItemType.Nano)
            {
                table = "nanos";
            }

            // The `icon` column comes from the attribute list through `Icon`, and not from a field
            // of its own.
            db.Update(table,
                new SQLiteArgument("_id", DbType.Int32, mId),
                new SQLiteArgument("name", DbType.String, mName),
                new SQLiteArgument("description", DbType.String, mDescription),
                new SQLiteArgument("type", DbType.Int32, (int)mType),
                new SQLiteArgument("ql", DbType.Int32, mQL),
                new SQLiteArgument("icon", DbType.Int32, Icon)
                );

            mAttributes.Save(table);

            if (everything)
            {
                mAttack.Save(table);
                mDefense.Save(table);
                mActions.Save(table);
                mEvents.Save(table);
                // Each set saves itself under this item's id into `<table>_anim_sets`; the sound
                // sets below go to `<table>_sound_sets` in the same way.
                foreach (var animSet in mAnimSets)
                {
                    animSet.Save(mId, table + mAnimTable, mDatabase);
                }

                foreach (var soundSet in mSoundSets)
                {
                    soundSet.Save(mId, table + mSoundTable, mDatabase);
                }
            }
        }

        /// <summary>
        /// Returns null and logs an error when the database or MMDB link is missing. Otherwise it
        /// builds a full HTML document: a header table with a nano or item layout, then attack,
        /// defense, events and actions, and last the description when it is not empty.
        /// </summary>
        public string ToHtml()
        {
            if (mDatabase == null)
            {
                Log.Error("Unable to format item data: Database link missing!");
                return null;
            }

            if (mMmdb == null)
            {
                Log.Error("Unable to format item data: MMDB link missing!");
                return null;
            }

            string html = "<html><body>";
            // Nanos and perks share the nano layout; every other type uses the item layout.
            if (mType == ItemType.Nano || 
                mType == ItemType.Perk)
            {
                html += FormatNanoAttributes();
            }
            else
            {
                html += FormatItemAttributes();
            }
            html += Attack.ToHtml(false);
            html += Defense.ToHtml(false);
            html += "<br>";
            html += Events.ToHtml(false);
            html += Actions.ToHtml(false);
            if (!string.IsNullOrEmpty(mDescription))
            {
                html += "<div class='header'>Description:</div>";
                // `\r\n` is replaced before the lone `\n`, so each Windows line break becomes
                // exactly one `<br>`. For example "a\r\nb\nc" becomes "a<br>b<br>c".
                html += "<div class='description'>" + mDescription.Replace("\r\n", "<br>").Replace("\n", "<br>") + "</div>";
            }
            html += "</body></html>";

            return html;
        }

        /// <summary>
        /// Builds a two-row table with the name in the first row and an icon cell spanning both
        /// rows. The second row lists the strain, alignment, stacking order, school, timing, range,
        /// damage and initiative lines, and any line whose attribute is missing is left out.
        /// </summary>
        private string FormatNanoAttributes()
        {
            AttributeList attrs = mAttributes;

            string html = string.Format("<table><tr><td class='headline'>{0}</td>", mName);

            // The icon cell is always written, even when neither `Icon` nor `EffectIcon` is
            // present, and in that case it stays empty.
            html += "<td rowspan='2' class='nanoIcon'>";
            if (attrs.Contains(AttributeKey.Icon))
            {
                html += "<img src='rdb://" + Convert.ToString(attrs[AttributeKey.Icon]) + "'>";
            }
            if (attrs.Contains(AttributeKey.EffectIcon))
            {
                html += "<img src='rdb://" + Convert.ToString(attrs[AttributeKey.EffectIcon]) + "'>";
            }
            html += "</td></tr><tr><td>";

            if (attrs.Contains(AttributeKey.OmniTokens))
            {
                html += string.Format("<div><span class='header'>Nano Strain:</span> {0}</div>", ItemFormatter.GetNanolineLink(attrs[AttributeKey.OmniTokens], mMmdb));
            }
            html += FormatAttribute(AttributeKey.ClanTokens, "Alignment");
            html += FormatAttribute(AttributeKey.StackingOrder, "Stacking Order");
            html += FormatAttribute(AttributeKey.NanoSchool, "School");
            html += FormatAttribute(AttributeKey.Duration, "Duration", AttributeFormat.Time);
            html += FormatAttribute(AttributeKey.NanoLineCooldown, "Cooldown", AttributeFormat.Time);

            // The Speed block is written only when at least one delay is present and positive; a
            // delay that is missing inside the block adds nothing.
            if (attrs.Contains(AttributeKey.AttackDelay) && attrs[AttributeKey.AttackDelay] > 0 ||
                attrs.Contains(AttributeKey.RechargeDelay) && attrs[AttributeKey.RechargeDelay] > 0)
            {
                html += string.Format("<div><span class='header'>Speed:</span>");
                html += FormatAttribute("<br>&nbsp;&nbsp;{0}: {1}", AttributeKey.AttackDelay, "Attack", AttributeFormat.Time);
                html += FormatAttribute("<br>&nbsp;&nbsp;{0}: {1}", AttributeKey.RechargeDelay, "Recharge", AttributeFormat.Time);
                html += "</div>";
            }

            html += FormatAttribute(AttributeKey.EquipDelay, "Equip Delay", AttributeFormat.Time);
            html += FormatAttribute(AttributeKey.AttackRange, "Range", AttributeFormat.Range);
            // Damage lines appear only when `MinDamage` exists; max damage and critical bonus are
            // then read without their own presence check.
            if (attrs.Contains(AttributeKey.MinDamage))
            {
                // MinDamage - MaxDamage (CriticalBonus)
                string damage = string.Format("{0} - {1} ({2})",
                    attrs[AttributeKey.MinDamage],
                    attrs[AttributeKey.MaxDamage],
                    attrs[AttributeKey.CriticalBonus]
                );
                html += string.Format("<div><span class='header'>Damage:</span> {0}</div>", damage);

                html += FormatAttribute(AttributeKey.DamageType, "Damage Type");
                html += FormatAttribute(AttributeKey.DamageType2, "Damage Type");
            }

            html += FormatAttribute(AttributeKey.InitiativeType, "Initiative skill");

            html += "</td></tr></table>";
            return html;
        }

        /// <summary>
        /// Builds the header table for non-nano items. The name cell's CSS class carries the
        /// rarity, and the rows list flags, rarity text, QL, ammo or charges, type, slot, speed,
        /// range and, for weapons only, the damage and dual-wield details.
        /// </summary>
        private string FormatItemAttributes()
        {
            AttributeList attrs = mAttributes;
            // Negative rarity values are raised to 0, so the CSS class and the MMDB lookup never
            // get a negative index; for example -1 gives `rarity0`.
            int rarity = attrs[AttributeKey.Rarity];
            if (rarity < 0)
            {
                rarity = 0;
            }

            string html = string.Format("<table><tr><td class='rarity{0}'>{1}</td>", rarity, mName);
            if (attrs.Contains(AttributeKey.Icon))
            {
                html += "<td rowspan='2' class='icon'>";
                html += "<img src='rdb://" + Convert.ToString(attrs[AttributeKey.Icon]) + "'>";
                html += "</td>";
            }
            html += "</tr><tr><td>";

            // NODROP and UNIQUE are appended as plain text, each with a leading space, before the
            // first div.
            if (Flag.IsSet((ItemFlag)attrs[AttributeKey.Flags], ItemFlag.NoDrop))
            {
                html += " NODROP";
            }
            if (Flag.IsSet((ItemFlag)attrs[AttributeKey.Flags], ItemFlag.Unique))
            {
                html += " UNIQUE";
            }

            // The rarity label comes from the MMDB string table; when the lookup gives null or
            // empty, the Rarity line is left out.
            string rarityStr = mMmdb.GetString(2016, rarity);
            if (!string.IsNullOrEmpty(rarityStr))
            {
                html += "<div><span class='header'>Rarity: </span>" + rarityStr + "</div>";
            }

            html += "<div><span class='header'>QL: </span>";
            // Items with the Special flag show their QL wrapped, for example "SPECIAL (200)"; the
            // rest show the bare number.
            if (Flag.IsSet((ItemFlag)attrs[AttributeKey.Flags], ItemFlag.Special))
            {
                html += string.Format("SPECIAL ({0})", mQL);
            }
            else
            {
                html += mQL;
            }
            html += "</div>";

            // Weapons with `No_Ammo` get no ammo lines at all, `Self__Supplied` weapons get only
            // the ammo type, and other weapons get the `MaxEnergy` count plus the type.
            // Non-weapons show `MaxEnergy` as Charges.
            if (mType == ItemType.Weapon)
            {
                AmmoType ammoType = (AmmoType)attrs[AttributeKey.AmmoType];
                if (ammoType != AmmoType.No_Ammo)
                {
                    if (ammoType != AmmoType.Self__Supplied)
                    {
                        html += FormatAttribute(AttributeKey.MaxEnergy, "Ammo");
                    }

                    html += string.Format(attributeFormat, "Ammo Type", ItemFormatter.CleanEnum(ammoType));
                }
            }
            else
            {
                html += FormatAttribute(AttributeKey.MaxEnergy, "Charges");
            }

            if (attrs.Contains(AttributeKey.Can) && attrs[AttributeKey.Can] > 0)
            {
                html += FormatAttribute(AttributeKey.Can, "Can");
            }

            // The Type line is added only for non-negative type values and prints the enum's name.
            if ((int)mType >= 0)
            {
                html += string.Format(attributeFormat, "Type", mType);
            }

            // `Slot` holds the set of usable slots. `DefaultPos` is a bit index turned into a
            // single-bit mask, so `DefaultPos` 3 gives mask 8. When the two slot texts differ, the
            // default slot's name is bolded inside the full list.
            if (attrs.Contains(AttributeKey.Slot) && attrs[AttributeKey.Slot] != 0)
            {
                var equipPage = (ItemType)attrs[AttributeKey.EquipmentPage];
                string equipSlot = ItemFormatter.GetSlot(attrs[AttributeKey.Slot], equipPage);
                if (attrs.Contains(AttributeKey.DefaultPos))
                {
                    var defaultPos = ItemFormatter.GetSlot(1 << attrs[AttributeKey.DefaultPos], equipPage);
                    if (equipSlot != defaultPos)
                    {
                        equipSlot = equipSlot.Replace(defaultPos, "<b>" + defaultPos + "</b>");
                    }
                }
                html += string.Format(attributeFormat, "Location", equipSlot);
            }

            if (attrs.Contains(AttributeKey.AttackDelay) && attrs[AttributeKey.AttackDelay] > 0 ||
                attrs.Contains(AttributeKey.RechargeDelay) && attrs[AttributeKey.RechargeDelay] > 0)
            {
                html += string.Format("<div class='header'>Speed:</div>");
                html += FormatAttribute("<div class='normal indent'>{0}: {1}</div>", AttributeKey.AttackDelay, "Attack", AttributeFormat.Time);
                html += FormatAttribute("<div class='normal indent'>{0}: {1}</div>", AttributeKey.RechargeDelay, "Recharge", AttributeFormat.Time);
            }

            html += FormatAttribute(AttributeKey.EquipDelay, "Equip Delay", AttributeFormat.Time);

            html += FormatAttribute(AttributeKey.AttackRange, "Range", AttributeFormat.Range);

            if (mType == ItemType.Weapon)
            {
                string damage = string.Format("{0} - {1} ({2})",
                    attrs[AttributeKey.MinDamage],
                    attrs[AttributeKey.MaxDamage],
                    attrs[AttributeKey.CriticalBonus]
                );
                html += string.Format("<div><span class='header'>Damage:</span> {0}</div>", damage);

                html += FormatAttribute(AttributeKey.DamageType, "Damage Type");
                html += FormatAttribute(AttributeKey.DamageType2, "Damage Type");

                // A missing MultiMelee or MultiRanged attribute gives an empty string, so the Dual
                // wield value holds only what is present.
                var multi = new[] {
                    FormatAttribute("{0} {1}", AttributeKey.MultiMelee, "Multi Melee"),
                    FormatAttribute("{0} {1}", AttributeKey.MultiRanged, "Multi Ranged")
                };
                html += string.Format(attributeFormat, "Dual wield", string.Join(" ", multi));
                html += FormatAttribute(AttributeKey.InitiativeType, "Initiative skill");
                html += FormatAttribute(AttributeKey.BurstRecharge, "Burst Recharge");
                html += FormatAttribute(AttributeKey.FullAutoRecharge, "Full Auto Recharge");
                html += FormatAttribute(AttributeKey.AMSCap, "Attack Rating Cap");
            }

            html += "</td></tr></table>";
            
            return html;
        }

        /// <summary>
        /// Uses the shared `attributeFormat` template with normal value formatting.
        /// </summary>
        private string FormatAttribute(AttributeKey attrKey, string label)
        {
            return FormatAttribute(attributeFormat, attrKey, label, AttributeFormat.Normal);
        }

        /// <summary>
        /// Uses the shared template with the given value formatting.
        /// </summary>
        private string FormatAttribute(AttributeKey attrKey, string label, AttributeFormat attrFormat)
        {
            return FormatAttribute(attributeFormat, attrKey, label, attrFormat);
        }

        /// <summary>
        /// Uses a custom template with normal value formatting; the template gets the label as
        /// `{0}` and the value as `{1}`.
        /// </summary>
        private string FormatAttribute(string format, AttributeKey attrKey, string label)
        {
            return FormatAttribute(format, attrKey, label, AttributeFormat.Normal);
        }

        /// <summary>
        /// Returns an empty string when the attribute is missing, so callers can always append the
        /// result. Otherwise the value is formatted by kind and put into `format` together with the
        /// label.
        /// </summary>
        private string FormatAttribute(string format, AttributeKey attrKey, string label, AttributeFormat attrFormat)
        {
            AttributeList attrs = mAttributes;
            if (!attrs.Contains(attrKey))
            {
                return string.Empty;
            }

            string value;
            var attr = attrs[attrKey];

            switch (attrFormat)
            {
                case AttributeFormat.Time:
                    // The raw time value is divided by 100 before it is formatted, so a stored 250
                    // is passed on as 2.5.
                    value = ItemFormatter.FormatTime(Convert.ToDouble(attr) / 100);
                    break;
                case AttributeFormat.Range:
                    value = attr.ToString() + "m";
                    break;
                case AttributeFormat.Percent:
                    value = attr.ToString() + "%";
                    break;
                default:
                    // Normal values are turned into text by `ItemFormatter.GetAttrValue`, which is
                    // given the attribute key, its value and the MMDB link.
                    value = ItemFormatter.GetAttrValue((int)attrKey, 255, attr, mMmdb);
                    break;
            }
            return string.Format(format, label, value);
        }

        #endregion

        #region Equality & Comparison

        /// <summary>
        /// Combines the scalar fields, the attribute list and event list objects, and only the
        /// element counts of the other lists.
        /// </summary>
        public override int GetHashCode()
        {
            return (int)
                HashCode.Start
                .Hash(mId)
                .Hash(mName)
                .Hash(mDescription)
                .Hash(mType)
                .Hash(mQL)
                .Hash(mAttributes)
                .Hash(mAttack.Count)
                .Hash(mDefense.Count)
                .Hash(mActions.Count)
                .Hash(mEvents)
                .Hash(mAnimSets.Count)
                .Hash(mSoundSets.Count);
        }

        /// <summary>
        /// When this item's id is 0 the ids are not compared, so an unsaved item can equal a stored
        /// one with the same contents. The null check goes through the overloaded `==`, which
        /// handles null without calling back into `Equals`.
        /// </summary>
        public bool Equals(ItemInfo other)
        {
            if (other == null)
            {
                return false;
            }

            if (mId != 0 && mId != other.mId)
            {
                return false;
            }

            if (mName != other.mName)
            {
                return false;
            }

            if (mDescription != other.mDescription)
            {
                return false;
            }

            if (mType != other.mType)
            {
                return false;
            }

            if (mQL != other.mQL)
            {
                return false;
            }

            // Compares the attribute lists with `!=` as declared for `AttributeList`; attack,
            // defense and the anim and sound sets are compared element by element further down.
            if (mAttributes != other.mAttributes)
            {
                return false;
            }

            if (!mAttack.SequenceEqual(other.mAttack))
            {
                return false;
            }

            if (!mDefense.SequenceEqual(other.mDefense))
            {
                return false;
            }

            if (!mActions.Equals(other.mActions))
            {
                return false;
            }

            if (mEvents != other.mEvents)
            {
                return false;
            }

            if (!mAnimSets.SequenceEqual(other.mAnimSets))
            {
                return false;
            }

            if (!mSoundSets.SequenceEqual(other.mSoundSets))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both interface implementations forward to the typed `Equals`; objects that are not
        /// `ItemInfo` become null and give false.
        /// </summary>
        bool IEquatable<ItemInfo>.Equals(ItemInfo other)
        {
            return Equals(other);
        }

        bool IEquatable<Object>.Equals(Object other)
        {
            return Equals(other as ItemInfo);
        }

        public override bool Equals(Object other)
        {
            return Equals(other as ItemInfo);
        }

        /// <summary>
        /// Same reference, both null included, gives true; exactly one null gives false; anything
        /// else goes to `Equals`.
        /// </summary>
        public static bool operator ==(ItemInfo item1, ItemInfo item2)
        {
            if (Object.ReferenceEquals(item1, item2))
            {
                return true;
            }

            if (Object.ReferenceEquals(item1, null))
            {
                return false;
            }

            if (Object.ReferenceEquals(item2, null))
            {
                return false;
            }

            return item1.Equals(item2);
        }

        /// <summary>
        /// The exact negation of `==`, with the same reference and null handling.
        /// </summary>
        public static bool operator !=(ItemInfo item1, ItemInfo item2)
        {
            if (Object.ReferenceEquals(item1, item2))
            {
                return false;
            }

            if (Object.ReferenceEquals(item1, null))
            {
                return true;
            }

            if (Object.ReferenceEquals(item2, null))
            {
                return true;
            }

            return !item1.Equals(item2);
        }

        /// <summary>
        /// A null `other` sorts first. When the ids match and are non-zero, items are ordered by
        /// name and then by QL; otherwise by id alone. For example two items with id 5 and the same
        /// name, at QL 100 and 200, compare as less.
        /// </summary>
        public int CompareTo(ItemInfo other)
        {
            if (other == null)
            {
                return 1;
            }

            if (mId != 0 && mId == other.mId)
            {
                if (mName == other.mName)
                {
                    return mQL.CompareTo(other.mQL);
                }
                return mName.CompareTo(other.mName);
            }
            return mId.CompareTo(other.mId);
        }

        /// <summary>
        /// An argument that is not an `ItemInfo` becomes null and so compares as greater.
        /// </summary>
        public int CompareTo(Object obj)
        {
            return CompareTo(obj as ItemInfo);
        }

        /// <summary>
        /// Shows only the name and QL, for example "ItemInfo( Sword, 100 )".
        /// </summary>
        public override string ToString()
        {
            return string.Format("ItemInfo( {0}, {1} )", mName, mQL);
        }

        #endregion
    }
}
