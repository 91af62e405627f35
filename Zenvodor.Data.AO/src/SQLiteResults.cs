/*
 * All rows from one Database.Query call, which AnimSoundSet.Load enumerates.
 */
using System.Collections.Generic;

namespace Zenvodor.Data.AO
{
    public class SQLiteResults : List<SQLiteResult>
    {
    }
}
