/*
 * Keeps the client's settings in an INI document in the per-user app data folder and exposes
 * General and Client entries as typed properties. Load reads the file, then supplies defaults, so
 * call it before relying on them.
 */
using System;
using Zenvodor.Utilities;

namespace AOCrafter.Client
{
    public class Settings
    {
        IniDocument mDoc;

        public Settings()
        {
            mDoc = new IniDocument("AOCrafter.ini", Path.GetAppDataPath());
        }

        public string  AOPath
        {
	        get { return mDoc["General"]["AOPath"]; }
	        set { mDoc["General"]["AOPath"] = value; }
        }

        public string  DataPath
        {
	        get { return mDoc["General"]["DataPath"]; }
	        set { mDoc["General"]["DataPath"] = value; }
        }

        public int ProcessSplitter
        {
            // The entry is stored as text, so the default "200" reads back as 200, while
            // non-numeric text makes Convert.ToInt32 throw.
            get { return Convert.ToInt32(mDoc["Client"]["ProcessSplitter"]); }
            set { mDoc["Client"]["ProcessSplitter"] = value.ToString(); }
        }

        public void Load()
        {
            try
            {
                mDoc.Read();
            }
            catch (IniParseException ex)
            {
                // A malformed file only logs a warning, and the defaults below are still applied.
                Log.Warning(ex.Message);
            }

            mDoc.SetDefault("General", "AOPath", string.Empty);
            mDoc.SetDefault("General", "DataPath", Path.GetCommonAppDataPath());
            mDoc.SetDefault("Client", "ProcessSplitter", "200");
        }

        public void Save()
        {
            try
            {
                mDoc.Write();
            }
            catch (Exception ex)
            {
                // A write failure is shown to the user instead of being thrown.
                Zenvodor.Controls.ExceptionDialog.Show(ex);
            }
        }
    }
}
