/*
 * Holds one item's event functions as a map from event number to target number to an ordered list
 * of functions, where each function carries its own requirements. Load clears the map, reads the
 * function rows, and then reads the requirement rows, attaching each requirement to a function by
 * its position in the list. Save writes those positions back as the ord and func columns, so data
 * written by Save is read back into the same places by Load. ToHtml renders the events as nested
 * divs, and equality is delegated to DictionaryComparer.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Zenvodor.Utilities;

namespace Zenvodor.Data.AO
{
    /// <summary>
    /// Maps an event (EventKey number) to its functions by target. Functions live in the table
    /// prefix plus "_functions" (owner, event, target, ord, key, arguments), their requirements in
    /// the prefix plus "_function_reqs" (owner, event, target, func, ord, key, value, operator).
    /// </summary>
    public class EventList : Dictionary<int, FunctionList>, IEquatable<EventList>
    {
        /// <summary>
        /// These suffixes are appended to the table prefix passed to Load and Save, so the prefix
        /// "x" gives the tables "x_functions" and "x_function_reqs".
        /// </summary>
        private static string mTable = "_functions";
        private static string mReqTable = "_function_reqs";
        /// <summary>
        /// The owner's Id selects the rows and its Database runs the queries. The owner is also
        /// passed to every Function and Requirement created here.
        /// </summary>
        private ItemInfo mOwner;

        public EventList(ItemInfo owner)
        {
            mOwner = owner;
        }

        /// <summary>
        /// Reading a missing event adds and returns an empty list, so callers can append without
        /// checking.
        /// </summary>
        public new FunctionList this[int key]
        {
            // Just reading an event adds an entry for it, so Count can include events that have no
            // functions.
            get
            {
                if (!ContainsKey(key))
                    Add(key, new FunctionList());
                return base[key];
            }
            set { base[key] = value; }
        }

        public void Load(string table)
        {
            // Load and Save both need an owner with an open database, and fail with
            // DatabaseException if either is missing.
            if (mOwner == null)
                throw new DatabaseException("Owner not set.");
            if (mOwner.Database == null)
                throw new DatabaseException("Database not initialized.");

            // The map is cleared first so that loading again replaces the old functions instead of
            // adding to them.
            Clear();

            // Ordering by ord fills each target's list in stored order, which makes a function's
            // list position equal to the ord value Save wrote for it. The chained indexers create
            // the event and target entries on demand.
            SQLiteResults rows = mOwner.Database.Query("SELECT event, target, key, arguments FROM '{0}' WHERE owner='{1}' ORDER BY event, target, ord", table + mTable, mOwner.Id);
            foreach (SQLiteResult row in rows)
            {
                Function func = new Function(mOwner);
                func.Key = Convert.ToInt32(row["key"]);
                func.Arguments = ParseArguments(Convert.ToString(row["arguments"]));
                this[Convert.ToInt32(row["event"])][Convert.ToInt32(row["target"])].Add(func);
            }

            // Requirements are read only after every function exists, because the func column is
            // used as an index into the list that was just filled. A func number past the end of
            // that list throws ArgumentOutOfRangeException.
            rows = mOwner.Database.Query("SELECT event, target, func, key, value, operator FROM '{0}' WHERE owner='{1}' ORDER BY event, target, func, ord", table + mReqTable, mOwner.Id);
            foreach (SQLiteResult row in rows)
            {
                Function func = this[Convert.ToInt32(row["event"])][Convert.ToInt32(row["target"])][Convert.ToInt32(row["func"])];
                func.Requirements.Add(new Requirement(row, mOwner));
            }
        }

        public void Save(string table)
        {
            if (mOwner == null)
                throw new DatabaseException("Owner not set.");
            if (mOwner.Database == null)
                throw new DatabaseException("Database not initialized.");

            // The loop positions i and j are stored as ord, and i is also stored as func on each
            // requirement row so that Load can find the owning function again.
            foreach (KeyValuePair<int, FunctionList> evt in this)
            {
                foreach (KeyValuePair<int, List<Function>> target in evt.Value)
                {
                    for (int i = 0; i < target.Value.Count; i++)
                    {
                        Function func = target.Value[i];
                        // The arguments are joined with tabs, and ParseArguments splits them
                        // again; for example, {5, 10} is stored as "5\t10" and read back as two
                        // ints.
                        mOwner.Database.Update(table + mTable,
                            new SQLiteArgument("owner", DbType.Int32, mOwner.Id),
                            new SQLiteArgument("event", DbType.Int32, evt.Key),
                            new SQLiteArgument("target", DbType.Int32, target.Key),
                            new SQLiteArgument("ord", DbType.Int32, i),
                            new SQLiteArgument("key", DbType.Int32, func.Key),
                            new SQLiteArgument("arguments", DbType.String, string.Join("\t", Array.ConvertAll(func.Arguments, arg => Convert.ToString(arg)))));

                        for (int j = 0; j < func.Requirements.Count; j++)
                        {
                            Requirement req = func.Requirements[j];
                            mOwner.Database.Update(table + mReqTable,
                                new SQLiteArgument("owner", DbType.Int32, mOwner.Id),
                                new SQLiteArgument("event", DbType.Int32, evt.Key),
                                new SQLiteArgument("target", DbType.Int32, target.Key),
                                new SQLiteArgument("func", DbType.Int32, i),
                                new SQLiteArgument("ord", DbType.Int32, j),
                                new SQLiteArgument("key", DbType.Int32, req.Key),
                                new SQLiteArgument("value", DbType.Int32, req.Value),
                                new SQLiteArgument("operator", DbType.Int32, req.Operator));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Arguments are stored tab-separated; numbers come back as int, anything else as string.
        /// </summary>
        private static object[] ParseArguments(string text)
        {
            // Null or empty text gives no arguments at all, whereas Split would otherwise return
            // one empty-string argument.
            if (string.IsNullOrEmpty(text))
                return new object[0];

            return Array.ConvertAll(text.Split('\t'), arg =>
            {
                int number;
                // "12" comes back as the int 12 and "abc" stays a string, so a string argument
                // that looks like a number is returned as an int.
                return int.TryParse(arg, out number) ? (object)number : arg;
            });
        }

        /// <summary>
        /// Each event with its targets, their functions and each function's requirements. Returns
        /// null when there is nothing to show.
        /// </summary>
        public string ToHtml(bool raw)
        {
            // Because the indexer can add empty events, a non-zero Count can still end in null at
            // the bottom of this method.
            if (Count <= 0)
                return null;

            string result = string.Empty;
            foreach (KeyValuePair<int, FunctionList> evt in this)
            {
                string funcs = string.Empty;
                foreach (KeyValuePair<int, List<Function>> target in evt.Value)
                {
                    // Targets with no functions, including ones created just by reading the
                    // indexer, are skipped.
                    if (target.Value.Count <= 0)
                        continue;

                    // Raw mode shows the enum name followed by its number in parentheses;
                    // otherwise CleanEnum's display form is used.
                    funcs += string.Format("<div class='indent'>{0}:", raw
                        ? string.Format("{0} ({1})", (TargetKey)target.Key, target.Key)
                        : ItemFormatter.CleanEnum((TargetKey)target.Key));
                    foreach (Function func in target.Value)
                    {
                        funcs += string.Format("<div class='indent'>{0}", func.ToHtml(raw));
                        string reqs = func.Requirements.ToHtml(raw);
                        if (!string.IsNullOrEmpty(reqs))
                            funcs += "<div class='indent'>" + reqs + "</div>";
                        funcs += "</div>";
                    }
                    funcs += "</div>";
                }

                // An event whose targets were all empty adds nothing to the output.
                if (!string.IsNullOrEmpty(funcs))
                    result += string.Format("<div class='normal indent'>{0}<br>{1}</div><br>", raw
                        ? string.Format("{0} ({1})", (EventKey)evt.Key, evt.Key)
                        : ItemFormatter.CleanEnum((EventKey)evt.Key), funcs);
            }

            if (!string.IsNullOrEmpty(result))
                return "<div class='header'>Events:<br>" + result + "</div>";
            else
                return null;
        }

        public override int GetHashCode()
        {
            // Only the event numbers go into the hash, not the functions, so lists that compare
            // equal also hash the same.
            HashCode hash = HashCode.Start;
            foreach (int key in Keys)
                hash.Hash(key);
            return hash;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EventList);
        }

        public bool Equals(EventList other)
        {
            if (other == null)
                return false;

            return new DictionaryComparer<int, FunctionList>().Equals(this, other);
        }

        public static bool operator ==(EventList item1, EventList item2)
        {
            // ReferenceEquals avoids calling this operator again, so two nulls compare equal and
            // one null compares unequal.
            if (object.ReferenceEquals(item1, item2))
                return true;

            if (object.ReferenceEquals(item1, null))
                return false;

            if (object.ReferenceEquals(item2, null))
                return false;

            return item1.Equals(item2);
        }

        public static bool operator !=(EventList item1, EventList item2)
        {
            // This mirrors ==, so every pair of values gets the opposite answer.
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
