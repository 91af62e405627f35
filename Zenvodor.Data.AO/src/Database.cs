/*
 * Builds a new local SQLite database from a game resource database and swaps it in for the current
 * file. Extract parses each selected kind of record and saves it into a temporary database inside
 * one transaction, raising events and driving a progress form as it goes. On success it closes
 * this database, replaces its file with the temporary one and reopens it. Four caches hold items,
 * nanos, perks and icons, and Close clears all of them. GetValue reads one key from the localdb
 * table, opening and closing the file itself when no connection is loaded.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

using Zenvodor.Utilities;
using Zenvodor.Controls;
using Zenvodor.Data.AO.Properties;

namespace Zenvodor.Data.AO
{
    // Database for items, nanos, and perks
    public class Database : SQLiteDatabase
    {
        /// <summary>
        /// Exposed through the internal properties below; during Extract only the temporary
        /// database's Perks cache is filled.
        /// </summary>
        private Cache<Item> mItems = new Cache<Item>();
        private Cache<Nano> mNanos = new Cache<Nano>();
        private Cache<Perk> mPerks = new Cache<Perk>();
        private Cache<Icon> mIcons = new Cache<Icon>();
        #region Constructors
        public Database()
        { }

        /// <summary>
        /// The file name is handed to the base class; Open() with no argument then uses it.
        /// </summary>
        public Database(string fileName)
            : base(fileName)
        { }
        #endregion

        #region Properties
        internal Cache<Item> Items
        {
            get { return mItems; }
        }

        internal Cache<Nano> Nanos
        {
            get { return mNanos; }
        }

        internal Cache<Perk> Perks
        {
            get { return mPerks; }
        }

        internal Cache<Icon> Icons
        {
            get { return mIcons; }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised once the temporary database has been opened and its setup script run, before the
        /// transaction starts.
        /// </summary>
        public event EventHandler<DatabaseEventArgs> DatabaseCreated;

        /// <summary>
        /// Raised just before the temporary database is closed, whether Extract succeeds, is
        /// cancelled or fails.
        /// </summary>
        public event EventHandler<DatabaseEventArgs> DatabaseClosing;

        /// <summary>
        /// Raised once for each saved item, nano and perk; icons raise no event.
        /// </summary>
        public event EventHandler<ItemExtractedEventArgs> ItemExtracted;

        /// <summary>
        /// The sender is always this database, while the event data carries the database being
        /// created, which in Extract is the temporary one.
        /// </summary>
        private void RaiseDatabaseCreated(Database db)
        {
            if (DatabaseCreated != null)
            {
                DatabaseCreated(this, new DatabaseEventArgs(db));
            }
        }

        private void RaiseDatabaseClosing(Database db)
        {
            if (DatabaseClosing != null)
            {
                DatabaseClosing(this, new DatabaseEventArgs(db));
            }
        }

        private void RaiseItemExtracted(Database db, object item)
        {
            if (ItemExtracted != null)
            {
                ItemExtracted(this, new ItemExtractedEventArgs(db, item));
            }
        }
        #endregion
        #region Public functions
        /// <summary>
        /// The base connection opens only when none is loaded, but the setup script runs on every
        /// call, so reopening an open database runs it again.
        /// </summary>
        public void Open()
        {
            if (!IsLoaded)
            {
                base.Open();
            }

            NonQuery(Resources.DatabaseSQL);
        }

        /// <summary>
        /// When a connection is already loaded, fileName is ignored and the script runs against the
        /// current file.
        /// </summary>
        public void Open(string fileName)
        {
            if (!IsLoaded)
            {
                base.Open(fileName);
            }

            NonQuery(Resources.DatabaseSQL);
        }

        /// <summary>
        /// Closes the connection to the database.
        /// </summary>
        public new void Close()
        {
            // Because this hides the base Close rather than overriding it, a call through a
            // SQLiteDatabase reference skips the cache clearing below.
            base.Close();
            mItems.Clear();
            mNanos.Clear();
            mPerks.Clear();
            mIcons.Clear();
        }

        /// <summary>
        /// path is the game folder read by ResourceDatabase and GetVersion, refresh is how many
        /// records pass between progress updates, and types is a flag set choosing what to extract.
        /// </summary>
        public void Extract(string path, int refresh, DataType types)
        {
            if (types == DataType.None)
            {
                return;
            }
            Stopwatch sw = new Stopwatch();
            sw.Start();
            ProgressForm progress = new ProgressForm();
            progress.CanBeCancelled = true;
            progress.AutoCloseDelay = 5;
            progress.Show();

            // Declared outside the try so that both catch blocks can close it.
            Database edb = null;
            // create database file in the current folder
            string fileName = "tempdb.db3";
            if (!string.IsNullOrEmpty(DatabaseManager.DataPath))
            {
                // put database in data folder
                fileName = System.IO.Path.Combine(DatabaseManager.DataPath, fileName);
            }
            // Removes a temporary file left by an earlier run so the new database starts from an
            // empty file.
            if (File.Exists(fileName))
            {
                // Delete the file if it exists
                File.Delete(fileName);
            }
            try
            {
                ProgressTask pd = progress.AddTask("Preparing database...", 2, 1);

                // Create the database file
                pd.Text = "Creating new database...";
                // Pumping messages keeps the progress form responsive and lets a Cancel click
                // register; each check afterwards throws so the catch below can discard the
                // temporary file.
                Application.DoEvents();
                if (progress.Cancelled)
                    throw new OperationCanceledException();
                edb = new Database(fileName);
                edb.Open(); //create the database
                RaiseDatabaseCreated(edb);
                // All inserts share one transaction that is committed only after every selected
                // kind has been saved.
                edb.StartTransaction();
                pd.Value += 1;

                //initialize the database
                pd.Text = "Initializing database...";
                Application.DoEvents();
                if (progress.Cancelled)
                    throw new OperationCanceledException();

                ResourceDatabase rdb = new ResourceDatabase(path);
                pd.Finish();

                int valueCounter;
                if (Flag.IsSet(types, DataType.Items))
                {
                    // Read items
                    valueCounter = 0;
                    int[] recordIds = rdb.GetRecordIds(ResourceType.Item);
                    progress.Status = "Extracting items from the Database";
                    // GetPercent gives this kind's share of the bar, weighted by its record count.
                    pd = progress.AddTask("Items extracted", recordIds.Length, GetPercent(ResourceType.Item, types, rdb));
                    Application.DoEvents();
                    if (progress.Cancelled) throw new OperationCanceledException();

                    foreach (int id in recordIds)
                    {
                        byte[] buffer = rdb.GetRecordData(ResourceType.Item, id);
                        ItemInfo info = ItemParser.Parse(buffer);
                        info.Id = id;
                        info.Save(edb);
                        RaiseItemExtracted(edb, info);

                        Application.DoEvents();
                        if (progress.Cancelled)
                            throw new OperationCanceledException();

                        // With refresh 100, the bar advances by 100 after every 100th record; a
                        // remainder under 100 is never added, and pd.Finish completes the task
                        // instead.
                        valueCounter++;
                        if (valueCounter >= refresh)
                        {
                            pd.Value += valueCounter;
                            valueCounter = 0;
                        }
                    }
                    pd.Finish();

                    Application.DoEvents();
                    if (progress.Cancelled)
                        throw new OperationCanceledException();
                }

                if (Flag.IsSet(types, DataType.Nanos))
                {
                    // Read nanos
                    valueCounter = 0;
                    int[] recordIds = rdb.GetRecordIds(ResourceType.Nano);
                    progress.Status = "Extracting Nano Programs from the Database";
                    pd = progress.AddTask("Nano Programs extracted", recordIds.Length, GetPercent(ResourceType.Nano, types, rdb));
                    // The halving carries over: with refresh 100, nanos update every 50 records
                    // and icons every 10, or every 20 when nanos are not selected. If refresh
                    // drops to 0, the test below holds on every record.
                    refresh /= 2;
                    Application.DoEvents();
                    if (progress.Cancelled) throw new OperationCanceledException();

                    foreach (int id in recordIds)
                    {
                        byte[] buffer = rdb.GetRecordData(ResourceType.Nano, id);
                        ItemInfo info = ItemParser.Parse(buffer);
                        info.Id = id;
                        // Nano records go through the item parser, so their type is overwritten
                        // after parsing.
                        info.Type = ItemType.Nano;
                        info.Save(edb);
                        RaiseItemExtracted(edb, info);

                        Application.DoEvents();
                        if (progress.Cancelled)
                            throw new OperationCanceledException();

                        valueCounter++;
                        if (valueCounter >= refresh)
                        {
                            pd.Value += valueCounter;
                            valueCounter = 0;
                        }
                    }
                    pd.Finish();

                    Application.DoEvents();
                    if (progress.Cancelled)
                        throw new OperationCanceledException();
                }

                if (Flag.IsSet(types, DataType.Perks))
                {
                    // Read perks
                    valueCounter = 0;
                    int[] recordIds = rdb.GetRecordIds(ResourceType.Perk);
                    progress.Status = "Extracting Perks from the Database";
                    pd = progress.AddTask("Perks extracted", recordIds.Length, GetPercent(ResourceType.Perk, types, rdb));
                    Application.DoEvents();
                    if (progress.Cancelled) throw new OperationCanceledException();

                    foreach (int id in recordIds)
                    {
                        byte[] buffer = rdb.GetRecordData(ResourceType.Perk, id);
                        // Each perk is built from its raw bytes, cached in the temporary database,
                        // saved and announced, all inside the using block.
                        using (Perk perk = new Perk(id, buffer))
                        {
                            edb.Perks.Add(perk.Id, perk);
                            perk.Save(edb);
                            RaiseItemExtracted(edb, perk);
                        }

                        Application.DoEvents();
                        if (progress.Cancelled)
                            throw new OperationCanceledException();

                        valueCounter++;
                        if (valueCounter >= refresh)
                        {
                            pd.Value += valueCounter;
                            valueCounter = 0;
                        }
                    }
                    pd.Finish();

                    Application.DoEvents();
                    if (progress.Cancelled)
                        throw new OperationCanceledException();
                }

                if (Flag.IsSet(types, DataType.Icons))
                {
                    // Read icons
                    valueCounter = 0;
                    int[] recordIds = rdb.GetRecordIds(ResourceType.Icon);
                    progress.Status = "Extracting icons from Database";
                    pd = progress.AddTask("Icons extracted", recordIds.Length, GetPercent(ResourceType.Icon, types, rdb));
                    refresh /= 5;   // Icons are easy to read
                    Application.DoEvents();
                    if (progress.Cancelled) throw new OperationCanceledException();

                    foreach (int id in recordIds)
                    {
                        byte[] buffer = rdb.GetRecordData(ResourceType.Icon, id);
                        // Icons are saved straight from their raw bytes without parsing.
                        Icon.Save(id, buffer, edb);

                        Application.DoEvents();
                        if (progress.Cancelled)
                            throw new OperationCanceledException();

                        valueCounter++;
                        if (valueCounter >= refresh)
                        {
                            pd.Value += valueCounter;
                            valueCounter = 0;
                        }
                    }
                    pd.Finish();

                    Application.DoEvents();
                    if (progress.Cancelled)
                        throw new OperationCanceledException();
                }

                progress.Status = "Cleaning up...";
                // This task gets two increments and then Finish.
                pd = progress.AddTask("Finalizing...", 4, 1);
                Application.DoEvents();

                // Add version
                string ver = DatabaseManager.GetVersion(path);
                // Version and game path are stored as localdb key rows, which GetValue reads back
                // later.
                edb.Insert("localdb", "version", ver);

                // Save the game path
                edb.Insert("localdb", "path", path);

                Application.DoEvents();
                if (progress.Cancelled)
                    throw new OperationCanceledException();

                // The commit comes before the file swap, so the new file is complete before
                // anything is replaced.
                edb.CommitTransaction();
                pd.Value += 1;

                pd.Text = "Replacing old database...";
                Application.DoEvents();
                if (progress.Cancelled)
                    throw new OperationCanceledException();
                // Cancelling is switched off here so the close, delete and move below cannot stop
                // halfway.
                progress.CanBeCancelled = false;
                // Closing this database first releases its file so it can be deleted and replaced.
                if (IsLoaded)    // ourselves
                {
                    this.Close();
                }
                RaiseDatabaseClosing(edb);
                edb.Close(); // temporary database
                if (File.Exists(FileName))
                {
                    File.Delete(FileName);
                }
                // The temporary file takes over this database's file name.
                File.Move(edb.FileName, FileName);
                pd.Value += 1;
                pd.Text = "Reinitializing database...";
                Application.DoEvents();
                // Reopens from the new file and runs the setup script on it.
                Open();

                sw.Stop();
                TimeSpan elapsed = sw.Elapsed;
                // Seconds are rounded up when the fraction is over half, carrying into the minutes
                // and hours: 12.6 s shows as 13, 59.6 s as 1 minute and 0 seconds. Minutes and
                // Seconds are the 0–59 components, and hours appear only when non-zero.
                if (elapsed.Milliseconds > 500)
                {
                    elapsed += TimeSpan.FromSeconds(1);
                }
                string time = "Finished! (In ";
                if (elapsed.Hours > 0)
                {
                    time += elapsed.Hours + " Hours, ";
                }
                time += String.Format("{0} Minutes and {1} Seconds)", elapsed.Minutes, elapsed.Seconds);
                pd.Text = time;
                pd.Finish();
            }
            catch (OperationCanceledException)
            {
                sw.Stop();
                if (edb != null)
                {
                    RaiseDatabaseClosing(edb);
                    edb.Close();
                    File.Delete(edb.FileName);
                }
            }
            catch (Exception)
            {
                // Any other failure closes the temporary database, which rolls its transaction
                // back and releases the file, and finishes the progress form before passing on.
                if (edb != null)
                {
                    RaiseDatabaseClosing(edb);
                    edb.Close();
                }
                progress.Finish();
                // Rethrowing with a bare throw keeps the original stack trace.
                throw;
            }
            // Reached after success or cancellation; the general failure path finishes the
            // progress form itself.
            progress.Finish();
        }

        /// <summary>
        /// The total covers only the selected kinds. With 1000 items and 3000 icons selected, items
        /// get 1000 / 4000 * 98 = 24.5 and icons 73.5; the 1 given to each of the preparing and
        /// finalizing tasks brings the sum to 100. If every selected kind has no records, 0 / 0
        /// gives NaN.
        /// </summary>
        private double GetPercent(int type, DataType types, ResourceDatabase rdb)
        {
            double percent = 0, total = 0;
            if (Flag.IsSet(types, DataType.Items))
            {
                total += rdb.GetRecordCount(ResourceType.Item);
            }
            if (Flag.IsSet(types, DataType.Perks)) 
            {
                total += rdb.GetRecordCount(ResourceType.Perk);
            }
            if (Flag.IsSet(types, DataType.Nanos))
            {
                total += rdb.GetRecordCount(ResourceType.Nano);
            }
            if (Flag.IsSet(types, DataType.Icons))
            {
                total += rdb.GetRecordCount(ResourceType.Icon);
            }
            // type is one of the ResourceType values passed by Extract.
            percent = rdb.GetRecordCount(type);
            return (percent / total) * 98;
        }
        /// <summary>
        /// Gets a value from local database's values table
        /// </summary>
        /// <param name="key">primary key</param>
        /// <returns>value</returns>
        public string GetValue(string key)
        {
            return GetValue(key, FileName);
        }

        /// <summary>
        /// When no connection is loaded and the file exists, this opens it, which also runs the
        /// setup script, and closes it again afterwards. When a connection is already loaded,
        /// fileName is ignored.
        /// </summary>
        public string GetValue(string key, string fileName)
        {
            bool opened = false;
            if (!IsLoaded && File.Exists(fileName))
            {
                Open(fileName); //open the selected database
                opened = true;
            }
            // Doubling single quotes lets the key sit inside the quoted SQL literal, so O'Neil
            // becomes O''Neil.
            string safeKey = key == null ? null : key.Replace("'", "''");
            SQLiteResult res = QuerySingle("SELECT value FROM 'localdb' WHERE key='{0}'", safeKey);
            // Closing here also clears the four caches.
            if (opened)
            {
                // close the database
                Close();
            }
            if (res.Count > 0)
            {
                return Convert.ToString(res["value"]);
            }
            // A missing key gives an empty string rather than null.
            return string.Empty;
        }

        #endregion
    }

    #region DatabaseEventArgs
    /// <summary>
    /// Carries the database an event concerns, which in Extract is the temporary database rather
    /// than the sender.
    /// </summary>
    public class DatabaseEventArgs : EventArgs
    {
        private readonly Database mDatabase;

        public DatabaseEventArgs(Database database)
        { mDatabase = database; }

        public Database Database { get { return mDatabase; } }
    }

    /// <summary>
    /// Item holds an ItemInfo for items and nanos and a Perk for perks, so handlers must check its
    /// type.
    /// </summary>
    public class ItemExtractedEventArgs : DatabaseEventArgs
    {
        private readonly object mItem;

        public ItemExtractedEventArgs(Database database, object item)
            : base(database)
        { mItem = item; }

        public object Item { get { return mItem; } }
    }
    #endregion
}
