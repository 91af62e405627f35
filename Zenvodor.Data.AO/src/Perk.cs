/*
 * Holds a template id, a parent id and four integer parameters, loaded from a perks table row or
 * from a binary blob. Loading by id goes through the database's Perks cache, and perks built from
 * rows register themselves there. Dispose removes the entry from the database the perk was last
 * read from or saved to. Search and GetFromIcon first find matching items, then collect the perks
 * whose template equals each item's id. Ordering, equality and hashing use only template and
 * parent.
 */
using System;
using System.Collections.Generic;
using Zenvodor.Utilities;

namespace Zenvodor.Data.AO
{
    public class Perk : IComparable<Perk>, IEquatable<Perk>, IEquatable<object>, IDisposable
    {
        private int mId;
        private uint mTemplate;
        private int mParent;

        private int mParam1;
        private int mParam2;
        private int mParam3;
        private int mParam4;

        // Optional database information
        private Database mDb;
        protected bool disposed;

        public Perk()
        { }

        /// <summary>
        /// Every perk built from a row is added to db.Perks under its id, including the ones
        /// GetFromItems creates.
        /// </summary>
        private Perk(SQLiteResult row, Database db)
        {
            mId = Convert.ToInt32(row["_id"]);
            mTemplate = Convert.ToUInt32(row["template"]);
            mParent = Convert.ToInt32(row["parent"]);

            mParam1 = Convert.ToInt32(row["param1"]);
            mParam2 = Convert.ToInt32(row["param2"]);
            mParam3 = Convert.ToInt32(row["param3"]);
            mParam4 = Convert.ToInt32(row["param4"]);

            mDb = db;
            mDb.Perks.Add(mId, this);
        }

        // Load from maps.db
        public Perk(int id, byte[] bytes)
        {
            mId = id;

            using (BinFile file = new BinFile(bytes))
            {
                mTemplate = file.ReadUInt32();
                mParent = file.ReadInt32();
                mParam1 = file.ReadInt32();
                mParam2 = file.ReadInt32();
                mParam3 = file.ReadInt32();
                mParam4 = file.ReadInt32();
            }
        }

        public int Id
        {
            get { return mId; }
        }

        public uint Template
        {
            get { return mTemplate; }
            set { mTemplate = value; }
        }

        public int Parent
        {
            get { return mParent; }
            set { mParent = value; }
        }

        public static Perk Load(int id)
        {
            return Load(id, DatabaseManager.ItemsDatabase);
        }

        public static Perk Load(int id, Database db)
        {
            if (db == null)
                throw new DatabaseException("Database not initialized.");

            if (db.Perks.Contains(id))
                return db.Perks[id];

            SQLiteResult row = db.QuerySingle("SELECT _id, template, parent, param1, param2, param3, param4 FROM 'perks' WHERE _id='{0}' LIMIT 1", id.ToString());
            // An empty result means no row with that id, so null is returned.
            if (row.Count == 0)
                return null;

            return new Perk(row, db);
        }

        public void Save()
        {
            Save(DatabaseManager.ItemsDatabase);
        }

        public void Save(Database db)
        {
            if (db == null)
                throw new DatabaseException("Database not initialized.");

            // REPLACE on all seven columns inserts a new row or replaces any row this one clashes
            // with on a unique key.
            db.Update("perks",
                new SQLiteArgument("_id", System.Data.DbType.Int32, mId),
                new SQLiteArgument("template", System.Data.DbType.UInt32, mTemplate),
                new SQLiteArgument("parent", System.Data.DbType.Int32, mParent),
                new SQLiteArgument("param1", System.Data.DbType.Int32, mParam1),
                new SQLiteArgument("param2", System.Data.DbType.Int32, mParam2),
                new SQLiteArgument("param3", System.Data.DbType.Int32, mParam3),
                new SQLiteArgument("param4", System.Data.DbType.Int32, mParam4));

            // Remembering the database lets Dispose later drop this perk's id from that database's
            // Perks cache.
            mDb = db;
        }

        public static List<Perk> Search(string[] args)
        {
            return Search(args, DatabaseManager.ItemsDatabase);
        }

        public static List<Perk> Search(string[] args, Database db)
        {
            if (db == null)
                return null;

            return GetFromItems(Item.Search(args, db), db);
        }

        public static List<Perk> GetFromIcon(int icon)
        {
            return GetFromIcon(icon, DatabaseManager.ItemsDatabase);
        }

        public static List<Perk> GetFromIcon(int icon, Database db)
        {
            if (db == null)
                return null;

            return GetFromItems(Item.GetFromIcon(icon, db), db);
        }

        /// <summary>
        /// Runs one query per item; an item with several perks adds each, and an empty item list
        /// yields an empty list. A null list, which the item searches return for a null database,
        /// passes through as null.
        /// </summary>
        private static List<Perk> GetFromItems(List<Item> items, Database db)
        {
            if (items == null)
                return null;

            List<Perk> perks = new List<Perk>();

            foreach (Item item in items)
            {
                SQLiteResults rows = db.Query("SELECT _id, template, parent, param1, param2, param3, param4 FROM 'perks' WHERE template='{0}';", item.Id.ToString());
                foreach (SQLiteResult row in rows)
                    perks.Add(new Perk(row, db));
            }

            return perks;
        }

        /// <summary>
        /// For example, template 1234, id 7 and params 1, 2, 3, 4 give "1234 [ID::7] [1|2|3|4]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} [ID::{1}] [{2}|{3}|{4}|{5}]", mTemplate, mId, mParam1, mParam2, mParam3, mParam4);
        }

        // Dispose methods

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (mDb != null)
                    mDb.Perks.Remove(mId);
                disposed = true;
            }
        }

        // Comparator methods

        public int CompareTo(Perk other)
        {
            if (mTemplate == other.mTemplate)
                return mParent.CompareTo(other.mParent);
            else
                return mTemplate.CompareTo(other.mTemplate);
        }

        public override int GetHashCode()
        {
            HashCode hash = HashCode.Start;
            return hash.Hash(mTemplate).Hash(mParent);
        }

        /// <summary>
        /// Id and the four parameters are ignored, so perks with different ids but the same
        /// template and parent are equal and hash alike.
        /// </summary>
        public bool Equals(Perk other)
        {
            if (other == null)
                return false;

            return mTemplate.Equals(other.mTemplate) && mParent.Equals(other.mParent);
        }

        bool IEquatable<Perk>.Equals(Perk other)
        {
            return Equals(other);
        }

        bool IEquatable<object>.Equals(object other)
        {
            return Equals(other as Perk);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Perk);
        }

        /// <summary>
        /// Identical references, including two nulls, are equal; exactly one null is unequal;
        /// otherwise Equals decides.
        /// </summary>
        public static bool operator ==(Perk perk1, Perk perk2)
        {
            if (object.ReferenceEquals(perk1, perk2))
                return true;

            if (object.ReferenceEquals(perk1, null))
                return false;

            if (object.ReferenceEquals(perk2, null))
                return false;

            return perk1.Equals(perk2);
        }

        public static bool operator !=(Perk perk1, Perk perk2)
        {
            if (object.ReferenceEquals(perk1, perk2))
                return false;

            if (object.ReferenceEquals(perk1, null))
                return true;

            if (object.ReferenceEquals(perk2, null))
                return true;

            return !perk1.Equals(perk2);
        }
    }
}
