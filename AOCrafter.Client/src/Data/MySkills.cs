/*
 * Keeps the user's skill values in an INI document in the application data folder. Load fills the
 * inherited SkillsList from the MySkills section, and Save rebuilds that section from the list and
 * writes it. The constructor creates the document once, and both methods share it.
 */
using System;
using System.Collections.Generic;
using Zenvodor.Utilities;
using Zenvodor.Controls;
using AOCrafter.Core;

namespace AOCrafter.Client.Data
{
    public class MySkills : SkillsList
    {
        private IniDocument mDoc;

        public MySkills()
        {
            mDoc = new IniDocument("MySkills.ini", Path.GetAppDataPath("GalviRo.Net", "AOCrafter"));
        }

        public void Load()
        {
            // read document and check sections
            try {
                mDoc.Read();
            }
            catch (IniParseException ipex) {
                Log.Warning(ipex.Message);
            }

            // If the section is missing, the list stays unchanged. A parse error above is only
            // logged, so loading goes on.
            if (!mDoc.Sections.ContainsKey("MySkills")) {
                return;
            }

            // load skills
            try {
                foreach (KeyValuePair<string, string> kvp in mDoc["MySkills"]) {
                    Skill skill = new Skill();
                    // Each key must name a SkillName member and each value must parse as a
                    // decimal. The first bad entry ends the loop, and skills added before it stay
                    // in the list.
                    skill.Key = (SkillName)Enum.Parse(typeof(SkillName), kvp.Key);
                    skill.Value = decimal.Parse(kvp.Value);
                    Add(skill);
                }
            }
            catch (Exception ex) {
                ExceptionDialog.Show(ex);
            }
        }

        /// <summary>
        /// All sections are cleared, so the written file holds only MySkills.
        /// </summary>
        public void Save()
        {
            // clear sections
            mDoc.Sections.Clear();

            // create and save skills section
            IniSection section = new IniSection();
            foreach (Skill skill in this) {
                section.Add(skill.Key.ToString(), skill.Value.ToString());
            }
            mDoc.Sections.Add("MySkills", section);

            try {
                mDoc.Write();
            }
            catch (Exception ex) {
                ExceptionDialog.Show(ex);
            }
        }
    }
}
