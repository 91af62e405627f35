/*
 * Holds the integer key/value AtkDef pairs that belong to one ItemInfo owner, and moves them to
 * and from the owner's database and into HTML. The table used is the caller's prefix plus "_" and
 * the lowercased type. Load replaces the contents with the rows matching the owner's Id, and Save
 * writes each entry back. Both methods need the owner and its Database to be set first.
 */
using System;
using System.Collections.Generic;

namespace Zenvodor.Data.AO
{
    public class AtkDefList : List<AtkDef>
    {                
        private readonly string mTable;       
        private readonly string mType;
        private ItemInfo mOwner;

        public AtkDefList(string type, ItemInfo owner)
        {
            // For example, type "Attack" gives "_attack", so Load("items") reads the table
            // "items_attack".
            mTable = "_" + type.ToLower();
            mType = type;
            mOwner = owner;                
        }

        /// <summary>
        /// The copy keeps the other list's entries, type and table suffix, but loads and saves
        /// under the new owner's Id.
        /// </summary>
        public AtkDefList(AtkDefList other, ItemInfo owner)
        {
            mTable = other.mTable;
            mType = other.mType;
            AddRange(other);
            mOwner = owner;
        }

        public string Type { get { return mType; } }

        public void Load(string table)        
        {
            if (mOwner == null) { throw new DatabaseException("Owner not set."); }
            if (mOwner.Database == null) { throw new DatabaseException("Database not initialized."); }
            // Clearing first means that calling Load again replaces the entries instead of adding
            // duplicates.
            Clear();
            string sql = "SELECT key, value FROM '{0}' WHERE owner='{1}'";
            var results = mOwner.Database.Query(sql, table + mTable, mOwner.Id);
            foreach (SQLiteResult result in results)
            {
                // Both columns go through Convert.ToInt32, so a value that is not numeric throws
                // instead of being skipped.
                AtkDef atkDef =
                     new AtkDef(
                         Convert.ToInt32(result["key"]),
                         Convert.ToInt32(result["value"]));
                Add(atkDef);
            }
        }

        public void Save(string table)
        {
            if (mOwner == null) { throw new DatabaseException("Owner not set."); }
            if (mOwner.Database == null) { throw new DatabaseException("Database not initialized."); }
            foreach (AtkDef def in this)
            {
                SQLiteArgument[] args =
                {
                    new SQLiteArgument("owner", System.Data.DbType.Int32, mOwner.Id),
                    new SQLiteArgument("key", System.Data.DbType.Int32, def.Key),
                    new SQLiteArgument("value", System.Data.DbType.Int32, def.Value)
                };
                // Update runs once for each entry; an empty list writes nothing.
                mOwner.Database.Update(table + mTable, args); 
            }
        }

        public string ToHtml(bool raw)
        {
            // An empty list returns null, not an empty string, so callers must check for null.
            if (Count <= 0) { return null;}
            string html = string.Format("<div><span class='header'>{0}:</span> ", mType);
            foreach (AtkDef def in this)
            {
                // Raw mode shows the AttributeKey name with its numeric key in parentheses;
                // otherwise the label comes from Mmdb.GetString for that key.
                if(raw)
                    html +=
                        string.Format("{0} ({1})&nbsp;{2}% ",
                            (AttributeKey)def.Key, def.Key, def.Value);
                else
                    html +=
                        string.Format("{0}&nbsp;{1}% ",
                            mOwner.Mmdb.GetString(2003, def.Key), def.Value);
            }
            html += "</div>";
            return html;
        }
    }
}
