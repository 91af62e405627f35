/*
 * Starts the client: it sets up exception handlers and logging, loads settings and skills,
 * confirms the game path, and prepares the databases. It then runs the main form, and afterwards
 * closes the databases and saves skills and settings. It also keeps one linked process window per
 * tradeskill id, so reopening a tradeskill reuses its window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Zenvodor.Controls;
using Zenvodor.Utilities;
using Zenvodor.FC;
using Zenvodor.FC.AO;
using AOCrafter.Core;

namespace AOCrafter.Client
{
    static class Program
    {
        internal static Settings    Settings = new Settings();
        internal static Data.MySkills  MySkills = new Data.MySkills();
        /// <summary>
        /// Keyed by tradeskill Id. No entry is ever removed, because closing a form only hides it.
        /// </summary>
        private static readonly Dictionary<int, LinkedProcessForm> mLinkedForms = new Dictionary<int,LinkedProcessForm>();

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // initialize app settings
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // set up custom exception handling
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(OnThreadException);
            // Handles exceptions from other threads, while ThreadException covers the Windows
            // Forms message loop.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(OnUnhandledException);

            // start logging
            Log.Start("client.log", Path.GetAppDataPath("GalviRo.Net", "AOCrafter"));

            // load settings
            Settings.Load();
            MySkills.Load();

            // configure game kit path
            string aopath = Settings.AOPath;
            // Confirm can change the path through ref. A false result exits before any database
            // work.
            if (GamePath.Confirm(ref aopath)) {
                Settings.AOPath = aopath;
            }
            else {
                Application.Exit();
                return;
            }

            // configure database
            DatabaseManager.DataPath = Settings.DataPath;
            DatabaseManager.UpdateIfOutdated(aopath, false);

            // open databases
            DatabaseManager.Open();
            DatabaseManager.OpenMmdb(aopath);

            // run application
            Application.Run(new MainForm());

            // shut down
            DatabaseManager.Close();

            // save settings
            MySkills.Save();
            // Saving runs only after the main form closes, so changes made during the session are
            // kept.
            Settings.Save();
        }

        internal static void OpenLinkedTradeskill(Tradeskill tradeskill, int ql)
        {
            if (mLinkedForms.ContainsKey(tradeskill.Id)) {
                LinkedProcessForm form = mLinkedForms[tradeskill.Id];
                form.SetTradeskill(tradeskill, ql, false);
                form.Show();
            }
            else {
                LinkedProcessForm form = new LinkedProcessForm();
                // Cancelling the close and hiding the form keeps it alive in the dictionary for
                // later reuse.
                form.FormClosing += delegate(object s, FormClosingEventArgs e) {
                    form.Hide();
                    e.Cancel = true;
                };
                mLinkedForms.Add(tradeskill.Id, form);
                form.SetTradeskill(tradeskill, ql, false);
                form.Show();
            }
        }

        private static void OnThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            ExceptionDialog.Show(e.Exception);
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // If ExceptionObject is not an Exception, null is passed.
            ExceptionDialog.Show(e.ExceptionObject as Exception);
        }
    }
}
