/*
 * Keeps one process-wide map from playfield number to name, filled from the install's pfnrmap.dat.
 * Open clears the map, reads the file line by line as key;name pairs and marks the map loaded.
 * GetName then turns a number into its name.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Path = Zenvodor.Utilities.Path;

namespace Zenvodor.Data.AO
{
    public class Playfields
    {
        public static Dictionary<int, string> PlayfieldMap
        {
            get { return playfieldMap; }
        }
        public static bool IsLoaded
        {
            get { return isLoaded; }
            set { isLoaded = value; }
        }

        /// <summary>
        /// Returns the number as text when the map is not loaded or lacks the key; for example,
        /// GetName(9999) gives "9999".
        /// </summary>
        public static string GetName(int key)
        {
            if(isLoaded && playfieldMap.ContainsKey(key))
            {
                return playfieldMap[key];
            }
            return key.ToString();
        }

        public static bool Open(string path)
        {
            // State is reset first, so a missing or empty file leaves an empty, unloaded map.
            isLoaded = false;
            playfieldMap.Clear();
            string mapFile = Path.Combine(path, "cd_image", "data", "launcher", "pfnrmap.dat");
            if(!File.Exists(mapFile))
            {
                return false;
            }
            string[] lines = File.ReadAllLines(mapFile);
            if(lines.Length <= 0)
            {
                return false;
            }
            bool ret = true;
            for(int i = 0; i < lines.Length; i++)
            {
                string[] parts = lines[i].Split(';');
                // A bad line only makes the result false, and parsing goes on with the next line.
                if(parts.Length != 2)
                {
                    ret = false;
                    continue;
                }
                try
                {
                    if(parts[0].Contains("-"))
                    {
                        string[] rangestr = parts[0].Split('-');
                        if(rangestr.Length != 2)
                        {
                            ret = false;
                            continue;
                        }
                    }
                    else
                    {
                        // A non-numeric key or a duplicate key throws here and is caught below.
                        playfieldMap.Add(Convert.ToInt32(parts[0]), parts[1]);
                    }
                }
                catch
                {
                    ret = false;
                    continue;
                }
            }
            // Loaded is set even when some lines failed, so a false return can still leave a
            // usable partial map.
            isLoaded = true;
            return ret;
        }

        private static Dictionary<int, string> playfieldMap = new Dictionary<int,string>();
        private static bool isLoaded = false;
    }
}
