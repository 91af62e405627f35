/*
 * Keeps the shared handles for AOCrafter's own SQLite process database, the Mmdb text resource and
 * three id-keyed caches, and rebuilds the game items database from the installed game files.
 * UpdateIfOutdated decides whether a rebuild is needed and asks the user. UpdateItems then writes
 * every wanted item, nano and icon into a temporary file inside one transaction and swaps that
 * file in for AO.DatabaseManager's database. In partial mode CheckReferences and CheckRequirements
 * add newly referenced ids to the work lists while extraction runs, so the extraction passes
 * repeat until no new ids appear. ProcessList and ProcItem store their id lists as packed int
 * blobs, and ProcItem instances register in and leave the shared Items cache.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Zenvodor.Data.AO;
using Zenvodor.Utilities;
using Zenvodor.Controls;
using AO = Zenvodor.Data.AO;


namespace AOCrafter.Core
{
    public static class DatabaseManager
    {
        /// <summary>
        /// Replaced by each OpenMmdb call. Until OpenMmdb runs, this holds a default-constructed
        /// instance.
        /// </summary>
        private static Mmdb mMmdb = new Mmdb();
        private static SQLiteDatabase mProcessDatabase = new SQLiteDatabase();
        /// <summary>
        /// Caches keyed by record id. The ProcItem row constructor and ProcItem.Save add entries,
        /// and ProcItem.Dispose removes them.
        /// </summary>
        private static Cache<ProcItem> mItems = new Cache<ProcItem>();
        private static Cache<Process> mProcesses = new Cache<Process>();
        private static Cache<Tradeskill> mTradeskills = new Cache<Tradeskill>();

        /// <summary>
        /// Combined with DataPath in FullPath. UpdateIfOutdated compares this file's write time
        /// against the items database.
        /// </summary>
        private const string mFileName = "AOCrafter.db3";
        private static string mDataPath;

        public static string DataPath
        {
            get { return mDataPath; }
            set { 
                mDataPath = value;
                // The value is also handed to AO.DatabaseManager.DataPath, so both managers are
                // given the same directory for their files.
                AO.DatabaseManager.DataPath = value;
            }
        }

        internal static string FullPath
        {
            get
            {
                // With no data path the bare file name is returned, and .NET resolves a relative
                // name against the current working directory.
                if (string.IsNullOrEmpty(mDataPath)) return mFileName;

                return System.IO.Path.Combine(mDataPath, mFileName);
            }
        }

        public static Mmdb Mmdb
        {
            get { return mMmdb; }
        }

        internal static string MmdbFile
        {
            get
            {
                // This is the local copy of the text resource. UpdateItems copies the game's
                // text.mdb here, and OpenMmdb prefers it when it exists.
                string file = "text.mdb";

                if (!string.IsNullOrEmpty(mDataPath))
                    file = System.IO.Path.Combine(mDataPath, file);

                return file;
            }
        }

        public static SQLiteDatabase ProcessDatabase
        {
            get { return mProcessDatabase; }
        }

        internal static Cache<ProcItem> Items
        {
            get { return mItems; }
        }

        internal static Cache<Process> Processes
        {
            get { return mProcesses; }
        }

        internal static Cache<Tradeskill> Tradeskills
        {
            get { return mTradeskills; }
        }

        /// <summary>
        /// This function opens the process and item database.
        /// </summary>
        public static void Open()
        {
            // initialize tables
            AO.DatabaseManager.Open();

            // AO.DatabaseManager is opened first, then the process database. The SQLInit resource
            // script runs against it on every Open call, not only when the file is new.
            mProcessDatabase.Open(FullPath);
            mProcessDatabase.NonQuery(Properties.Resources.SQLInit);
        }

        /// <summary>
        /// This function opens the Anarchy Online resource database.
        /// </summary>
        /// <param name="path">directory where the resource database is located</param>
        public static void OpenMmdb(string path)
        {
            // A local text.mdb under DataPath wins. Otherwise the caller's path goes straight to
            // Mmdb.Open.
            if (File.Exists(MmdbFile))
                mMmdb = Mmdb.Open(MmdbFile);
            else
                mMmdb = Mmdb.Open(path);
        }

        /// <summary>
        /// This function closes the databases.
        /// </summary>
        public static void Close()
        {
            AO.DatabaseManager.Close();
            if (mProcessDatabase != null) mProcessDatabase.Close();
        }
        
        /// <summary>
        /// refresh sets how many records are processed between progress-bar updates. With ripAll it
        /// is 1000, so items update every 1000 records, nanos every 500 (refresh / 2) and icons
        /// every 200 (refresh / 5). With the default 1, the integer divisions give 0, so every
        /// record updates the bar.
        /// </summary>
        public static void UpdateIfOutdated(string path, bool ripAll)
        {
            string message;
            // This first check compares against the game installation at path. A second check
            // follows only when that one reports up to date and the stored "type" row reads
            // "partial".
            bool outdated = AO.DatabaseManager.IsDbOutdated(path, out message);
            int refresh = 1;
            
            if (ripAll)
            {
                refresh = 1000;
            }
            else if (!outdated && 
                     AO.DatabaseManager.ItemsDatabase.GetValue("type", AO.DatabaseManager.FullPath) == "partial")
            {
                // This call replaces the message from the first check. It reports outdated when
                // the items file is missing or the process database was written after it.
                outdated = IsDbOutdated(out message);
            }

            if (outdated)
            {
                // Yes rebuilds, No keeps the current items database, and Cancel exits the
                // application.
                DialogResult result = MessageBox.Show(message, "AOCrafter.Net",
                   MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (result == DialogResult.Cancel)
                {
                    Application.Exit();
                    return;
                }

                if (result == DialogResult.Yes)
                {
                    // Open must run before UpdateItems, because the partial extraction queries
                    // ProcessDatabase for the item ids it needs.
                    Open();
                    UpdateItems(path, refresh, ripAll);
                }
            }
        }

        /// <summary>
        /// Only file existence and last-write times are compared here; the contents are not read.
        /// Example: editing recipes touches AOCrafter.db3 after the last extraction, so its later
        /// UTC write time makes this return true.
        /// </summary>
        public static bool IsDbOutdated(out string message)
        {
            // get settings item database
            FileInfo itemsDb = new FileInfo(AO.DatabaseManager.FullPath);
            if (!itemsDb.Exists)
            {
                message = "Your items database is missing. Would you like to create it now?";
                return true;
            }

            // get process database
            FileInfo processDb = new FileInfo(FullPath);
            if (!processDb.Exists)
                Log.Fatal("Failed to locate process database at {0}!", processDb.FullName);

            // compare dates and set output message data
            if (processDb.LastWriteTimeUtc > itemsDb.LastWriteTimeUtc)
            {
                message = string.Format("Your items database is out of date. Would you like to update it now?");
                return true;
            }
            else
            {
                message = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// Extracts all game database items that are referenced in the process database.
        /// </summary>
        public static void UpdateItems(string path, int refresh, bool all)
        {
            // Measures the whole rebuild for the "Finished!" text on the last progress task.
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            var progForm = new ProgressListForm();
            progForm.CanBeCancelled = true;
            progForm.AutoCloseDelay = 5;
            progForm.ManualFinish = true;
            progForm.Show();

            Database db = null;
            // The new database is built under this temporary name and only renamed over
            // AO.DatabaseManager.FullPath after a successful commit. A cancel or failure therefore
            // leaves the existing items database untouched.
            string tempdb = "tempdb.db3";

            if (!string.IsNullOrEmpty(mDataPath))
                tempdb = System.IO.Path.Combine(mDataPath, tempdb);

            try
            {
                progForm.Status = "Preparing database...";
                // The third arguments of the tasks on this form add up to 100 (1 + 80 + 10 + 8 +
                // 1).
                var progTask = progForm.AddTask("Creating new database...", 3, 1.0, false);
                // DoEvents lets the form repaint and handle its Cancel button. Each call is
                // followed by a Cancelled check that aborts through OperationCanceledException.
                System.Windows.Forms.Application.DoEvents(); // 1 step

                if (progForm.Cancelled)
                    throw new OperationCanceledException();

                db = new Database(tempdb);
                db.Open(); // 1 step
                // All inserts into the temporary database share this one transaction, committed
                // only in the finishing stage.
                db.StartTransaction();

                progTask.Value += 1;
                progTask.Text = "Initializing database...";
                System.Windows.Forms.Application.DoEvents(); // 1 step

                if (progForm.Cancelled)
                    throw new OperationCanceledException();

                var resourceDb = new ResourceDatabase(path); // 4 steps
                progTask.Value += 1;
                progTask.Text = "Preparing extraction...";

                List<int> itemIds = new List<int>();
                List<int> nanoIds = new List<int>();
                List<int> iconIds = new List<int>();

                // Full mode takes every record id of each type from the game files. Partial mode
                // takes only the item ids stored in the process database's items blobs, plus one
                // icon per SkillName value. Its nano list starts empty and is filled only by
                // references.
                if (all)
                {
                    itemIds.AddRange(resourceDb.GetRecordIds(ResourceType.Item));
                    nanoIds.AddRange(resourceDb.GetRecordIds(ResourceType.Nano));
                    iconIds.AddRange(resourceDb.GetRecordIds(ResourceType.Icon));
                }
                else
                {
                    var results = ProcessDatabase.Query("SELECT items FROM 'items';");
                    foreach (var row in results)
                        itemIds.AddRange(IntArray.FromByteArray((byte[])row["items"]));

                    foreach (SkillName skill in Enum.GetValues(typeof(SkillName)))
                        iconIds.Add(Skill.GetIcon(skill));
                }

                // These maximums are starting counts. In partial mode they grow as references add
                // ids.
                var progItems = progForm.AddTask("Items extracted", itemIds.Count, 80.0);
                var progNanos = progForm.AddTask("Nanos extracted", nanoIds.Count, 10.0);
                var progIcons = progForm.AddTask("Icons extracted", iconIds.Count, 8.0);

                progTask.Finish();
                System.Windows.Forms.Application.DoEvents(); // 4 steps

                if (progForm.Cancelled)
                    throw new OperationCanceledException();

                // count holds the records handled since the last progress update for the current
                // list.
                int count = 0;
                bool hasMore = true;

                progForm.Status = "Extracting data from the Database";
                // Extra passes are needed because a later list can add ids to an earlier one. For
                // example, a nano whose requirement names an item appends that item id after the
                // item loop has finished, and the next pass picks it up.
                while (hasMore)
                {
                    count = 0;
                    System.Windows.Forms.Application.DoEvents(); // COUNT steps

                    if (progForm.Cancelled)
                        throw new OperationCanceledException();

                    // progItems.Value doubles as the resume index. It must equal the number of ids
                    // already handled, which the flushes at this loop's batch update and after the
                    // loop keep true.
                    for (int i = progItems.Value; i < itemIds.Count; i++)
                    {
                        try
                        {
                            // A KeyNotFoundException means the game files hold no record for this
                            // id. The id is skipped but still counted, so the loop keeps moving
                            // forward.
                            byte[] itemData = resourceDb.GetRecordData(ResourceType.Item, itemIds[i]);
                            ItemInfo info = ItemParser.Parse(itemData);
                            info.Id = itemIds[i];
                            info.Save(db, false);

                            if (!all)
                            {
                                // Icons are collected from records only in partial mode, because
                                // full mode already listed every icon id.
                                if ((info.Icon > 0) && (!iconIds.Contains(info.Icon)))
                                {
                                    iconIds.Add(info.Icon);
                                    progIcons.Maximum += 1;
                                }

                                // CheckReferences may append to itemIds while this loop runs. The
                                // loop condition reads itemIds.Count on each iteration, so those
                                // new ids are handled in this same pass.
                                CheckReferences(info, ref itemIds, ref nanoIds);
                                progItems.Maximum = itemIds.Count;
                                progNanos.Maximum = nanoIds.Count;
                            }
                        }
                        catch (KeyNotFoundException) // no data
                        {
                        }

                        System.Windows.Forms.Application.DoEvents();

                        if (progForm.Cancelled)
                            throw new OperationCanceledException();

                        count++;
                        if (count >= refresh)
                        {
                            progItems.Value += count;
                            count = 0;
                        }
                    }
                    // Flushes the remaining partial batch so that Value equals itemIds.Count
                    // before the next stage starts.
                    progItems.Value += count;

                    System.Windows.Forms.Application.DoEvents(); // COUNT steps

                    if (progForm.Cancelled)
                        throw new OperationCanceledException();

                    count = 0;
                    System.Windows.Forms.Application.DoEvents(); // COUNT steps

                    if (progForm.Cancelled)
                        throw new OperationCanceledException();

                    for (int i = progNanos.Value; i < nanoIds.Count; i++)
                    {
                        try
                        {
                            byte[] nanoData = resourceDb.GetRecordData(ResourceType.Nano, nanoIds[i]);
                            ItemInfo info = ItemParser.Parse(nanoData);
                            info.Id = nanoIds[i];
                            // Nano records go through the same item parser, so their type is set
                            // explicitly before saving.
                            info.Type = ItemType.Nano; // set proper type
                            info.Save(db, false);

                            if (!all)
                            {
                                if ((info.Icon > 0) && (!iconIds.Contains(info.Icon)))
                                {
                                    iconIds.Add(info.Icon);
                                    progIcons.Maximum += 1;
                                }
                                CheckReferences(info, ref itemIds, ref nanoIds);
                                progItems.Maximum = itemIds.Count;
                                progNanos.Maximum = nanoIds.Count;
                            }
                        }
                        catch (KeyNotFoundException) // no data
                        {
                        }

                        System.Windows.Forms.Application.DoEvents(); // 1 step

                        if (progForm.Cancelled)
                            throw new OperationCanceledException();

                        count++;
                        // Uses integer division: with refresh 1000, nano progress updates every
                        // 500 records; with refresh 1, refresh / 2 is 0, so every nano updates it.
                        if (count >= refresh / 2)
                        {
                            progNanos.Value += count;
                            count = 0;
                        }
                    }
                    progNanos.Value += count;

                    System.Windows.Forms.Application.DoEvents(); // COUNT steps

                    if (progForm.Cancelled)
                        throw new OperationCanceledException();

                    count = 0;
                    System.Windows.Forms.Application.DoEvents(); // COUNT steps

                    if (progForm.Cancelled)
                        throw new OperationCanceledException();

                    // Icons carry no references, so this loop never adds to any list. Only the
                    // item and nano loops can extend the work.
                    for (int i = progIcons.Value; i < iconIds.Count; i++)
                    {
                        try
                        {
                            byte[] iconData = resourceDb.GetRecordData(ResourceType.Icon, iconIds[i]);
                            Icon.Save(iconIds[i], iconData, db);
                        }
                        catch (KeyNotFoundException) // no data
                        {
                        }

                        System.Windows.Forms.Application.DoEvents();

                        if (progForm.Cancelled)
                            throw new OperationCanceledException();

                        count++;
                        // With refresh 1000 the icon bar updates every 200 records. With refresh 1
                        // the threshold is 0, so every icon updates it.
                        if (count >= refresh / 5)
                        {
                            progIcons.Value += count;
                            count = 0;
                        }
                    }
                    progIcons.Value += count;

                    System.Windows.Forms.Application.DoEvents(); // COUNT steps

                    if (progForm.Cancelled)
                        throw new OperationCanceledException();

                    // Another pass runs while any list has ids beyond its Value. In full mode the
                    // maximums never change, so one pass ends the loop.
                    hasMore = false;

                    if (progItems.Value < progItems.Maximum)
                        hasMore = true;
                    else if (progNanos.Value < progNanos.Maximum)
                        hasMore = true;
                    else if (progIcons.Value < progIcons.Maximum)
                        hasMore = true;
                }
               
                progItems.Finish();
                progNanos.Finish();
                progIcons.Finish();

                SQLiteDatabase oldDb;
                string name;

                // wrap up and prepare for swap
                progForm.Status = "Cleaning up...";
                progTask = progForm.AddTask("Finalizing...", 4, 1.0, false);
                System.Windows.Forms.Application.DoEvents(); // 4 steps

                // These localdb key/value rows record the game version, the source path and the
                // "type" value that UpdateIfOutdated reads back through ItemsDatabase.GetValue.
                var version = AO.DatabaseManager.GetVersion(path);
                db.Insert("localdb", // 1 step
                    new string[] { "version", version });

                db.Insert("localdb", // 1 step
                    new string[] { "path", path });

                db.Insert("localdb", // 1 step
                    new string[] { "type", "partial" });

                System.Windows.Forms.Application.DoEvents(); // 1 step

                if (progForm.Cancelled)
                    throw new OperationCanceledException();

                // After the commit a cancel at the next check can still happen. It takes the catch
                // path, which deletes the committed temporary file.
                db.CommitTransaction();

                progTask.Value += 1;
                progTask.Text = "Replacing old database...";
                System.Windows.Forms.Application.DoEvents(); // 1 steps

                if (progForm.Cancelled)
                    throw new OperationCanceledException();

                // This is the last point where cancelling can take effect. The swap below closes
                // the live items database, and no cancel check follows it.
                progForm.CanBeCancelled = false;

                // swap the databases
                name = AO.DatabaseManager.FullPath;
                // Both the old items database and the temporary one are closed, so neither file is
                // held open while it is deleted and moved.
                oldDb = AO.DatabaseManager.ItemsDatabase;
                if (oldDb.IsLoaded) oldDb.Close();
                db.Close();

                // remove old file and rename new file
                if (File.Exists(name)) File.Delete(name);
                // File.Move throws when the destination exists, which is why the old file is
                // deleted first.
                File.Move(tempdb, name);

                // copy new text.mdb if it exists
                name = Zenvodor.Utilities.Path.Combine(path, "cd_image", "text", "text.mdb");
                if (File.Exists(name))
                {
                    if (File.Exists(MmdbFile)) File.Delete(MmdbFile);
                    File.Copy(name, MmdbFile);
                }

                // Runs after the copy, so OpenMmdb finds and opens the fresh local text.mdb.
                OpenMmdb(path);

                progTask.Value += 1;
                progTask.Text = "Reinitializing database...";
                System.Windows.Forms.Application.DoEvents(); // 1 steps

                // Reopens AO.DatabaseManager, which now refers to the renamed new file.
                AO.DatabaseManager.Open();

                stopWatch.Stop();
                name = "Finished! (In ";

                // The seconds are rounded using the millisecond part before the parts are read.
                // For 2 min 14.6 s the message reads "2 Minutes and 15 Seconds", and a 59.6 s
                // remainder carries into the next minute.
                TimeSpan elapsed = stopWatch.Elapsed;
                if (elapsed.Milliseconds > 500)
                    elapsed += TimeSpan.FromSeconds(1);

                // TimeSpan.Hours is the hour part within a day, so whole days are not shown in the
                // message.
                if (elapsed.Hours > 0)
                    name += elapsed.Hours + " Hours, ";

                name += String.Format("{0} Minutes and {1} Seconds.",
                    elapsed.Minutes, elapsed.Seconds);
                
                progTask.Text = name;

                progTask.Finish();
            }
            catch (OperationCanceledException)
            {
                // Every cancel check sits before the swap closes the items database, so this path
                // deletes the temporary file without reopening anything.
                stopWatch.Stop();

                // cancel operation: drop db
                if (db != null)
                {
                    db.Close();
                    File.Delete(db.FileName);
                }
            }
            catch (Exception)
            {
                // Any other failure drops the temporary database too, which rolls its transaction
                // back and releases the file, opens the items database again when the swap had
                // closed it, and finishes the form before passing on.
                if (db != null)
                {
                    db.Close();
                    File.Delete(db.FileName);
                }
                if (!AO.DatabaseManager.ItemsDatabase.IsLoaded)
                    AO.DatabaseManager.Open();
                progForm.Finish();
                throw;
            }

            // This runs after both success and cancel.
            progForm.Finish();
        }

        /// <summary>
        /// Walks the item's action requirement lists, then each event function. The first argument
        /// of each nano-casting function is taken as a nano id, and every function's own
        /// requirements are scanned too. The lists are changed in place, and ids of zero or less or
        /// already listed are skipped. Each duplicate check is a linear Contains over the list.
        /// </summary>
        private static void CheckReferences(ItemInfo item, ref List<int> items, ref List<int> nanos)
        {
            foreach (RequirementList reqs in item.Actions.Values)
                CheckRequirements(reqs, ref items, ref nanos);

            foreach (FunctionList functionList in item.Events.Values)
            {
                foreach (List<Function> funcs in functionList.Values)
                {
                    foreach (Function func in funcs)
                    {
                        switch ((FunctionKey)func.Key)
                        {
                            case FunctionKey.Cast_Nano:
                            case FunctionKey.Team_Cast_Nano:
                            case FunctionKey.Area_Cast_Nano:
                            case FunctionKey.Cast_Stun_Nano:
                            case FunctionKey.Upload_Nano:
                            case FunctionKey.Cast_Nano_If_Possible:
                            case FunctionKey.Remove_Nano:
                                int nanoId = Convert.ToInt32(func.Arguments[0]);
                                if ((nanoId > 0) && (!nanos.Contains(nanoId)))
                                    nanos.Add(nanoId);
                                break;
                        }

                        CheckRequirements(func.Requirements, ref items, ref nanos);
                    }
                }
            }
        }

        /// <summary>
        /// Item-possession operators add req.Value to the item list. Formula, running-nano and perk
        /// operators add it to the nano list. Other operators are ignored. Example: HasItem with
        /// Value 4711 appends 4711 to items unless it is already there.
        /// </summary>
        private static void CheckRequirements(RequirementList reqs, ref List<int> items, ref List<int> nanos)
        {
            foreach (Requirement req in reqs)
            {
                switch ((OperatorKey)req.Operator)
                {
                    case OperatorKey.HasItem:
                    case OperatorKey.HasNotItem:
                    case OperatorKey.HasWornItem:
                    case OperatorKey.HasNotWornItem:
                    case OperatorKey.HasWieldedItem:
                    case OperatorKey.HasNotWieldedItem:
                        int itemId = Convert.ToInt32(req.Value);
                        if ((itemId > 0) && (!items.Contains(itemId)))
                            items.Add(itemId);
                        break;
                    case OperatorKey.HasFormula:
                    case OperatorKey.HasNotFormula:
                    case OperatorKey.HasRunningNano:
                    case OperatorKey.HasPerk:
                        int nanoId = Convert.ToInt32(req.Value);
                        if ((nanoId > 0) && (!nanos.Contains(nanoId)))
                            nanos.Add(nanoId);
                        break;
                }
            }
        }

        /// <summary>
        /// Opens db only when it is not loaded and its file exists, and closes it afterwards only
        /// in that case, so a database that was already open stays open. Single quotes in key are
        /// doubled before formatting, so a key o'k becomes 'o''k' in the SQL. Returns an empty
        /// string when no row matches.
        /// </summary>
        public static string GetValue(string key, SQLiteDatabase db)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("key cannot be empty!");
            if (db == null) throw new ArgumentNullException("db");

            bool open = false;
            if (!db.IsLoaded && File.Exists(db.FileName))
            {
                db.Open();
                open = true;
            }

            SQLiteResult result = db.QuerySingle("SELECT value FROM 'localdb' WHERE key='{0}'", key.Replace("'", "''"));

            if (open) db.Close();

            if (result.Count > 0)
                return Convert.ToString(result["value"]);
            return string.Empty;
        }

        /// <summary>
        /// Returns labelled counts in a fixed order: tradeskills, tradeskills whose processes blob
        /// is four bytes or fewer, processes, unused processes, items and unused items. Each unused
        /// row is added only when its FindUnused call returns a list.
        /// </summary>
        public static List<DatabaseStatistics> Statistics()
        {
            SQLiteDatabase db = DatabaseManager.ProcessDatabase;
            if (db == null) return null;
            
            List<DatabaseStatistics> output = new List<DatabaseStatistics>();

            SQLiteResult total = db.QuerySingle("SELECT COUNT(*) FROM 'tradeskills';");
            output.Add(new DatabaseStatistics("Tradeskills", Convert.ToInt32(total["COUNT(*)"])));

            total = db.QuerySingle("SELECT COUNT(*) FROM 'tradeskills' WHERE LENGTH(`processes`) <= 4;");
            output.Add(new DatabaseStatistics("-- empty --", Convert.ToInt32(total["COUNT(*)"])));

            total = db.QuerySingle("SELECT COUNT(*) FROM 'processes';");
            output.Add(new DatabaseStatistics("Processes", Convert.ToInt32(total["COUNT(*)"])));

            ProcessList list = Process.FindUnused();

            if (list != null)
                output.Add(new DatabaseStatistics("-- unused --", list.Count));

            total = db.QuerySingle("SELECT COUNT(*) FROM 'items';");
            output.Add(new DatabaseStatistics("Items", Convert.ToInt32(total["COUNT(*)"])));

            ItemList items = ProcItem.FindUnused();

            if (items != null)
                output.Add(new DatabaseStatistics("-- unused --", items.Count));

            return output;
        }
    }    

    public class ProcessList : List<Process>
    {
        /// <summary>
        /// This method hides List&lt;Process&gt;.Add rather than overriding it. Calls through a
        /// List&lt;Process&gt; reference, AddRange or Insert bypass the duplicate check, which uses
        /// Process equality.
        /// </summary>
        public void Add(Process process)
        {
            if (!Contains(process))
                base.Add(process);
        }

        public byte[] ToByteArray()
        {
            var ids = new List<int>();

            foreach (Process process in this)
                ids.Add(process.Id);

            return IntArray.ToByteArray(ids.ToArray());
        }

        /// <summary>
        /// Ids whose Process.Load returns null are dropped, so the list can be shorter than the
        /// stored array. Loaded processes also pass through the duplicate-skipping Add.
        /// </summary>
        public static ProcessList FromByteArray(byte[] array)
        {
            var list = new ProcessList();
            int[] ids = IntArray.FromByteArray(array);
            Process proc;

            foreach (int id in ids)
            {
                proc = Process.Load(id);
                if (proc != null)
                    list.Add(proc);
            }

            return list;
        }
    }

    public class ProcItem : Core.ICrafterData, IEquatable<ProcItem>, IDisposable
    {
        private bool mDisposed = false;
        /// <summary>
        /// An id of -1 marks an instance not yet saved. Save treats any id below 1 as new.
        /// </summary>
        private int mId = -1;
        private AOItemList mItems = new AOItemList();
        /// <summary>
        /// -1 means no QL has been seen yet. UpdateQLs replaces it with the first item's QL.
        /// </summary>
        private int mLowQL = -1;
        private int mHighQL = -1;

        public ProcItem()
        {
            // An instance built here is not cached. It enters DatabaseManager.Items only when Save
            // inserts it and gets an id.
            mItems.ListChanged += OnItemsChanged;
        }

        /// <summary>
        /// Loading from a row registers the instance in the shared cache under its id. Like the
        /// other constructor it follows ListChanged, so QLs are computed again on each change.
        /// </summary>
        public ProcItem(Zenvodor.Data.AO.SQLiteResult row)
        {
            mId = Convert.ToInt32(row["_id"]);
            mItems = AOItemList.FromByteArray((byte[])row["items"]);
            mItems.ListChanged += OnItemsChanged;
            // Computes the QL range once at load time. Later list changes recompute it through
            // OnItemsChanged.
            UpdateQLs();
            DatabaseManager.Items.Add(mId, this);
        }

        public int Id
        {
            get { return mId; }
        }

        public AOItemList Items
        {
            get { return mItems; }
        }

        public int LowQL
        {
            get { return mLowQL; }
        }

        public int HighQL
        {
            get { return mHighQL; }
        }

        public bool StaticQL
        {
            // This is also true for an instance with no items, where both values stay -1.
            get { return (mLowQL == mHighQL); }
        }

        /// <summary>
        /// Checks the shared cache first. On a cache miss the row constructor both builds the
        /// instance and registers it in the cache.
        /// </summary>
        public static ProcItem Load(int id)
        {
            if (DatabaseManager.Items.Contains(id))
                return DatabaseManager.Items[id];

            SQLiteDatabase db = DatabaseManager.ProcessDatabase;
            if (db == null) return null;

            SQLiteResult result = db.QuerySingle("SELECT * FROM 'items' WHERE _id='{0}' LIMIT 1", id);
            if (result.Count > 0)
                return new ProcItem(result);

            return null;
        }

        public void Save()
        {
            SQLiteDatabase db = DatabaseManager.ProcessDatabase;
            if (db == null) return;
                
            List<SQLiteArgument> args = new List<SQLiteArgument>();
            args.Add(new SQLiteArgument("items", DbType.Binary, mItems.ToByteArray()));

            // On insert, the new row id from db.Insert becomes the instance id and the object is
            // cached under it. On update, _id is placed ahead of the items argument.
            if (mId < 1)
            {
                // add parameters
                mId = db.Insert("items", args.ToArray());
                DatabaseManager.Items.Add(mId, this);
            }
            else
            {
                args.Insert(0, new SQLiteArgument("_id", DbType.Int32, mId));
                db.Update("items", args.ToArray());
            }
        }

        public void Delete()
        {
            // Only saved rows (id above 0) are deleted from the table. Dispose always follows,
            // removing the cache entry and disposing the contained items.
            if (mId > 0)
            {
                SQLiteDatabase db = DatabaseManager.ProcessDatabase;
                if (db == null) return;
                    
                db.NonQuery("DELETE FROM 'items' WHERE _id='{0}';", mId);
            }
            Dispose();
        }

        /// <summary>
        /// Runs the game item search, then finds every process item whose blob contains each hit's
        /// id through the IntArray SQL function. Rows that turn up for several hits are added once,
        /// through ItemList.Contains.
        /// </summary>
        public static ItemList Search(string[] args)
        {
            SQLiteDatabase db = DatabaseManager.ProcessDatabase;
            if (db == null) return null;
                
            List<Item> itemList = Item.Search(args);
            ItemList results = new ItemList();

            foreach (Item item in itemList)
            {
                SQLiteResults table = db.Query("SELECT * FROM 'items' WHERE IntArray(items,'{0}') > 0;", item.Id);
                foreach (SQLiteResult result in table)
                {
                    ProcItem pitem = new ProcItem(result);
                    if (!results.Contains(pitem))
                        results.Add(pitem);
                }
            }
            return results;
        }

        public static ItemList GetAll()
        {
            SQLiteDatabase db = DatabaseManager.ProcessDatabase;
            if (db == null) return null;
                
            ItemList items = new ItemList();

            SQLiteResults results = db.Query("SELECT * FROM 'items';");
            foreach (SQLiteResult result in results)
            {
                items.Add(new ProcItem(result));
            }
            return items;
        }

        /// <summary>
        /// Runs one COUNT query per stored item, looking for processes that use it as source,
        /// target or result. Any exception is shown in a dialog, and the items collected so far are
        /// still returned.
        /// </summary>
        public static ItemList FindUnused()
        {
            SQLiteDatabase db = DatabaseManager.ProcessDatabase;
            if (db == null) return null;
                
            ItemList items = new ItemList();

            try
            {
                SQLiteResults results = db.Query("SELECT _id FROM 'items';");

                foreach (SQLiteResult result in results)
                {
                    int id = Convert.ToInt32(result["_id"]);

                    SQLiteResult row = db.QuerySingle(
                       "SELECT COUNT(*) FROM 'processes' WHERE source = {0} OR target = {0} OR result = {0}", id);

                    if (Convert.ToInt32(row["COUNT(*)"]) == 0)
                        items.Add(ProcItem.Load(id));
                }
            }
            catch (Exception ex)
            {
                ExceptionDialog.Show(ex);
            }

            return items;
        }

        protected virtual void OnItemsChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            UpdateQLs();
        }

        /// <summary>
        /// Widens the range from the current values rather than starting over. Example: items with
        /// QL 50 and 120 give LowQL 50 and HighQL 120.
        /// </summary>
        private void UpdateQLs()
        {
            foreach (Item item in mItems)
            {
                if ((mLowQL == -1) || (mLowQL > item.QL)) mLowQL = item.QL;
                if ((mHighQL == -1) || (mHighQL < item.QL)) mHighQL = item.QL;
            }
        }

        /// <summary>
        /// AOItemList.GetItemRef fills in the reference for the requested QL. Null is returned when
        /// it reports no match.
        /// </summary>
        public ItemRef GetItemRef(int ql)
        {
            var info = new ItemRef();
            info.QL = ql;

            if (mItems.GetItemRef(ref info))
                return info;

            return null;
        }

        public override string ToString()
        {
            // find lowest item
            ItemRef lowest = GetItemRef(100);

            if (lowest != null)
            {
                ItemInfo itm = ItemParser.Interpolate(lowest);
                return itm.Name;
            }

            return base.ToString();
        }

        #region IEquatable
        /// <summary>
        /// Hashing and equality use only the id. Two unsaved instances both have id -1 and so
        /// compare equal.
        /// </summary>
        public override int GetHashCode()
        {
            return mId.GetHashCode();
        }

        public bool Equals(ProcItem other)
        {
            if ((object)other == null) return false;
            return mId.Equals(other.mId);
        }

        public override bool Equals(object obj)
        {
            ProcItem other = obj as ProcItem;
            return (other != null) && Equals(other);
        }

        public static bool operator ==(ProcItem item1, ProcItem item2)
        {
            // The ReferenceEquals checks avoid calling == recursively on null operands. Two nulls
            // are equal, and one null is unequal to anything.
            if (object.ReferenceEquals(item1, item2)) return true;
            if (object.ReferenceEquals(item1, null)) return false;
            if (object.ReferenceEquals(item2, null)) return false;
            return item1.Equals(item2);
        }

        public static bool operator !=(ProcItem item1, ProcItem item2)
        {
            if (object.ReferenceEquals(item1, item2)) return false;
            if (object.ReferenceEquals(item1, null)) return true;
            if (object.ReferenceEquals(item2, null)) return true;
            return !item1.Equals(item2);
        }
        #endregion

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// mDisposed makes repeated calls do nothing. The cache entry is removed even when
        /// disposing is false, while the contained items are disposed only when it is true.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                DatabaseManager.Items.Remove(mId);

                if (disposing)
                {
                    foreach (Item item in mItems)
                        item.Dispose();
                }

                mDisposed = true;
            }
        }


        #endregion
    }
}
