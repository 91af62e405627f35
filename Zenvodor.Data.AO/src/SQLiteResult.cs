/*
 * One query row mapping column name to value, as AnimSoundSet.Load reads it.
 */
using System.Collections.Generic;

namespace Zenvodor.Data.AO
{
    public class SQLiteResult : Dictionary<string, object>
    {
    }
}
