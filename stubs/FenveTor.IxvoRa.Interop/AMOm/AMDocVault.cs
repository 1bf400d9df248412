// Stand-in for the document vault server's object model (FenveTor.IxvoRa.Interop.AMOm), which
// cannot be had here. A vault is a folder <root>/<server>/<vault> holding definitions.txt and the
// documents; the top-level README.md describes the folder and file formats.
namespace FenveTor.IxvoRa.Interop.AMOm
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;

    /// <summary>
    /// An open vault: its definitions, its documents and the transaction of changes since the
    /// last Commit. Failures are COMExceptions, as from the server.
    /// </summary>
    public class AMDocVault
    {
        internal const string MetaExtension = ".amdoc";
        private const string WorkAreasFolder = "WorkAreas";

        private static readonly StringComparer names = StringComparer.OrdinalIgnoreCase;

        private string m_vaultDir;
        private string m_areaDir;
        private string m_workArea;
        private bool m_mainAreaReadOnly;
        private HashSet<string> m_docTypes = new HashSet<string>(names);
        private HashSet<string> m_refTypes = new HashSet<string>(names);
        private HashSet<string> m_workAreas = new HashSet<string>(names);
        private Dictionary<string, AMPROPERTYTYPES> m_properties = new Dictionary<string, AMPROPERTYTYPES>(names);
        private Dictionary<string, List<string>> m_lists = new Dictionary<string, List<string>>(names);
        // First row: column names.
        private Dictionary<string, List<string[]>> m_tables = new Dictionary<string, List<string[]>>(names);

        // Files and folders as they were at the last commit, in the order first touched since:
        // null content for a file that did not exist, a key ending in the separator for a folder
        // that was created.
        private List<KeyValuePair<string, byte[]>> m_undo = new List<KeyValuePair<string, byte[]>>();
        private HashSet<string> m_touched = new HashSet<string>();

        /// <summary>
        /// IXVORA_VAULT_ROOT, else the Vaults folder beside the program.
        /// </summary>
        public static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("IXVORA_VAULT_ROOT");
                return string.IsNullOrEmpty(root) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Vaults") : root;
            }
        }

        internal static COMException Error(string message)
        {
            return new COMException(message);
        }

        public void Open(string server, string vault)
        {
            if (string.IsNullOrEmpty(server) || !Directory.Exists(Path.Combine(Root, server)))
                throw Error("Unknown vault server '" + server + "' (no folder in " + Root + ")");
            string dir = Path.Combine(Root, server, vault ?? "");
            if (string.IsNullOrEmpty(vault) || !Directory.Exists(dir))
                throw Error("Unknown vault '" + vault + "' on server '" + server + "'");
            string definitions = Path.Combine(dir, "definitions.txt");
            if (File.Exists(definitions))
                LoadDefinitions(definitions);
            m_vaultDir = m_areaDir = dir;
        }

        public void OpenWorkArea(string name)
        {
            if (!IsWorkAreaDefined(name))
                throw Error("Unknown work area '" + name + "'");
            m_workArea = name;
            m_areaDir = Path.Combine(m_vaultDir, WorkAreasFolder, name);
        }

        /// <summary>
        /// Revokes what is not committed and closes.
        /// </summary>
        public void Close()
        {
            Revoke();
            m_vaultDir = m_areaDir = m_workArea = null;
        }

        private void LoadDefinitions(string file)
        {
            string kind = "", name = "";
            int number = 0;
            foreach (string raw in File.ReadAllLines(file))
            {
                number++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    line = line.Substring(1, line.Length - 2).Trim();
                    int space = line.IndexOf(' ');
                    kind = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
                    name = space < 0 ? "" : line.Substring(space + 1).Trim();
                    if (kind == "list")
                        m_lists[name] = new List<string>();
                    else if (kind == "table")
                        m_tables[name] = new List<string[]>();
                    continue;
                }
                switch (kind)
                {
                    case "documenttypes": m_docTypes.Add(line); break;
                    case "referencetypes": m_refTypes.Add(line); break;
                    case "workareas": m_workAreas.Add(line); break;
                    case "list": m_lists[name].Add(line); break;
                    case "table": m_tables[name].Add(line.Split(';').Select(s => s.Trim()).ToArray()); break;
                    case "properties":
                    case "options":
                        int eq = line.IndexOf('=');
                        string key = eq < 0 ? line : line.Substring(0, eq).Trim();
                        string value = eq < 0 ? "" : line.Substring(eq + 1).Trim().ToLowerInvariant();
                        if (kind == "options" && names.Equals(key, "MainAreaReadOnly") && (value == "true" || value == "false"))
                            m_mainAreaReadOnly = value == "true";
                        else if (kind == "properties" && (value == "character" || value == "integer"))
                            m_properties[key] = value == "integer" ? AMPROPERTYTYPES.AMPROPERTY_INTEGER : AMPROPERTYTYPES.AMPROPERTY_CHAR;
                        else
                            throw Error(file + " line " + number + ": cannot read '" + line + "'");
                        break;
                    default:
                        throw Error(file + " line " + number + ": outside a known section");
                }
            }
        }

        public bool MainAreaReadOnly
        {
            get { return m_mainAreaReadOnly; }
        }

        public bool IsWorkAreaDefined(string name) { return m_workAreas.Contains(name); }
        public bool IsDocTypeDefined(string name) { return m_docTypes.Contains(name); }
        public bool IsRefTypeDefined(string name) { return m_refTypes.Contains(name); }
        public bool IsPropertyDefined(string name) { return name != null && m_properties.ContainsKey(name); }
        public bool IsLookupListDefined(string name) { return name != null && m_lists.ContainsKey(name); }

        public AMPROPERTYTYPES GetPropertyType(string name)
        {
            if (!IsPropertyDefined(name))
                throw Error("Unknown property '" + name + "'");
            return m_properties[name];
        }

        public string[] GetLookupListValues(string name)
        {
            if (!IsLookupListDefined(name))
                throw Error("Unknown lookup list '" + name + "'");
            return m_lists[name].ToArray();
        }

        /// <summary>
        /// Whether the table is defined and, when a column is named, has that column.
        /// </summary>
        public bool IsTableDefined(string table, string column)
        {
            return table != null && m_tables.ContainsKey(table) &&
                (column == null || (m_tables[table].Count > 0 && m_tables[table][0].Contains(column, names)));
        }

        /// <summary>
        /// The column's values, row by row; empty cells are left out.
        /// </summary>
        public string[] GetTableColumnValues(string table, string column)
        {
            if (!IsTableDefined(table, column))
                throw Error("Unknown table '" + table + "' or column '" + column + "'");
            List<string[]> rows = m_tables[table];
            int index = Array.FindIndex(rows[0], c => names.Equals(c, column));
            return rows.Skip(1).Where(r => index < r.Length && r[index].Length > 0).Select(r => r[index]).ToArray();
        }

        private string Area
        {
            get
            {
                if (m_areaDir == null)
                    throw Error("No vault is open");
                return m_areaDir;
            }
        }

        /// <summary>
        /// The file of a vault path: \Mail\Quote.eml is Mail/Quote.eml under the area's folder.
        /// </summary>
        internal string FileOf(string vaultPath)
        {
            return Path.Combine(new[] { Area }.Concat(vaultPath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        public AMDocument FindDocument(string vaultPath)
        {
            string file = FileOf(vaultPath);
            return File.Exists(file + MetaExtension) ? new AMDocument(this, file) : null;
        }

        public AMDocument GetDocument(string id)
        {
            // Outside a work area, the work areas' folders are not part of the main area.
            string workAreas = Path.Combine(Area, WorkAreasFolder) + Path.DirectorySeparatorChar;
            foreach (string meta in Directory.EnumerateFiles(Area, "*" + MetaExtension, SearchOption.AllDirectories))
            {
                if (m_workArea != null || !meta.StartsWith(workAreas))
                {
                    AMDocument doc = new AMDocument(this, meta.Substring(0, meta.Length - MetaExtension.Length));
                    if (names.Equals(doc.ID, id))
                        return doc;
                }
            }
            return null;
        }

        public AMDocument CreateDocument(string vaultPath, string file, string docType, string comment, string text,
            IDictionary<string, object> properties)
        {
            if (!IsDocTypeDefined(docType))
                throw Error("Unknown document type '" + docType + "'");
            string target = FileOf(vaultPath);
            if (File.Exists(target + MetaExtension))
                throw Error("A document already exists at " + vaultPath);
            AMDocument doc = new AMDocument(this, target, vaultPath, docType);
            doc.SetVersion(comment, text, properties);
            Write(target, File.ReadAllBytes(file));
            doc.Save();
            return doc;
        }

        /// <summary>
        /// The value as the property keeps it: text for a character property, an Int32 for an
        /// integer one (a UInt32 keeping its bit pattern). Null clears the property.
        /// </summary>
        internal object Fit(string property, object value)
        {
            AMPROPERTYTYPES type = GetPropertyType(property);
            if (value == null || value is DBNull)
                return null;
            if (type == AMPROPERTYTYPES.AMPROPERTY_CHAR)
                return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            if (value is uint)
                return unchecked((int)(uint)value);
            try
            {
                return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                throw Error("The value '" + value + "' does not fit the integer property '" + property + "'");
            }
        }

        /// <summary>
        /// Writes a file of the open area as part of the transaction.
        /// </summary>
        internal void Write(string file, byte[] content)
        {
            if (m_workArea == null && m_mainAreaReadOnly)
                throw Error("The main area of the vault is read-only");
            Remember(file, false);
            File.WriteAllBytes(file, content);
        }

        private void Remember(string path, bool folder)
        {
            string parent = Path.GetDirectoryName(path);
            if (!Directory.Exists(parent))
                Remember(parent, true);
            if (folder)
            {
                m_undo.Add(new KeyValuePair<string, byte[]>(path + Path.DirectorySeparatorChar, null));
                Directory.CreateDirectory(path);
            }
            else if (m_touched.Add(path))
            {
                m_undo.Add(new KeyValuePair<string, byte[]>(path, File.Exists(path) ? File.ReadAllBytes(path) : null));
            }
        }

        public void Commit()
        {
            m_undo.Clear();
            m_touched.Clear();
        }

        /// <summary>
        /// Puts back every file and folder as it was at the last commit.
        /// </summary>
        public void Revoke()
        {
            for (int i = m_undo.Count - 1; i >= 0; i--)
            {
                string path = m_undo[i].Key;
                if (path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    if (Directory.Exists(path) && !Directory.EnumerateFileSystemEntries(path).Any())
                        Directory.Delete(path);
                }
                else if (m_undo[i].Value == null)
                    File.Delete(path);
                else
                    File.WriteAllBytes(path, m_undo[i].Value);
            }
            Commit();
        }
    }
}
