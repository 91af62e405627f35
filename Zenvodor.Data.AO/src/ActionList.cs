/*
 * Groups requirement lists by integer action key for one owning item, loads and saves them as rows
 * of a requirements table, and renders them as HTML. Reading a missing key through the indexer
 * creates an empty list, and Load relies on this to collect rows by parent. Load and Save both
 * need an owner that has a database.
 */
using System;
using System.Collections.Generic;
using Zenvodor.Utilities;

namespace Zenvodor.Data.AO
{
	public class ActionList : Dictionary<int, RequirementList>, IEquatable<ActionList>
	{
		/// <summary>
		/// Suffix appended to the prefix passed to Load and Save, so a prefix of "items" gives the
		/// table "items_action_reqs".
		/// </summary>
		private static string mTable = "_action_reqs";
		private ItemInfo mOwner;

		public ActionList(ItemInfo owner)
		{
			mOwner = owner;
		}

		public new RequirementList this[int key]
		{
			get
			{
				// Reading never fails: an absent key gets a new empty list bound to the owner, so
				// even a read adds an entry.
				if (!this.ContainsKey(key))
					this.Add(key, new RequirementList(mOwner));
				return base[key];
			}
			set
			{
				if (this.ContainsKey(key))
					base[key] = value;
				else
					this.Add(key, value);
			}
		}

		/// <param name="table"></param>
		public void Load(string table)
		{
			if (mOwner == null)
				throw new DatabaseException("Owner not set.");
			if (mOwner.Database == null)
				throw new DatabaseException("Database not initialized.");

			// Clearing first makes a reload replace the current lists instead of appending to
			// them.
			this.Clear();

			SQLiteResults rows = mOwner.Database.Query("SELECT parent, key, value, operator FROM '{0}' WHERE owner='{1}'", table + ActionList.mTable, mOwner.Id);
			foreach (SQLiteResult row in rows)
			{
				int parent = Convert.ToInt32(row["parent"]);
				Requirement r = new Requirement(row, mOwner);
				// Rows that share a parent end up in one list because the indexer creates that
				// list on first use.
				this[parent].Add(r);
			}
		}

		/// <param name="table"></param>
		public void Save(string table)
		{
			if (mOwner == null)
				throw new DatabaseException("Owner not set.");
			if (mOwner.Database == null)
				throw new DatabaseException("Database not initialized.");

			foreach (KeyValuePair<int, RequirementList> action in this)
			{
				foreach (Requirement req in action.Value)
				{
					var args = new[] {
						new SQLiteArgument("owner", System.Data.DbType.Int32, mOwner.Id),
						new SQLiteArgument("parent", System.Data.DbType.Int32, action.Key),
						new SQLiteArgument("key", System.Data.DbType.Int32, req.Key),
						new SQLiteArgument("value", System.Data.DbType.Int32, req.Value),
						new SQLiteArgument("operator", System.Data.DbType.Int32, req.Operator)
					};
					// One Update runs per requirement, so an action with an empty list writes
					// nothing.
					mOwner.Database.Update(table + ActionList.mTable, args);
				}
			}
		}

		public string ToHtml(bool raw)
		{
			if (this.Count <= 0)
				return null;

			string result = string.Empty;
			string reqs;
			foreach (KeyValuePair<int, RequirementList> action in this)
			{
				// Empty lists, such as those left by a read through the indexer, are skipped, and
				// null is returned when no action yields markup.
				if (action.Value.Count > 0)
				{
					reqs = action.Value.ToHtml(raw);
					if (!string.IsNullOrEmpty(reqs))
						result += string.Format("<div class='normal indent'>{0}<br>{1}</div><br>",
							ItemFormatter.GetAction(action.Key), reqs);
				}
			}

			if (!string.IsNullOrEmpty(result))
				return "<div class='header'>Requirements:<br>" + result + "</div>";
			else
				return null;
		}

		public bool Equals(ActionList other)
		{
			if (other == null) return false;
			return new DictionaryComparer<int, RequirementList>(null).Equals(this, other);
		}
	}
}
