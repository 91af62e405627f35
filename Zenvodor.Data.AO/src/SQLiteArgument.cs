/*
 * Carries one named, typed value for a database write, as AnimSoundSet.Save builds for
 * Database.Update. The fields are set once in the constructor and only read afterwards.
 */
using System;
using System.Data;

namespace Zenvodor.Data.AO
{
    public class SQLiteArgument
    {
        private readonly string name = string.Empty;
        private readonly DbType type = DbType.Object;
        private readonly object value;

        public string Name
        {
            get { return name; }
        }

        public DbType Type
        {
            get { return type; }
        }

        public object Value
        {
            get { return value; }
        }

        public SQLiteArgument(string name, DbType type, object value)
        {
            this.name = name;
            this.type = type;
            this.value = value;
        }
    }
}
