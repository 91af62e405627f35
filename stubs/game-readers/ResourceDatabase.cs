// STAND-IN for the game's resource database reader (the game's own format cannot be had here).
// It reads a plain sample layout instead:
//   <install>/cd_image/data/db/<type>/<id>
// one file a record, <type> the record type number (ResourceType: items 1000020, nanos 1040005,
// icons 1010008, perks 1000036), <id> the record id, the file's bytes the record data.
using System;
using System.Collections.Generic;
using System.IO;

namespace Zenvodor.Data.AO
{
    public class ResourceDatabase
    {
        private readonly string mFolder;

        /// <summary>
        /// path is the game folder; its cd_image/data/db folder must exist.
        /// </summary>
        public ResourceDatabase(string path)
        {
            mFolder = System.IO.Path.Combine(path, "cd_image", "data", "db");
            if (!Directory.Exists(mFolder))
                throw new DirectoryNotFoundException("No resource database in " + path);
        }

        /// <summary>
        /// The record ids of a type, sorted; none when the type has no folder.
        /// </summary>
        public int[] GetRecordIds(int type)
        {
            string folder = System.IO.Path.Combine(mFolder, type.ToString());
            List<int> ids = new List<int>();
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder))
                {
                    int id;
                    if (int.TryParse(System.IO.Path.GetFileName(file), out id))
                        ids.Add(id);
                }
            }
            ids.Sort();
            return ids.ToArray();
        }

        public int GetRecordCount(int type)
        {
            return GetRecordIds(type).Length;
        }

        /// <summary>
        /// The record's bytes; KeyNotFoundException when there is no such record.
        /// </summary>
        public byte[] GetRecordData(int type, int id)
        {
            string file = System.IO.Path.Combine(mFolder, type.ToString(), id.ToString());
            if (!File.Exists(file))
                throw new KeyNotFoundException(string.Format("No record {0} of type {1}.", id, type));
            return File.ReadAllBytes(file);
        }
    }
}
