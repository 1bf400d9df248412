/*
 * Builds a static lookup table, once per process, from MimeTypes.txt in the folder of the
 * executing assembly. Each line's first field, lower-cased and trimmed, is the key and its second
 * field is the value. The static constructor runs on first use of the class. A missing or
 * unreadable file is logged and leaves the table empty, or holding whatever was added before the
 * failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using log4net;

namespace LanvaNo
{
    public class MimeTypes
    {
        private static Dictionary<string, string> list;
        private static readonly log4net.ILog log;

        /// <summary>
        /// Returns the shared dictionary itself, so callers see every entry loaded by the static
        /// constructor.
        /// </summary>
        public static Dictionary<string, string> List
        {
            get { return list; }
        }

        static MimeTypes()
        {
            list = new Dictionary<string, string>();
            log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);
            try
            {
                string fileName = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "MimeTypes.txt");
                foreach (string line in File.ReadAllLines(fileName))
                {
                    // Each line is "media type;extension", lower-cased and trimmed; lines with fewer
                    // than two fields are skipped and the first entry for a duplicate key wins.
                    string[] parts = line.Split(new char[] { ';' });
                    if (parts.Length >= 2 && !list.ContainsKey(parts[0].ToLower().Trim()))
                    {
                        list.Add(parts[0].ToLower().Trim(), parts[1].ToLower().Trim());
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(Resource.MimeTypes_InitError, ex);
            }
        }
    }
}
