// Stand-in for the document vault server's object model (FenveTor.IxvoRa.Interop.AMOm), which
// cannot be had here. A document is its file plus <file>.amdoc, readable text; the top-level
// README.md describes the format.
namespace FenveTor.IxvoRa.Interop.AMOm
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// A document of the open vault area. Every change is written at once, within the vault's
    /// transaction.
    /// </summary>
    public class AMDocument
    {
        private readonly AMDocVault m_vault;
        private readonly string m_file;
        private Dictionary<string, string> m_properties = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private List<string> m_references = new List<string>();

        public string ID { get; private set; }
        public string Path { get; private set; }
        public string DocType { get; private set; }
        public int Version { get; private set; }
        public string Comment { get; private set; }
        public string Text { get; private set; }
        public string ThumbnailUpdated { get; private set; }

        internal AMDocument(AMDocVault vault, string file, string vaultPath, string docType)
        {
            m_vault = vault;
            m_file = file;
            ID = Guid.NewGuid().ToString("B").ToUpperInvariant();
            Path = "\\" + string.Join("\\", vaultPath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries));
            DocType = docType;
        }

        internal AMDocument(AMDocVault vault, string file)
        {
            m_vault = vault;
            m_file = file;
            foreach (string line in File.ReadAllLines(file + AMDocVault.MetaExtension, Encoding.UTF8))
            {
                int eq = line.IndexOf('=');
                string key = line.Substring(0, eq), value = Unescape(line.Substring(eq + 1));
                if (key.StartsWith("Property."))
                    m_properties[key.Substring(9)] = value;
                else if (key == "Reference")
                    m_references.Add(value);
                else
                    GetType().GetProperty(key).SetValue(this, key == "Version" ? (object)int.Parse(value) : value);
            }
        }

        /// <summary>
        /// The property's value: an Int32 for an integer property, else text; null when not set.
        /// </summary>
        public object GetProperty(string name)
        {
            string value;
            if (!m_properties.TryGetValue(name, out value))
                return null;
            if (m_vault.IsPropertyDefined(name) && m_vault.GetPropertyType(name) == AMPROPERTYTYPES.AMPROPERTY_INTEGER)
                return int.Parse(value);
            return value;
        }

        /// <summary>
        /// Adds a reference of the given type to another document of the area.
        /// </summary>
        public void AddReference(string documentId, string refType)
        {
            if (!m_vault.IsRefTypeDefined(refType))
                throw AMDocVault.Error("Unknown reference type '" + refType + "'");
            if (m_vault.GetDocument(documentId) == null)
                throw AMDocVault.Error("No document with ID " + documentId);
            m_references.Add(documentId + " " + refType);
            Save();
        }

        /// <summary>
        /// Stores the file as the next version; the given properties are set over the old ones.
        /// </summary>
        public void AddVersion(string file, string comment, string text, IDictionary<string, object> properties)
        {
            SetVersion(comment, text, properties);
            m_vault.Write(m_file + ".v" + Version, File.ReadAllBytes(m_file));
            Version++;
            ThumbnailUpdated = null;
            m_vault.Write(m_file, File.ReadAllBytes(file));
            Save();
        }

        public void UpdateThumbnail()
        {
            ThumbnailUpdated = DateTime.Now.ToString("s");
            Save();
        }

        internal void SetVersion(string comment, string text, IDictionary<string, object> properties)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(m_properties, StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, object> one in properties ?? new Dictionary<string, object>())
            {
                object value = m_vault.Fit(one.Key, one.Value);
                if (value == null)
                    values.Remove(one.Key);
                else
                    values[one.Key] = value.ToString();
            }
            m_properties = values;
            Version = Math.Max(Version, 1);
            Comment = comment;
            Text = text;
        }

        internal void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (string key in new[] { "ID", "Path", "DocType", "Version", "Comment", "Text", "ThumbnailUpdated" })
            {
                object value = GetType().GetProperty(key).GetValue(this);
                if (value != null)
                    sb.Append(key).Append('=').Append(Escape(value.ToString())).Append('\n');
            }
            foreach (KeyValuePair<string, string> one in m_properties)
                sb.Append("Property.").Append(one.Key).Append('=').Append(Escape(one.Value)).Append('\n');
            foreach (string one in m_references)
                sb.Append("Reference=").Append(one).Append('\n');
            m_vault.Write(m_file + AMDocVault.MetaExtension, Encoding.UTF8.GetBytes(sb.ToString()));
        }

        private static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string value)
        {
            return Regex.Replace(value, @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : m.Groups[1].Value);
        }
    }
}
