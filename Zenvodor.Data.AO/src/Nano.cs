namespace Zenvodor.Data.AO
{
    /// <summary>
    /// An item of the nanos table (ItemType.Nano); Database keeps its own cache of them.
    /// </summary>
    public class Nano : Item
    {
        public Nano(SQLiteResult row, Database db)
            : base(row, db)
        { }

        /// <summary>
        /// The nano with that id from the nanos table, or null when there is none.
        /// </summary>
        public static new Nano Load(int id, Database db)
        {
            if (db == null)
                throw new DatabaseException("Database not initialized.");

            if (db.Nanos.Contains(id))
                return db.Nanos[id];

            SQLiteResult row = db.QuerySingle("SELECT _id, name, description, type, ql FROM 'nanos' WHERE _id='{0}' LIMIT 1", id);
            if (row.Count <= 0)
                return null;

            return new Nano(row, db);
        }
    }
}
