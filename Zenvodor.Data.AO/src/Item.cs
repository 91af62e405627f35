/*
 * Adds lookup, search and cache handling over ItemInfo, with overloads that fall back to
 * DatabaseManager.ItemsDatabase. Load checks the database's Items cache first and queries the
 * items table only on a miss. Search and GetFromIcon build a fresh Item for every matching row.
 * Dispose removes the item's id from its database's Items cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvodor.Data.AO
{
    // Wrapper class for ItemInfo.
    public class Item : ItemInfo, IDisposable
    {
        protected bool disposed;

        public Item()
            : base()
        { }

        public Item(SQLiteResult row, Database db)
            : base(row, db)
        { }

        // Overriden Load to provide a default database.
        public static new Item Load(int id)
        {
            return Load(id, DatabaseManager.ItemsDatabase);
        }

        public static new Item Load(int id, Database db)
        {
            // A null database is an error here, while Search and GetFromIcon return null for it
            // instead.
            if (db == null)
                throw new DatabaseException("Database not initialized.");

            if (db.Items.Contains(id))
                return db.Items[id];

            SQLiteResult row = db.QuerySingle("SELECT _id, name, description, type, ql FROM 'items' WHERE _id='{0}' LIMIT 1", id);
            // QuerySingle returns an empty result when nothing matches, so an unknown id yields
            // null.
            if (row.Count <= 0)
                return null;

            return new Item(row, db);
        }

        // Overriden Save to provide a default database.
        public new void Save()
        {
            Save(DatabaseManager.ItemsDatabase);
        }

        public new void Save(bool everything)
        {
            Save(DatabaseManager.ItemsDatabase, everything);
        }

        // Search multiple words in the name in the default database.
        public static List<Item> Search(string[] args)
        {
            return Search(args, DatabaseManager.ItemsDatabase);
        }

        public static List<Item> Search(string[] args, Database db)
        {
            return Search(args, 0, 0, db);
        }

        public static List<Item> Search(string[] args, int minQL, int maxQL)
        {
            return Search(args, minQL, maxQL, DatabaseManager.ItemsDatabase);
        }

        public static List<Item> Search(string[] args, int minQL, int maxQL, Database db)
        {
            if (db == null)
                return null;

            // Words are joined with % so they must appear in order: {"foo","bar"} gives name LIKE
            // '%foo%bar%', which matches "foo and bar" but not "bar foo".
            string name = SQLiteDatabase.Escape(string.Join("%", args));
            string sql = string.Format("SELECT _id, name, description, icon, type, ql FROM 'items' WHERE name LIKE '%{0}%'", name);
            // A bound of zero or less means no bound. The upper bound applies only when it is
            // positive and at least minQL: (0,0) filters nothing, (50,200) keeps 50 to 200, and
            // (200,50) keeps only ql >= 200.
            if (minQL > 0)
                sql += string.Format(" AND ql >= '{0}'", minQL);
            if (maxQL > 0 && maxQL >= minQL)
                sql += string.Format(" AND ql <= '{0}'", maxQL);

            List<Item> items = new List<Item>();
            SQLiteResults results = db.Query(sql);

            foreach (SQLiteResult row in results)
            {
                Item item = new Item(row, db);
                items.Add(item);
            }

            return items;
        }

        public static List<Item> GetFromIcon(int icon)
        {
            return GetFromIcon(icon, DatabaseManager.ItemsDatabase);
        }

        public static List<Item> GetFromIcon(int icon, Database db)
        {
            if (db == null)
                return null;

            List<Item> items = new List<Item>();
            SQLiteResults rows = db.Query("SELECT _id, name, description, icon, type, ql FROM 'items' WHERE icon='{0}';", icon);

            foreach (SQLiteResult row in rows)
            {
                Item item = new Item(row, db);
                items.Add(item);
            }

            return items;
        }

        public override string ToString()
        {
            // Unnamed items fall back to the default text; otherwise the result looks like "Sword
            // (QL200) [ID::123]".
            if (string.IsNullOrEmpty(Name))
                return base.ToString();

            return string.Format("{0} (QL{1}) [ID::{2}]", Name, QL, Id);
        }

        // Dispose methods

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls remove the cache entry only once; with no
            // database there is nothing to remove.
            if (!disposed)
            {
                if (Database != null)
                    Database.Items.Remove(Id);
                
                disposed = true;
            }
        }
    }
}
