/*
 * Keeps the tool's options in an INI file in the per-user application data folder and exposes them
 * as typed properties. Each property reads or writes one key in a named section. Boolean and
 * integer values are stored as text and converted with Convert. Load reads the file, logs parse
 * errors as warnings, then sets defaults. Save writes the file and shows any error in a dialog
 * instead of throwing.
 */
using System;
using Zenvodor.Utilities;

namespace AOCrafter.Admin
{
	public class Settings
	{
		private IniDocument mDoc;

		public Settings()
		{
			mDoc = new IniDocument("AOCrafter.ini", Path.GetAppDataPath("ExampleSoft.Net", "AOCrafter"));
		}

		public string AOPath
		{
			get { return mDoc["General"]["AOPath"]; }
			set { mDoc["General"]["AOPath"] = value; }
		}

		public string DataPath
		{
			get { return mDoc["General"]["DataPath"]; }
			set { mDoc["General"]["DataPath"] = value; }
		}

		public bool AddNewItemsToDropBox
		{
			// Convert.ToBoolean accepts "true" or "false" in any letter case; other text in the
			// file makes this getter throw FormatException.
			get { return Convert.ToBoolean(mDoc["Admin"]["AddNewItemsToDropBox"]); }
			// bool.ToString writes "True" or "False", which Convert.ToBoolean reads back.
			set { mDoc["Admin"]["AddNewItemsToDropBox"] = value.ToString(); }
		}

		public bool StatsAutoRefresh
		{
			get { return Convert.ToBoolean(mDoc["Admin.Statistics"]["AutoRefresh"]); }
			set { mDoc["Admin.Statistics"]["AutoRefresh"] = value.ToString(); }
		}

		public int StatsRefreshInterval
		{
			// Text that is not a whole number, or that is outside the int range, makes this getter
			// throw.
			get { return Convert.ToInt32(mDoc["Admin.Statistics"]["RefreshInterval"]); }
			set { mDoc["Admin.Statistics"]["RefreshInterval"] = value.ToString(); }
		}	

		public void Load()
		{
			try
			{
				mDoc.Read();
			}
			catch (IniParseException e)
			{
				Log.Warning(e.Message);
			}

			mDoc.SetDefault("General", "AOPath", String.Empty);
			mDoc.SetDefault("General", "DataPath", Path.GetCommonAppDataPath());
		
			mDoc.SetDefault("Admin", "AddNewItemsToDropBox", "true");
			mDoc.SetDefault("Admin.Statistics", "AutoRefresh", "false");
			mDoc.SetDefault("Admin.Statistics", "RefreshInterval", "30");
		}

		public void Save()
		{
			try
			{
				mDoc.Write();
			}
			catch (Exception e)
			{
				Zenvodor.Controls.ExceptionDialog.Show(e);
			}
		}
	}
}
