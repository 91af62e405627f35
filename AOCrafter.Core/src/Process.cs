/*
 * Models one crafting step in which a source and a target item combine into a result, along with
 * the skills it requires, and persists it in the SQLite 'processes' table. Instances built from a
 * database row register themselves in DatabaseManager.Processes under their id; Load consults that
 * cache before querying. Save inserts or updates the row. Delete removes the row and then calls
 * Dispose, which drops the cache entry and disposes the three items. Calculate(ql) must run before
 * FinalSource, FinalTarget, FinalResult or each Skill's FinalValue hold values for that quality
 * level. Skill pairs a skill key with a factor that scales the quality level.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing.Design;
using System.Linq;

using Zenvodor.Data.AO;
using Zenvodor.Utilities;

namespace AOCrafter.Core {
	public class Process: ICrafterData, INotifyPropertyChanged, IEquatable<Process>, IDisposable {
		#region Fields and Properties
		/// <summary>
		/// New processes start with only ConsumeTarget set; the row constructor overwrites this
		/// with the stored flags.
		/// </summary>
		private ProcessFlags mFlags = ProcessFlags.ConsumeTarget;
		private ProcItem mSource;
		private ProcItem mTarget;
		private ProcItem mResult;
		private readonly SkillsList mSkills = new SkillsList();
		/// <summary>
		/// Starts at 0.8, which matches the DefaultValue attribute on Multiplier, so the property
		/// grid shows the initial value as the default.
		/// </summary>
		private decimal mMultiplier = 0.8m;
		private string mNote = string.Empty;

		private int mId;
		private string mAdded, mUpdated;
		private ItemInfo mFinalSource, mFinalTarget, mFinalResult;

		[Browsable(false)]
		public int Id {
			get { return mId; }
			set { mId = value; }
		}

		public ProcessFlags Flags {
			get { return mFlags; }
			set {
				if( mFlags != value ) {
					mFlags = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Flags"));
				}
			}
		}

		public ProcItem Source {
			get { return mSource; }
			set {
				if( mSource != value ) {
					mSource = value;
					// Source, Target and Result raise their own change events rather than
					// PropertyChanged, so binding through INotifyPropertyChanged alone does not
					// see these changes.
					OnSourceChanged();
				}
			}
		}

		public ProcItem Target {
			get { return mTarget; }
			set {
				if( mTarget != value ) {
					mTarget = value;
					OnTargetChanged();
				}
			}
		}

		public ProcItem Result {
			get { return mResult; }
			set {
				if( mResult != value ) {
					mResult = value;
					OnResultChanged();
				}
			}
		}

		[Browsable(false)]
		public int LowQL {
			get {
				// No point in going further if the result is a static
				// item.
				if( mResult.StaticQL )
					return mResult.LowQL;

				// The primary item is the source when SourceIsPrimary is set and the target
				// otherwise. Its low QL is raised to the result's low QL when below it; for
				// example, a primary low of 50 and a result low of 100 give 100. mResult, mSource
				// and mTarget must be non-null here.
				int ql = Flag.IsSet(mFlags, ProcessFlags.SourceIsPrimary) ? mSource.LowQL : mTarget.LowQL;
				return (ql < mResult.LowQL ? mResult.LowQL : ql);
			}
		}

		[Browsable(false)]
		public int HighQL {
			get {
				// No point in going further if the result is a static
				// item.
				if( mResult.StaticQL )
					return mResult.HighQL;

				int ql = Flag.IsSet(mFlags, ProcessFlags.SourceIsPrimary) ? mSource.HighQL : mTarget.HighQL;
				// Returns the smaller of the primary's and the result's high QL; for example, a
				// primary high of 300 and a result high of 250 give 250.
				return (ql > mResult.HighQL ? mResult.HighQL : ql);
			}
		}

		[Browsable(false)]
		public bool StaticQL {
			// True when the clamped range has collapsed to one level, which includes every result
			// marked StaticQL.
			get { return LowQL == HighQL; }
		}

		[Description("The skills required to complete the process.")]
		[Category("Properties")]
		public SkillsList Skills {
			get { return mSkills; }
		}

		[Category("Properties")]
		[DefaultValue(typeof(decimal), "0.8")]
		[Description("The Multiplier defines how low the secondary item can be compared to the primary.")]
		public decimal Multiplier {
			get { return mMultiplier; }
			set {
				if( mMultiplier != value ) {
					mMultiplier = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Multiplier"));
				}
			}
		}

		[Description("If there's anything that needs to be said, write it here.")]
		[Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
		[Category("Properties")]
		public string Note {
			get { return mNote; }
			set {
				if( mNote != value ) {
					mNote = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Note"));
				}
			}
		}

		[Description("The date for when this process was first added.")]
		[Category("Date")]
		public string Added {
			get { return mAdded; }
		}

		[Description("The date for when this process was last updated.")]
		[Category("Date")]
		public string Updated {
			get { return mUpdated; }
		}

		[Browsable(false)]
		public ItemInfo FinalSource {
			get { return mFinalSource; }
		}

		[Browsable(false)]
		public ItemInfo FinalTarget {
			get { return mFinalTarget; }
		}

		[Browsable(false)]
		public ItemInfo FinalResult {
			get { return mFinalResult; }
		}
		#endregion

		#region Constructor and Destructor
		public Process() {
		}

		public Process(Process other) {
			// mId, mAdded and mUpdated are not copied, so the copy has Id 0 and a later Save
			// inserts it as a new row.
			mFlags = other.mFlags;
			mSource = other.Source;
			mTarget = other.Target;
			mResult = other.Result;
			// Each skill is copied with Skill's copy constructor, so the copy carries Key and
			// Value but not FinalValue.
			foreach( Skill skill in other.Skills )
				mSkills.Add(new Skill(skill));
			mMultiplier = other.Multiplier;
			mNote = other.Note;
		}

		internal Process(SQLiteResult row) {
			mId = Convert.ToInt32(row["_id"]);
			mFlags = (ProcessFlags)Convert.ToInt32(row["flags"]);
			mSource = ProcItem.Load(Convert.ToInt32(row["source"]));
			mTarget = ProcItem.Load(Convert.ToInt32(row["target"]));
			mResult = ProcItem.Load(Convert.ToInt32(row["result"]));
			// The skills column holds a blob that SkillsList decodes. This replaces the list
			// created by the field initializer.
			mSkills = SkillsList.FromByteArray((byte[])row["skills"]);
			mMultiplier = Convert.ToDecimal(row["multiplier"]);
			mNote = (string)row["note"];
			mAdded = (string)row["added"];
			mUpdated = (string)row["updated"];

            // Registers the new instance in the shared cache so later Load calls for this id
            // return it; Dispose removes the entry.
            DatabaseManager.Processes.Add(mId, this);
		}
		#endregion

		#region Events
		public event EventHandler SourceChanged;
		public event EventHandler TargetChanged;
		public event EventHandler ResultChanged;
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void OnSourceChanged() {
			// The delegate is copied to a local before the null check so that a handler removed
			// between the check and the call cannot cause a null invocation.
			EventHandler handler = SourceChanged;
			if( handler != null )
				handler(this, EventArgs.Empty);
		}

		protected virtual void OnTargetChanged() {
			EventHandler handler = TargetChanged;
			if( handler != null )
				handler(this, EventArgs.Empty);
		}

		protected virtual void OnResultChanged() {
			EventHandler handler = ResultChanged;
			if( handler != null )
				handler(this, EventArgs.Empty);
		}

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
			if( PropertyChanged != null )
				PropertyChanged(this, e);
		}
		#endregion

		#region SQLite Methods
		public static Process Load(int id) {
            // Returns the cached instance when one exists. Otherwise it returns null if no process
            // database is open or no row matches, and otherwise builds the instance from the row,
            // which also caches it.
            if (DatabaseManager.Processes.Contains(id))
                return DatabaseManager.Processes[id];
            else {
                SQLiteDatabase dbclient = DatabaseManager.ProcessDatabase;
                if (dbclient == null) return null;

                SQLiteResult row = dbclient.QuerySingle("SELECT * FROM 'processes' WHERE _id='{0}' LIMIT 1", id);
                if (row.Count <= 0)
                    return null;

                return new Process(row);
            }
		}

		/// <summary>
		/// Updates of inserts this process into the database.
		/// </summary>
		public void Save() {
            SQLiteDatabase dbclient = DatabaseManager.ProcessDatabase;
            // With no database open, Save returns silently, whereas Delete throws
            // DatabaseException in the same situation.
            if (dbclient == null) return;

			// Added is set only on the first save. Updated is refreshed on every save, and both
			// use the yyyy-MM-dd format.
			if( string.IsNullOrEmpty(mAdded) )
				mAdded = DateTime.Today.ToString("yyyy-MM-dd");
			mUpdated = DateTime.Today.ToString("yyyy-MM-dd");

			List<SQLiteArgument> args = new List<SQLiteArgument>();
			args.Add(new SQLiteArgument("flags", DbType.Int32, mFlags));
			args.Add(new SQLiteArgument("source", DbType.Int32, mSource.Id));
			args.Add(new SQLiteArgument("target", DbType.Int32, mTarget.Id));
			args.Add(new SQLiteArgument("result", DbType.Int32, mResult.Id));
			args.Add(new SQLiteArgument("skills", DbType.Binary, mSkills.ToByteArray()));
			args.Add(new SQLiteArgument("multiplier", DbType.Decimal, mMultiplier));
			args.Add(new SQLiteArgument("note", DbType.String, mNote));
			args.Add(new SQLiteArgument("added", DbType.String, mAdded));
			args.Add(new SQLiteArgument("updated", DbType.String, mUpdated));

			// An id below 1 marks a process that has never been saved. The id returned by Insert
			// is stored and the instance is cached. A saved process instead sends its _id as the
			// first argument so that Update can address the row.
			if( mId < 1 ) {
				mId = dbclient.Insert("processes", args.ToArray());
                DatabaseManager.Processes.Add(mId, this);
            }
			else {
				args.Insert(0, new SQLiteArgument("_id", DbType.Int32, mId));
				dbclient.Update("processes", args.ToArray());
			}
		}

		/// <summary>
		/// Deletes the database entry belonging to this process.
		/// </summary>
		public void Delete() {
			// An unsaved process has no row to delete, so only Dispose runs.
			if( mId > 0 ) {
				SQLiteDatabase dbclient = DatabaseManager.ProcessDatabase;
				if( dbclient == null )
					throw new DatabaseException();
				dbclient.NonQuery("DELETE FROM 'processes' WHERE _id='{0}';", mId);
			}

			Dispose();
		}

		/// <summary>
		/// Searches the database for processes related to the args.
		/// </summary>
		/// <param name="args">The names of the items to search for.</param>
		public static ProcessList Search(string[] args) {
            SQLiteDatabase dbclient = DatabaseManager.ProcessDatabase;
            if (dbclient == null) return null;

			ProcessList list = new ProcessList();

			// The argument names are first resolved to items; each matching item is then looked up
			// as source, target or result. Every row builds a fresh Process rather than going
			// through Load.
			ItemList items = ProcItem.Search(args);
			foreach( ProcItem item in items ) {
				SQLiteResults rows = dbclient.Query("SELECT * FROM 'processes' WHERE source='{0}' OR target='{0}' OR result='{0}'", item.Id);
				foreach( SQLiteResult row in rows ) {
					Process p = new Process(row);
					list.Add(p);
				}
			}

			return list;
		}

		/// <summary>
		/// Finds recipes related to the specified one.
		/// </summary>
		public static ProcessList Search(Process process) {
			// Finds follow-up processes, meaning those whose source or target is this process's
			// result.
			return Query("SELECT * FROM 'processes' WHERE source='{0}' OR target = '{0}'", process.mResult.Id);
		}

		/// <summary>
		/// Finds the recipes that results in the specified object.
		/// </summary>
		public static ProcessList Search(ProcItem item, bool linkedOnly) {
			string sql = "SELECT * FROM 'processes' WHERE result='{0}'";
			if( linkedOnly )
				sql += string.Format(" AND flags & {0}", (int)ProcessFlags.LinkProcess);
			return Query(sql, item.Id);
		}

		public static ProcessList GetAll() {
			return Query("SELECT * FROM 'processes'");
		}

		/// <summary>
		/// Returns null when no database is open; otherwise returns a list that may be empty, with
		/// one new instance per row.
		/// </summary>
		private static ProcessList Query(string sql, params object[] args) {
            SQLiteDatabase dbclient = DatabaseManager.ProcessDatabase;
            if (dbclient == null) return null;
            
            ProcessList list = new ProcessList();
			SQLiteResults rows = dbclient.Query(sql, args);
			foreach( SQLiteResult row in rows ) {
				Process p = new Process(row);
				list.Add(p);
			}
			return list;
		}

		public static ProcessList FindUnused() {
            SQLiteDatabase dbclient = DatabaseManager.ProcessDatabase;
            if (dbclient == null) return null;

            ProcessList unused = new ProcessList();
			try {
				SQLiteResults rows = dbclient.Query("SELECT * FROM 'processes';");
				foreach( SQLiteResult row in rows ) {
					Process process = new Process(row);
					// A process counts as unused when no other process takes its result as source
					// or target and no tradeskills row lists its id in the processes column.
					// Processes that are still in use are disposed immediately.
					ProcessList links = Search(process);

					SQLiteResult refs = dbclient.QuerySingle("SELECT COUNT(*) FROM 'tradeskills' WHERE IntArray(processes,'{0}') > 0", process.mId);
					if( links.Count == 0 && Convert.ToInt32(refs["COUNT(*)"]) == 0 )
						unused.Add(process);
					else
						process.Dispose();
				}
			}
			catch( Exception ex ) {
				// Any exception is shown in a dialog and the processes collected so far are still
				// returned.
				Zenvodor.Controls.ExceptionDialog.Show(ex);
			}
			return unused;
		}
		#endregion

		public void Calculate(int ql) {
			// The primary item is resolved at the requested ql. If its interpolated QL is lower,
			// ql is lowered to match, and the secondary item is then resolved at the multiplied
			// ql. For example, a request for 200 with a primary capped at 180 sets ql to 180 and
			// resolves the secondary at 144.
			if( Flag.IsSet(mFlags, ProcessFlags.SourceIsPrimary) ) {
				mFinalSource = ItemParser.Interpolate(mSource.GetItemRef(ql));
				if( mFinalSource.QL < ql )
					ql = mFinalSource.QL;
				mFinalTarget = ItemParser.Interpolate(mTarget.GetItemRef(GetMultiplier(ql)));
			}
			else {
				mFinalTarget = ItemParser.Interpolate(mTarget.GetItemRef(ql));
				if( mFinalTarget.QL < ql )
					ql = mFinalTarget.QL;
				mFinalSource = ItemParser.Interpolate(mSource.GetItemRef(GetMultiplier(ql)));
			}
            // Every interpolated item is given the items database and Mmdb handle after
            // interpolation; the result below receives the same handles.
            mFinalSource.Database = Zenvodor.Data.AO.DatabaseManager.ItemsDatabase;
            mFinalSource.Mmdb = DatabaseManager.Mmdb;
            mFinalTarget.Database = Zenvodor.Data.AO.DatabaseManager.ItemsDatabase;
            mFinalTarget.Mmdb = DatabaseManager.Mmdb;

			// The result and every skill use the possibly lowered ql, so they stay consistent with
			// the primary item.
			mFinalResult = ItemParser.Interpolate(mResult.GetItemRef(ql));
            mFinalResult.Database = Zenvodor.Data.AO.DatabaseManager.ItemsDatabase;
            mFinalResult.Mmdb = DatabaseManager.Mmdb;

			foreach( Skill skill in mSkills )
				skill.Calculate(ql);
		}

		private int GetMultiplier(int ql) {
			// Rounds Multiplier times ql upward; for example, 0.8 × 125 = 100 stays 100, and 0.8 ×
			// 101 = 80.8 becomes 81.
			decimal calculate = decimal.Multiply(mMultiplier, ql);
			calculate = decimal.Ceiling(calculate);
			int calculated = decimal.ToInt32(calculate);
			return calculated;
		}

		#region Equals Override and Operators
		public override string ToString() {
			string tooltip = mResult != null ? mResult.ToString() : base.ToString();
			// Any set flag is appended in parentheses after the result's text; with no flags set,
			// only the result's text is shown.
			if( (int)mFlags != 0 )
				tooltip += string.Format(" ({0})", mFlags);
			return tooltip;
		}

		public override int GetHashCode() {
			// Equality and hashing use only mId, so two unsaved processes (both Id 0) compare
			// equal.
			return mId.GetHashCode();
		}

		public bool Equals(Process other) {
			if( other == null )
				return false;

			return mId.Equals(other.mId);
		}

		public override bool Equals(object obj) {
			Process other = obj as Process;
			return (other != null && Equals(other));
		}

		/// <summary>
		/// Reference identity is checked first so that comparing against null never calls Equals on
		/// a null instance.
		/// </summary>
		public static bool operator==(Process item1, Process item2) {
			if( Object.ReferenceEquals(item1, item2) )
				return true;

			if( Object.ReferenceEquals(item1, null) )
				return false;
			if( Object.ReferenceEquals(item2, null) )
				return false;

			return item1.Equals(item2);
		}

		public static bool operator !=(Process item1, Process item2) {
			if( Object.ReferenceEquals(item1, item2) )
				return false;

			if( Object.ReferenceEquals(item1, null) )
				return true;
			if( Object.ReferenceEquals(item2, null) )
				return true;

			return (item1.Equals(item2) == false);
		}
		#endregion

		#region IDisposable
		private bool mDisposed;

		public void Dispose() {
			Dispose(true);
		}

		private void Dispose(bool disposing) {
            // The mDisposed flag makes repeated calls do nothing. The cache entry is removed
            // before the items are disposed.
            if (!mDisposed) {
                DatabaseManager.Processes.Remove(mId);
                if (disposing) {
                    if (mSource != null) mSource.Dispose();
                    if (mTarget != null) mTarget.Dispose();
                    if (mResult != null) mResult.Dispose();
                }

                mDisposed = true;
            }
		}
		#endregion
	}

	[DefaultProperty("Key")]
	public class Skill: IEquatable<Skill>, IComparable<Skill>, IComparable, INotifyPropertyChanged {
		#region Fields and Properties
		/// <summary>
		/// A new skill defaults to Electrical_Engineering with a factor of 1.0, matching the
		/// DefaultValue attributes.
		/// </summary>
		private SkillName mKey = SkillName.Electrical_Engineering;
		private decimal mValue = 1.0M;

		[DefaultValue(SkillName.Electrical_Engineering)]
		[Description("The skill that is required to complete the process.")]
		[Category("Skill")]
		public SkillName Key {
			get { return mKey; }
			set {
				if( mKey != value ) {
					mKey = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Key"));
				}
			}
		}

		[DefaultValue(typeof(decimal), "1.0")]
		[Category("Skill")]
		[Description("The value determines how much skill, in relation to the primary object, is needed to complete the process.")]
		public decimal Value {
			get { return mValue; }
			set {
				if( mValue != value ) {
					mValue = value;
					OnPropertyChanged(new PropertyChangedEventArgs("Value"));
				}
			}
		}

		private int mFinalValue;

		[Browsable(false)]
		public int FinalValue {
			get { return mFinalValue; }
		}
		#endregion

		public Skill() { }
		public Skill(Skill other) {
			mKey = other.Key;
			mValue = other.Value;
		}

		/// <summary>
		/// Calculates the "actual" value of the skill requirement of the specified ql in relation
		/// to its value.
		/// </summary>
		/// <param name="ql">The Q you want to find the value for.</param>
		public void Calculate(int ql) {
			// FinalValue is Value times ql rounded upward; for example, a Value of 4.5 at ql 101
			// gives 454.5, which becomes 455.
			decimal calculate = decimal.Multiply(mValue, ql);
			calculate = decimal.Ceiling(calculate);
			mFinalValue = decimal.ToInt32(calculate);
		}

		public static string GetName(SkillName key) {
			// Turns enum names into display text, so Weapon_Smithing becomes "Weapon Smithing".
			return key.ToString().Replace('_', ' ');
		}

		public static int GetIcon(SkillName key) {
			switch( key ) {
				case SkillName.Mechanical_Engineering: return 16293;
				case SkillName.Electrical_Engineering: return 16231;
				case SkillName.Quantum_Force_field_Technology: return 16244;
				case SkillName.Weapon_Smithing: return 16349;
				case SkillName.Pharmaceutical_Technology: return 16316;
				case SkillName.Nano_Programming: return 16301;
				case SkillName.Computer_Literacy: return 16213;
				case SkillName.Psychology: return 16309;
				case SkillName.Chemistry: return 16210;
				case SkillName.Breaking_and_Entry: return 16205;
				case SkillName.Strength: return 16324;
				case SkillName.Stamina: return 16330;
				case SkillName.Agility: return 16218;
				case SkillName.Intelligence: return 16251;
				case SkillName.Psychic: return 16315;
				case SkillName.Sense: return 16317;
				case SkillName.Tutoring: return 16343;
			}
			// Any key not listed above yields 0.
			return 0;
		}

		#region ToString, Operators, Etc.
		public override string ToString() {
			return GetName(mKey);
		}

		public override int GetHashCode() {
			// Equality and hashing use Key only, so two skills with the same key but different
			// Values compare equal.
			return mKey.GetHashCode();
		}

		public bool Equals(Skill other) {
			if( other == null )
				return false;
			return mKey.Equals(other.mKey);
		}

		public override bool Equals(object obj) {
			Skill other = obj as Skill;
			return (other != null && Equals(other));
		}

		public static bool operator==(Skill skill1, Skill skill2) {
			if( Object.ReferenceEquals(skill1, skill2) )
				return true;

			if( Object.ReferenceEquals(skill1, null) )
				return false;
			if( Object.ReferenceEquals(skill2, null) )
				return false;

			return skill1.Equals(skill2);
		}

		public static bool operator !=(Skill skill1, Skill skill2) {
			if( Object.ReferenceEquals(skill1, skill2) )
				return false;

			if( Object.ReferenceEquals(skill1, null) )
				return true;
			if( Object.ReferenceEquals(skill2, null) )
				return true;

			return (skill1.Equals(skill2) == false);
		}

		public int CompareTo(Skill other) {
			// Ordering is by display name, not by enum value; other must be non-null.
			return GetName(mKey).CompareTo(GetName(other.mKey));
		}

		public int CompareTo(object obj) {
			Skill other = obj as Skill;
			if( other != null )
				return CompareTo(other);

			// Objects that are not a Skill, including null, always compare as -1.
			return -1;
		}
		#endregion

		#region IPropertyChanged Implementation
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e) {
			if( PropertyChanged != null )
				PropertyChanged(this, e);
		}
		#endregion
	}
}
