/*
 * Integer-keyed attribute map for one ItemInfo owner that loads and saves itself through the
 * owner's database. Rows live in a table whose name is a caller-given prefix plus the static
 * suffix, and each row holds an owner id, a key and a value. Load replaces the in-memory contents
 * with the owner's rows, edits go through the AttributeKey indexer, and Save writes each current
 * pair back. ToHtml renders the pairs through ItemFormatter with the owner's Mmdb. Equality
 * compares contents only; the owner plays no part.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Zenvodor.Utilities;

namespace Zenvodor.Data.AO
{
    public class AttributeList : Dictionary<int, int>, IEquatable<AttributeList>
    {
        /// <summary>
        /// Suffix appended to the caller's table prefix, so Load("items") reads from
        /// items_attributes.
        /// </summary>
        private static new string mTable = "_attributes";
        private ItemInfo mOwner;

        public AttributeList(ItemInfo owner)
        {
            mOwner = owner;
        }

        /// <summary>
        /// Copies the pairs but keeps a reference to the same owner, so both lists load and save
        /// under that owner's id.
        /// </summary>
        public AttributeList(AttributeList copy)
        {
            foreach (KeyValuePair<int, int> attr in copy)
                Add(attr.Key, attr.Value);

            mOwner = copy.mOwner;
        }

        /// <summary>
        /// Reading a missing key gives -1 rather than throwing, so a stored -1 looks the same as an
        /// absent key; use Contains to tell them apart. Writing adds the key or overwrites it.
        /// </summary>
        public new int this[AttributeKey key]
        {
            get
            {
                if (ContainsKey((int)key))
                    return base[(int)key];
                else
                    return -1;
            }
            set
            {
                if (ContainsKey((int)key))
                    base[(int)key] = value;
                else
                    Add((int)key, value);
            }
        }

        public static string Table
        {
            get { return mTable; }
        }

        public bool Contains(AttributeKey key)
        {
            return ContainsKey((int)key);
        }

        // Load all the attributes from the DB
        public void Load(string table)
        {
            if (mOwner == null)
                throw new DatabaseException("Owner not set.");

            if (mOwner.Database == null)
                throw new DatabaseException("Database not initialized.");

            // Clearing first makes Load a full replace; Dictionary.Add below then throws
            // ArgumentException if the table returns the same key twice for this owner.
            Clear();

            SQLiteResults rows = mOwner.Database.Query("SELECT key, value FROM '{0}' WHERE owner='{1}'", table + mTable, mOwner.Id);
            foreach (SQLiteResult row in rows)
            {
                int key = Convert.ToInt32(row["key"]);
                int val = Convert.ToInt32(row["value"]);

                Add(key, val);
            }
        }

        public void Save(string table)
        {
            if (mOwner == null)
                throw new DatabaseException("Owner not set.");

            if (mOwner.Database == null)
                throw new DatabaseException("Database not initialized.");

            // Each pair becomes its own REPLACE through Update with owner, key and value; keys
            // that were removed from the list are left in the table.
            foreach (KeyValuePair<int, int> attr in this)
            {
                mOwner.Database.Update(table + mTable,
                    new SQLiteArgument("owner", System.Data.DbType.Int32, mOwner.Id),
                    new SQLiteArgument("key", System.Data.DbType.Int32, attr.Key),
                    new SQLiteArgument("value", System.Data.DbType.Int32, attr.Value));
            }
        }

        public string ToHtml()
        {
            string attrs = string.Empty;

            foreach (KeyValuePair<int, int> attr in this)
            {
                string value = ItemFormatter.GetAttrValue(attr.Key, 255, attr.Value, mOwner.Mmdb);
                // When the formatted value is just the number as text, it is shown once, e.g. Name
                // (12): 5; otherwise the raw number follows in parentheses, e.g. Name (12): Text
                // (5).
                if (value == attr.Value.ToString())
                    attrs += string.Format("<div><span class='header'>{0} ({1}):</span> {2}</div>", ItemFormatter.GetAttr(attr.Key, mOwner.Mmdb), attr.Key, value);
                else
                    attrs += string.Format("<div><span class='header'>{0} ({1}):</span> {2} ({3})</div>", ItemFormatter.GetAttr(attr.Key, mOwner.Mmdb), attr.Key, value, attr.Value);
            }

            return attrs;
        }

        public override int GetHashCode()
        {
            HashCode hash = HashCode.Start;
            foreach (KeyValuePair<int, int> pair in this)
                hash.Hash(pair);
            return hash;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as AttributeList);
        }

        public bool Equals(AttributeList other)
        {
            if (other == null)
                return false;

            // The comparison is handed to DictionaryComparer with only the two dictionaries, so
            // the owner field is not compared.
            return new DictionaryComparer<int, int>().Equals(this, other);
        }

        /// <summary>
        /// Identical references, including two nulls, are equal; exactly one null is unequal;
        /// otherwise contents decide.
        /// </summary>
        public static bool operator ==(AttributeList item1, AttributeList item2)
        {
            if (object.ReferenceEquals(item1, item2))
                return true;

            if (object.ReferenceEquals(item1, null))
                return false;

            if (object.ReferenceEquals(item2, null))
                return false;

            return item1.Equals(item2);
        }

        public static bool operator !=(AttributeList item1, AttributeList item2)
        {
            if (object.ReferenceEquals(item1, item2))
                return false;

            if (object.ReferenceEquals(item1, null))
                return true;

            if (object.ReferenceEquals(item2, null))
                return true;

            return !item1.Equals(item2);
        }
    }
}
