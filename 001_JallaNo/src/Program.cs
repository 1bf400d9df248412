using System;
using System.IO;
using System.Windows.Forms;

namespace JallaNo
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // The INI named on the command line, else the one the last save stored; a new one where that file does not exist.
            string iniFileName = args.Length > 0 ? args[0] : Properties.Settings.Default.IniFileName;
            if (!File.Exists(iniFileName))
                iniFileName = null;
            Application.Run(iniFileName != null ? new EmailManagerConfUI(iniFileName) : new EmailManagerConfUI());
        }
    }
}
