/*
 * Starts the admin tool. It routes uncaught exceptions to an error dialog, starts logging, loads
 * settings and confirms the game folder, quitting if that fails. It then prepares the database and
 * runs the main form. Once the form closes, it closes the database and saves settings.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Zenvodor.Utilities;
using Zenvodor.Controls;

namespace AOCrafter.Admin
{
	static class Program
	{
		internal static Settings Settings = new Settings();

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			Application.ThreadException += new ThreadExceptionEventHandler(OnThreadException);
			AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

			Log.Start("admin.log", Path.GetAppDataPath("ExampleSoft.Net", "AOCrafter"));

			// Settings must be loaded before AOPath is read so that the stored value and its
			// defaults are in place.
			Settings.Load();

			string aoFolder = Settings.AOPath;
			// Confirm may change the folder through the ref argument; the change is stored only
			// when it returns true.
			if (Zenvodor.FC.AO.GamePath.Confirm(ref aoFolder))
				Settings.AOPath = aoFolder;
			else
			{
				Application.Exit();
				// Returning here skips the database work and Settings.Save, so nothing is written
				// when the folder is not confirmed.
				return;
			}

			// DataPath is set first so the update and open calls below use the configured folder.
			Core.DatabaseManager.DataPath = Settings.DataPath;
			Core.DatabaseManager.UpdateIfOutdated(aoFolder, true);
			Core.DatabaseManager.Open();
			Core.DatabaseManager.OpenMmdb(aoFolder);

			Application.Run(new MainForm());

			// Runs only after the main form has closed and Application.Run has returned.
			Core.DatabaseManager.Close();

			Settings.Save();
		}

		private static void OnThreadException(Object sender, ThreadExceptionEventArgs e)
		{
			ExceptionDialog.Show(e.Exception);
		}

		private static void OnUnhandledException(Object sender, UnhandledExceptionEventArgs e)
		{
			ExceptionDialog.Show(e.ExceptionObject as Exception);
		}
	}
}
