using System;

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// Thrown when the items database is missing, not open, or not set for the object that needs it.
    /// </summary>
    public class DatabaseException : Exception
    {
        public DatabaseException()
            : base("Database error.")
        { }

        public DatabaseException(string message)
            : base(message)
        { }
    }
}
