/*
 * Keeps one keyed list of ints tied to an owner id and moves it to and from a database table. Load
 * reads every row of the named table whose owner matches into a list, turning each data blob into
 * ints with IntArray. Save goes the other way for one set, writing owner, key and data through
 * Database.Update. Both need a non-null Database and throw DatabaseException otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenvodor.Data.AO
{
    public struct AnimSoundSet : IEquatable<AnimSoundSet>
    {
        public int Key;
        public int[] AnimList;

        public static List<AnimSoundSet> Load(int owner, string table, Database db)
        {
            if(db == null)
            {
                throw new DatabaseException("Database not initialized.");
            }
            List<AnimSoundSet> res = new List<AnimSoundSet>();
            // Rows must expose key and data columns, and data must hold a byte array, or the cast
            // below throws.
            SQLiteResults rows = db.Query("SELECT key, data FROM '{0}' WHERE owner='{1}'", table, owner);
            foreach(SQLiteResult row in rows)
            {
                AnimSoundSet anim = new AnimSoundSet();
                anim.Key = Convert.ToInt32(row["key"]);
                anim.AnimList = IntArray.FromByteArray((byte[])row["data"]);
                res.Add(anim);
            }
            return res;
        }

        public void Save(int owner, string table, Database db)
        {
            if (db == null)
            {
                throw new DatabaseException("Database not initialized.");
            }
            SQLiteArgument[] args = new SQLiteArgument[]
            {
                new SQLiteArgument("owner", System.Data.DbType.Int32, owner),
                new SQLiteArgument("key", System.Data.DbType.Int32, Key),
                new SQLiteArgument("data", System.Data.DbType.Binary, IntArray.ToByteArray(AnimList))
            };
            // The ints are stored as a byte blob, so Load must convert it back with the same
            // IntArray helper.
            db.Update(table, args);
        }

        /// <summary>
        /// Equal when the keys match and both lists hold the same entries in the same order.
        /// </summary>
        public bool Equals(AnimSoundSet other)
        {
            return Key == other.Key && AnimList.SequenceEqual(other.AnimList);
        }
    }
}
