/*
 * Represents one tradeskill row (name, group, expansion, flags and an ordered process list) and
 * moves it to and from the 'tradeskills' table of DatabaseManager.ProcessDatabase. Instances read
 * from the database are kept in DatabaseManager.Tradeskills by id, Load and FromRow check that
 * cache before building a new one, and Dispose removes the entry. Static searches collect
 * tradeskills through the processes they use, optionally following composite processes. The lazily
 * built Nodes tree drives Calculate, which merges skill scales over the tree and counts down to
 * the highest QL the given skills meet. Equality and hashing use the id alone.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows.Forms;
using Zenvodor.Data.AO;
using Zenvodor.Utilities;
using System.ComponentModel;

using System.Drawing.Design;



namespace AOCrafter.Core
{
    public class Tradeskill : ICrafterData, INotifyPropertyChanged, IEquatable<Tradeskill>, IComparable<Tradeskill>, IComparable, IDisposable
    {
        /// <summary>
        /// Row id, 0 until the first Save inserts the row and stores the returned id; this is why
        /// Save treats ids below 1 as new and Delete skips the query for them.
        /// </summary>
        private Int32 mId;

        private String mName = String.Empty;
        private String mGroupName = String.Empty;
        private Expansions mExpansion = 0;
        /// <summary>
        /// The NoRecursion flag turns off composite recursion both when Nodes builds its tree and
        /// when Search follows processes.
        /// </summary>
        private TradeskillFlags mFlags;

        /// <summary>
        /// The first process supplies LowQL and HighQL, and Save writes the whole list as one
        /// binary column.
        /// </summary>
        private ProcessList mProcesses = new ProcessList();
        /// <summary>
        /// Null until Nodes is first read; ResetNodes disposes it and sets it back to null so the
        /// next read rebuilds it.
        /// </summary>
        private ProcessNodeCollection mNodes;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Shared by all instances: loaded once by GroupNames and extended by Save when a
        /// tradeskill is saved under a group name not yet listed.
        /// </summary>
        private static StringCollection mGroupNames;
        /// <summary>
        /// Makes Dispose run its cache removal and process disposal only once.
        /// </summary>
        private Boolean mDisposed;

        // METHODS

        public Tradeskill()
            : base()
        {
            // do minimal setup
        }

        /// <summary>
        /// Creates an unsaved tradeskill (id 0) around the given list, which is kept by reference;
        /// the name comes from the first process's result, and an empty list leaves it empty.
        /// </summary>
        public Tradeskill(ProcessList processes)
            : base()
        {
            mProcesses = processes;

            if (processes.Count > 0)
            {
                mName = processes[0].Result.ToString();
            }
        }

        /// <summary>
        /// Load and FromRow call this only after finding no cached instance for the id, since this
        /// constructor adds itself to DatabaseManager.Tradeskills without checking.
        /// </summary>
        public Tradeskill(SQLiteResult row)
            : base()
        {
            mId = Convert.ToInt32(row["_id"]);

            mName = (String)row["name"];
            mGroupName = (String)row["groupName"];
            mExpansion = (Expansions)Convert.ToInt32(row["expansion"]);
            mFlags = (TradeskillFlags)Convert.ToInt32(row["flags"]);

            // Decodes the same binary column that Save writes with ToByteArray.
            mProcesses = ProcessList.FromByteArray((Byte[])row["processes"]);

            DatabaseManager.Tradeskills.Add(mId, this);
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        // PROPERTIES
        [Browsable(false)]
        public Int32 Id
        {
            get { return mId; }
        }

        [Category("Properties")]
        [System.ComponentModel.DefaultValue("")]
        [System.ComponentModel.Description("The name of the tradeskill, as it is listed in the client.")]
        public String Name
        {
            get { return mName; }
            set
            {
                // Each setter raises PropertyChanged only on a real change, so assigning the
                // current value notifies no listener.
                if (mName != value)
                {
                    mName = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Name"));
                }
            }
        }

        /// <summary>
        /// GroupNameConverter lets the property grid list the known group names while still
        /// accepting a newly typed one.
        /// </summary>
        [System.ComponentModel.Description("The name of the group which this tradeskill belongs to.")]
        [System.ComponentModel.DefaultValue("")]
        [TypeConverter(typeof(GroupNameConverter))]
        [Category("Properties")]
        public String GroupName
        {
            get { return mGroupName; }
            set
            {
                if (mGroupName != value)
                {
                    mGroupName = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("GroupName"));
                }
            }
        }

        [System.ComponentModel.Description("The Expansion that is required for using/obtaining this item.")]
        [System.ComponentModel.DefaultValue(Expansions.None)]
        [Category("Properties")]
        public Expansions Expansion
        {
            get { return mExpansion; }
            set
            {
                if (mExpansion != value)
                {
                    mExpansion = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Expansion"));
                }
            }
        }

        [Category("Properties")]
        [System.ComponentModel.Description("Any flags that this tradeskill might need.")]
        [System.ComponentModel.DefaultValue(TradeskillFlags.None)]
        public TradeskillFlags Flags
        {
            get { return mFlags; }
            set
            {
                if (mFlags != value)
                {
                    mFlags = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Flags"));
                }
            }
        }

        public ProcessList Processes
        {
            get { return mProcesses; }
        }

        /// <summary>
        /// Built on first read with recursion unless NoRecursion is set; later changes to Flags or
        /// Processes do not reach an already built tree until ResetNodes is called.
        /// </summary>
        public ProcessNodeCollection Nodes
        {
            get
            {
                if (mNodes == null)
                {
                    mNodes = ProcessNodeCollection.Create(mProcesses, !Flag.IsSet(mFlags, TradeskillFlags.NoRecursion));
                }

                return mNodes;
            }
        }

        #region QL calculated primarily for Column
        /// <summary>
        /// The lowest QL that this tradeskill can be made at.
        /// </summary>
        public int LowQL
        {
            get
            {
                // With no processes, or a null list, both LowQL and HighQL return -1.
                if (mProcesses != null && mProcesses.Count > 0)
                {
                    return mProcesses[0].LowQL;
                }
                return -1;
            }
        }


        /// <summary>
        /// The highest value that this tradeskill can be made at.
        /// </summary>
        public int HighQL
        {
            get
            {
                if (mProcesses != null && mProcesses.Count > 0)
                {
                    return mProcesses[0].HighQL;
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns true if this tradeskill is the same regardless of how it is crafted.
        /// </summary>
        public bool StaticQL
        {
            // Compares only the first process's range; with no processes both sides are -1, so
            // this is true.
            get { return LowQL == HighQL; }
        }
        #endregion

        /// <summary>
        /// Retrieves a specific tradeskill row from the db.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static Tradeskill Load(Int32 id)
        {
            // A cached instance is returned as is, without reading the database again.
            if (DatabaseManager.Tradeskills.Contains(id))
            {
                return DatabaseManager.Tradeskills[id];
            }

            SQLiteDatabase database = DatabaseManager.ProcessDatabase;
            if (database == null)
            {
                // No open process database yields null, the same as an id with no row.
                return null;
            }

            SQLiteResult result = database.QuerySingle("SELECT * FROM 'tradeskills' WHERE _id='{0}' LIMIT 1", id);

            if (result.Count > 0)
            {
                // The new instance caches itself in its constructor, so the next Load of this id
                // hits the cache.
                return new Tradeskill(result);
            }

            return null;
        }

        /// <summary>
        /// Saves the current tradeskill to the database.
        /// </summary>
        public void Save()
        {
            SQLiteDatabase database = DatabaseManager.ProcessDatabase;
            if (database == null)
            {
                // Without a database the call returns and nothing, not even the nodes, is saved.
                return;
            }

            // Node changes are saved first, and only when the tree has been built.
            if (mNodes != null)
            {
                mNodes.Save();
            }


            List<SQLiteArgument> args = new List<SQLiteArgument>();
            args.Add(new SQLiteArgument("name", System.Data.DbType.String, mName));
            args.Add(new SQLiteArgument("groupName", System.Data.DbType.String, mGroupName));
            args.Add(new SQLiteArgument("expansion", System.Data.DbType.Int32, mExpansion));
            args.Add(new SQLiteArgument("flags", System.Data.DbType.Int32, mFlags));
            args.Add(new SQLiteArgument("processes", System.Data.DbType.Binary, mProcesses.ToByteArray()));
    
            // An id below 1 means the row was never saved: the id returned by Insert becomes this
            // object's id and its cache key, so a later Save updates instead of inserting again.
            // Existing rows are updated with _id placed first among the arguments.
            if (mId < 1)
            {
                mId = database.Insert("tradeskills", args.ToArray());
                DatabaseManager.Tradeskills.Add(mId, this);
            }
            else
            {
                args.Insert(0, new SQLiteArgument("_id", System.Data.DbType.Int32, mId));
                database.Update("tradeskills", args.ToArray());
            }

            // The shared group list is updated only once it has been loaded; if it has not, its
            // first load reads the saved group from the database anyway.
            if (mGroupNames != null && !mGroupNames.Contains(mGroupName))
            {
                mGroupNames.Add(mGroupName);
            }

        }

        /// <summary>
        /// Deletes this tradeskill from the database.
        /// </summary>
        public void Delete()
        {
            // An unsaved tradeskill has no row, so only the disposal below runs for it.
            if (mId > 0)
            {
                SQLiteDatabase database = DatabaseManager.ProcessDatabase;
                if (database == null)
                {
                    return;
                }

                database.NonQuery("DELETE FROM 'tradeskills' WHERE _id='{0}'", mId);
            }

            // Reached only when the row was deleted or never saved; removes the instance from the
            // cache and disposes its processes.
            Dispose();
        }

        /// <summary>
        /// Returns a list of tradeskills that use processes with a partial match on their result name.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static TradeskillList Search(String[] args)
        {
            // Returns null without a database, otherwise a list that may be empty.
            SQLiteDatabase database = DatabaseManager.ProcessDatabase;
            if (database == null)
            {
                return null;
            }

            TradeskillList tradeskills = new TradeskillList();

            ProcessList processes = Process.Search(args);

            // Starts with recursion on; a NoRecursion tradeskill found along the way turns it off.
            Search(processes, ref tradeskills, true);

            return tradeskills;
        }

        /// <summary>
        /// Searches for any tradeskills that make use of the process passed in.
        /// </summary>
        /// <param name="process"></param>
        /// <returns></returns>
        public static TradeskillList Search(Process process)
        {
            // There is no database check here; without one the private Search adds nothing and an
            // empty list is returned.
            TradeskillList tradeskills = new TradeskillList();

            Search(Process.Search(process), ref tradeskills, true);

            return tradeskills;
        }

        /// <summary>
        /// Returns a list of all tradeskills that use the item specified.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static TradeskillList Search(ProcItem item, Tradeskill exclude)
        {
            TradeskillList tradeskills = new TradeskillList();

            // Recursion is off, so only tradeskills directly using the processes found for the
            // item are listed.
            Search(Process.Search(item, true), ref tradeskills, false);

            if (exclude != null)
            {
                tradeskills.Remove(exclude);
            }

            return tradeskills;
        }

        /// <summary>
        /// Adds every tradeskill that uses any of the processes to the list.
        /// </summary>
        /// <param name="processes"></param>
        private static void Search(ProcessList processes, ref TradeskillList tradeskills, bool recursive)
        {
            // Appends to the caller's list rather than returning one, so results from every
            // process and recursion level gather in a single list.
            SQLiteDatabase database = DatabaseManager.ProcessDatabase;
            if (database == null)
            {
                return;
            }

            foreach (Process process in processes)
            {
                SQLiteResults results;

                // select all matching tradeskills
                results = database.Query("SELECT * FROM 'tradeskills' WHERE IntArray(processes,'{0}') > 0 ORDER BY groupName, name", process.Id);

                foreach (SQLiteResult result in results)
                {
                    // FromRow hands back the cached instance for a row already seen, so a
                    // tradeskill reached through several processes is the same object each time.
                    Tradeskill item = FromRow(result);
                    // The parameter is not reset, so once one matched tradeskill has NoRecursion,
                    // recursion stays off for this process and every later one in this call.
                    if (Flag.IsSet(item.mFlags, TradeskillFlags.NoRecursion))
                    {
                        recursive = false;
                    }
                    tradeskills.Add(item);
                }

                // recursively search for a composite match
                if (recursive)
                {
                    // Each deeper call gets its own recursive flag starting true and adds to the
                    // same list.
                    Search(Process.Search(process), ref tradeskills, true);
                }
            }
        }

        /// <summary>
        /// Returns all tradeskills in the database.
        /// </summary>
        /// <returns></returns>
        public static TradeskillList GetAll()
        {
            SQLiteDatabase database = DatabaseManager.ProcessDatabase;
            if (database == null)
            {
                return null;
            }

            TradeskillList tradeskills = new TradeskillList();

            // Ordered by group name, then name.
            SQLiteResults rows = database.Query("SELECT * FROM 'tradeskills' ORDER BY groupName, name");

            foreach (var row in rows)
            {
                tradeskills.Add(FromRow(row));
            }

            return tradeskills;
        }

        /// <summary>
        /// Gets a list of tradeskills within the specified group.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public static TradeskillList FromGroup(String groupName)
        {
            SQLiteDatabase database = DatabaseManager.ProcessDatabase;
            if (database == null)
            {
                return null;
            }

            TradeskillList tradeskills = new TradeskillList();

            // Apostrophes are doubled so the name fits inside the quoted SQL literal, for example
            // Crafter's becomes Crafter''s; a null name is passed through as null.
            String safeGroupName = groupName == null ? null : groupName.Replace("'", "''");
            SQLiteResults rows = database.Query("SELECT * FROM 'tradeskills' WHERE groupName='{0}' ORDER BY name", safeGroupName);

            foreach (var row in rows)
            {
                tradeskills.Add(FromRow(row));
            }

            return tradeskills;
        }

        /// <summary>
        /// The cached instance for the row's id, so a row read again is not built and cached twice.
        /// Only an id not cached yet gets a new instance, which caches itself.
        /// </summary>
        private static Tradeskill FromRow(SQLiteResult row)
        {
            Int32 id = Convert.ToInt32(row["_id"]);
            if (DatabaseManager.Tradeskills.Contains(id))
            {
                return DatabaseManager.Tradeskills[id];
            }

            return new Tradeskill(row);
        }

        /// <summary>
        /// Calculates the requirements for the tradeskill.
        /// </summary>
        /// <param name="ql"></param>
        public void Calculate(int ql)
        {
            // Reading Nodes builds the tree first if needed.
            Nodes.Calculate(ql);
        }

        /// <summary>
        /// Finds the highest QL, from the selected node's HighQL downward, that the given skills
        /// meet, calculates the tree at it and returns true; returns false when even QL 1 fails or
        /// a required skill is missing from skills.
        /// </summary>
        public bool Calculate(SkillsList skills)
        {
            bool result = false;

            try
            {
                int ql = Nodes.SelectedNode.Process.HighQL;

                // The top-level processes are made at the QL itself, so their skills keep a scale
                // of 1.
                SkillsList multipliers = GetMultipliers(Nodes, 1m);

                // One check per QL, counting down: with HighQL 200 and skills enough up to QL 187,
                // the checks run 200, 199, ..., 187 (14 in all) and the tree is calculated at 187.
                do
                {
                    if (CheckSkills(multipliers, skills, ql))
                    {
                        break;
                    }

                    ql--;
                }
                while (ql > 0);

                // ql ends at 0 only when every QL down to 1 failed, and a starting QL of 0 or less
                // also gives false.
                if (ql > 0)
                {
                    Calculate(ql);

                    result = true;
                }
            }
            catch (SkillNotSetException ex)
            {
                // A skill missing from skills stops the whole search; this is logged and false is
                // returned without calculating.
                Zenvodor.Utilities.Log.Error("Unable to calculate max QL:\n{0} is not set.", Skill.GetName(ex.Skill));
            }

            return result;
        }

        /// <summary>
        /// Walks the tree depth-first and returns one copy of each skill holding the largest scaled
        /// value found anywhere in it. Scales compound with depth: a side scaled to 0.8 whose own
        /// process has multiplier 0.5 passes 0.4 to its non-primary side.
        /// </summary>
        private SkillsList GetMultipliers(ProcessNodeCollection nodes, decimal qlMultiplier)
        {
            SkillsList result = new SkillsList();

            foreach (ProcessNode node in nodes)
            {
                // merge process skills first, so they can be overridden
                MergeSkills(result, node.Process.Skills, qlMultiplier);

                // The process multiplier scales whichever side is not primary. Example: at 1 with a
                // process multiplier of 0.8, the primary side stays at 1 and the other side uses
                // 0.8. The branches come back scaled already, so they are merged at 1.
                if (Flag.IsSet(node.Process.Flags, ProcessFlags.SourceIsPrimary))
                {
                    MergeSkills(result, GetMultipliers(node.Sources, qlMultiplier), 1m);
                    MergeSkills(result, GetMultipliers(node.Targets, qlMultiplier * node.Process.Multiplier), 1m);
                }
                else
                {
                    MergeSkills(result, GetMultipliers(node.Sources, qlMultiplier * node.Process.Multiplier), 1m);
                    MergeSkills(result, GetMultipliers(node.Targets, qlMultiplier), 1m);
                }
            }

            return result;
        }

        /// <summary>
        /// Folds right into left, keeping for each key the larger of left's value and right's value
        /// times qlModifier; for example left 0.8 against right 1 at modifier 0.5 keeps 0.8, while
        /// right 2 at 0.5 raises it to 1.
        /// </summary>
        public void MergeSkills(SkillsList left, SkillsList right, decimal qlModifier)
        {
            decimal modifiedValue;

            foreach (Skill skill in right)
            {
                if (left.Contains(skill.Key))
                {
                    modifiedValue = skill.Value * qlModifier;

                    if (left[skill.Key].Value < modifiedValue)
                    {
                        // Within GetMultipliers every entry of left was added as a copy, so
                        // raising it in place leaves the processes' skills untouched.
                        left[skill.Key].Value = modifiedValue;
                    }
                }
                else
                {
                    // A skill not yet present is added as a copy scaled by qlModifier, so the
                    // process's own skill is never changed.
                    left.Add(new Skill(skill) { Value = skill.Value * qlModifier });
                }
            }
        }

        /// <summary>
        /// An empty multiplier list passes any QL.
        /// </summary>
        private bool CheckSkills(SkillsList multipliers, SkillsList skills, int ql)
        {
            foreach (Skill multiplier in multipliers)
            {
                if (!skills.Contains(multiplier.Key))
                {
                    // Throwing instead of returning false makes Calculate stop at once, since no
                    // lower QL could succeed without the skill either.
                    throw new SkillNotSetException(multiplier.Key);
                }

                // FinalValue is recomputed on the merged copy for each QL tried.
                multiplier.Calculate(ql);

                // The first shortfall fails this QL; every skill must meet its requirement.
                if (skills[multiplier.Key].Value < (decimal)multiplier.FinalValue)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// After disposal the next read of Nodes rebuilds the tree from the current processes and
        /// flags.
        /// </summary>
        public void ResetNodes()
        {
            if (mNodes != null)
            {
                mNodes.Dispose();
            }

            mNodes = null;
        }


        public static String GetExpansionName(Expansions key)
        {
            // Underscores in enum member names become spaces, so a member named A_B yields "A B".
            return key.ToString().Replace('_',' ');
        }

        public static StringCollection GroupNames 
        { 
            get
            {
                // Loaded once; without a database the collection stays empty and, being non-null,
                // is not reloaded later.
                if (mGroupNames == null)
                {
                    GetGroupNames();
                }

                return Tradeskill.mGroupNames; 
            }
        }

        private static void GetGroupNames()
        {
            // The collection is assigned before the database check, so GroupNames never returns
            // null.
            mGroupNames = new StringCollection();

            SQLiteDatabase database = DatabaseManager.ProcessDatabase;
            if (database == null)
            {
                return;
            }

            // DISTINCT gives each stored group name once.
            SQLiteResults results = database.Query("SELECT DISTINCT `groupName` FROM `tradeskills`;");
            
            foreach (var result in results)
            {
                mGroupNames.Add((String)result["groupName"]);
            }
        }


        #region Object overridden methods 
        public override string ToString()
        {
            if (String.IsNullOrEmpty(mName))
            {
                // Falls back to the type name so an unnamed tradeskill still shows text.
                return base.ToString();
            }

            return mName;
        }

        /// <summary>
        /// Returns the HashCode for this object.
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Only the id, which is all that Equals compares.
            return HashCode.Start
                .Hash(mId);
        }

        /// <summary>
        /// Determines whether the provided Tradeskill is equal.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Tradeskill other)
        {
            if (other == null)
            {
                return false;
            }

            // Only the id counts, so two unsaved tradeskills (both id 0) are equal.
            return mId.Equals(other.mId);
        }

        /// <summary>
        /// Determines whether the object provided is equal to this one.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            Tradeskill tradeskill = obj as Tradeskill;

            return tradeskill != null && Equals(tradeskill);
        }

        /// <summary>
        /// Determines whether two items are the same reference or have the same value.
        /// </summary>
        /// <param name="item1"></param>
        /// <param name="item2"></param>
        /// <returns></returns>
        public static bool operator ==(Tradeskill item1, Tradeskill item2)
        {
            // The same reference, including both null, is equal; exactly one null is unequal;
            // otherwise the id decides.
            if (Object.ReferenceEquals(item1, item2))
            {
                return true;
            }

            // check for void objects
            if (Object.ReferenceEquals(item1, null))
            {
                return false;
            }

            if (Object.ReferenceEquals(item2, null))
            {
                return false;
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(Tradeskill item1, Tradeskill item2)
        {
            if (Object.ReferenceEquals(item1, item2))
            {
                return false;
            }

            // check for void objects
            if (Object.ReferenceEquals(item1, null))
            {
                return true;
            }

            if (Object.ReferenceEquals(item2, null))
            {
                return true;
            }

            return !item1.Equals(item2);
        }
        #endregion

        /// <summary>
        /// Compares a Tradeskill object to the current one.
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(Tradeskill other)
        {
            // Sort order: null first, then tradeskills without a name, then expansion by enum
            // value, then name by culture-sensitive string comparison.
            if (other == null)
            {
                return 1;
            }

            if (mName == null && other.mName == null)
            {
                return 0;
            }
            else if (mName == null)
            {
                return -1;
            }
            else if (other.mName == null)
            {
                return 1;
            }
            else
            {
                // nothing is null
                if (mExpansion != other.mExpansion)
                {
                    // Among named tradeskills, expansion outranks name, so a lower expansion sorts
                    // first whatever the names are.
                    return mExpansion.CompareTo(other.mExpansion); 
                }
                else
                {
                    return mName.CompareTo(other.mName); 
                }
            }
        }

        /// <summary>
        /// Compares the provided object to the current object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(Object obj)
        {
            // Null and non-Tradeskill objects both sort before this one.
            if (obj == null)
            {
                return 1;
            }

            var other = obj as Tradeskill;
            if (other == null)
            {
                return 1;
            }

            return this.CompareTo(other);
        }

        /// <summary>
        /// Clears all memory used by this Tradeskill object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Removes the cache entry on the first call; the processes are disposed only when
        /// disposing is true, which Dispose() passes.
        /// </summary>
        void Dispose(Boolean disposing)
        {
            if (!mDisposed)
            {
                DatabaseManager.Tradeskills.Remove(mId);

                if (disposing)
                {
                    foreach (Process process in mProcesses)
                    {
                        process.Dispose();
                    }
                }

                // Later calls do nothing.
                mDisposed = true;
            }
        }
    }
}
