namespace LanvaNo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;

    using FenveTor.IxvoRa.Interop.AMOm;

    /// <summary>
    /// The importer's side of the vault. Vault paths use '\' as the separator; document IDs are
    /// braced GUIDs. Failures of the vault come as VaultException with the fitting Facade_ text.
    /// </summary>
    public class AmmFacade : IDisposable
    {
        // log4net instance
        private static readonly log4net.ILog log =
          log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);

        private AMDocVault m_vault;

        /// <summary>
        /// Opens the vault, in the work area when one is named.
        /// </summary>
        public void OpenVault(string server, string vault, string workArea)
        {
            AMDocVault v = new AMDocVault();
            try
            {
                v.Open(server, vault);
            }
            catch (COMException ex)
            {
                throw new VaultException(string.Format(Resource.Facade_OpenVaultError, vault, server, ex.Message), ex);
            }

            if (!string.IsNullOrEmpty(workArea))
            {
                if (!v.IsWorkAreaDefined(workArea))
                {
                    v.Close();
                    throw new ImimpWorkareaNotAvailableException(string.Format(Resource.Facade_WorkAreaNotAvailableError, workArea, vault));
                }
                v.OpenWorkArea(workArea);
            }
            m_vault = v;
        }

        /// <summary>
        /// Commits the work since the last call when success is true, revokes it otherwise; the
        /// vault stays open for the next message.
        /// </summary>
        public void ReOpen(bool success)
        {
            try
            {
                if (success)
                    m_vault.Commit();
                else
                    m_vault.Revoke();
            }
            catch (Exception ex)
            {
                throw new VaultException(string.Format(success ? Resource.Facade_TransCommitError : Resource.Facade_TransRevokeError, ex.Message), ex);
            }
        }

        /// <summary>
        /// Revokes what is not committed and closes the vault. Safe to call more than once.
        /// </summary>
        public void Dispose()
        {
            if (m_vault == null)
                return;
            try
            {
                // Close revokes the uncommitted work.
                m_vault.Close();
            }
            catch (Exception ex)
            {
                log.Error(string.Format(Resource.Facade_CannotCloseRepositoryError, ex.Message), ex);
            }
            m_vault = null;
        }

        public bool IsMainAreaRO()
        {
            try
            {
                return m_vault.MainAreaReadOnly;
            }
            catch (COMException ex)
            {
                throw new VaultException(string.Format(Resource.Facade_IsROError, ex.Message), ex);
            }
        }

        /// <summary>
        /// Returns "" when all types are defined, else a line for each one that is not.
        /// </summary>
        public string CheckDocTypesAndRefTypes(string[] docTypes, string[] refTypes)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string one in docTypes.Where(t => !m_vault.IsDocTypeDefined(t)))
            {
                sb.AppendLine(string.Format(Resource.Facade_DocTypeNotDefinedMsg, one));
            }
            foreach (string one in refTypes.Where(t => !m_vault.IsRefTypeDefined(t)))
            {
                sb.AppendLine(string.Format(Resource.Facade_RefTypeNotDefinedMsg, one));
            }
            return sb.ToString().TrimEnd('\r', '\n');
        }

        public bool IsPropertyDefined(string propertyName)
        {
            return m_vault.IsPropertyDefined(propertyName);
        }

        /// <summary>
        /// The boxed AMPROPERTYTYPES of the property, or null when it is not defined.
        /// </summary>
        public object GetPropertyType(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName) || !m_vault.IsPropertyDefined(propertyName))
                return null;
            return m_vault.GetPropertyType(propertyName);
        }

        public bool IsLookupListDefined(string listName)
        {
            return m_vault.IsLookupListDefined(listName);
        }

        public string[] GetLookupListValues(string listName)
        {
            if (!m_vault.IsLookupListDefined(listName))
                throw new VaultException(string.Format(Resource.Facade_LookupListNotAvailableError, listName));
            return m_vault.GetLookupListValues(listName);
        }

        /// <summary>
        /// Whether "Table(Column)" names a defined table with that column.
        /// </summary>
        public bool IsTableDefined(string tableAndColumn)
        {
            int columnIndex = tableAndColumn.IndexOf('(');
            return columnIndex > 0 && m_vault.IsTableDefined(
                tableAndColumn.Substring(0, columnIndex).Trim(),
                tableAndColumn.Substring(columnIndex + 1).Trim().Trim(')').Trim());
        }

        /// <summary>
        /// The distinct values of the table's column.
        /// </summary>
        public string[] GetTableSingleColumn(string tableName, string columnName)
        {
            if (!m_vault.IsTableDefined(tableName, columnName))
                throw new ImimpTableNotAvailableException(string.Format(Resource.Facade_TableNotAvailableError, tableName + "(" + columnName + ")"));
            return m_vault.GetTableColumnValues(tableName, columnName).Distinct().ToArray();
        }

        public bool DocumentExists(string path)
        {
            return m_vault.FindDocument(path) != null;
        }

        public string GetIDFromPath(string path)
        {
            return Document(path).ID;
        }

        public string GetPathFromID(string id)
        {
            return DocumentByID(id).Path;
        }

        /// <summary>
        /// The property's value for the document at the path: an Int32 for an integer property,
        /// else a string; null when it is not set.
        /// </summary>
        public object DocumentProperty(string path, string propertyName)
        {
            AMDocument doc = Document(path);
            if (!m_vault.IsPropertyDefined(propertyName))
                throw new VaultException(string.Format(Resource.Facade_AmmPropertyNotAvailableError, propertyName));
            return doc.GetProperty(propertyName);
        }

        /// <summary>
        /// Stores the file as a new document and returns its ID. References are passed in the
        /// style of AMDocRef: the document ID followed directly by the reference type name.
        /// </summary>
        public string CreateDocument(string path, string file, string docType, string comment, string text,
            IDictionary<string, object> props, IList<string> refs)
        {
            AMDocument doc;
            try
            {
                doc = m_vault.CreateDocument(path, file, docType, comment, text, props);
            }
            catch (COMException ex)
            {
                throw new VaultException(string.Format(Resource.Facade_CreateDocumentError1, path, ex.Message), ex);
            }
            AddReferences(doc, refs);
            return doc.ID;
        }

        /// <summary>
        /// As CreateDocument, but when a document already stands at the path nothing is made: an
        /// equal hashProperty value gives that document's ID; else failIfExists throws, and
        /// without it "" comes back with realLocation set to the path.
        /// </summary>
        public string CreateDocument(string path, string file, string docType, string comment, string text,
            IDictionary<string, object> props, IList<string> refs, string hashProperty, bool failIfExists, out string realLocation)
        {
            realLocation = "";
            AMDocument existing = m_vault.FindDocument(path);
            if (existing == null)
                return CreateDocument(path, file, docType, comment, text, props, refs);

            object hash;
            if (!string.IsNullOrEmpty(hashProperty) && props.TryGetValue(hashProperty, out hash) && hash != null)
            {
                // An integer property keeps a UInt32 CRC as the Int32 of the same bits.
                object stored = existing.GetProperty(hashProperty);
                if (hash is uint)
                    hash = unchecked((int)(uint)hash);
                if (stored != null && string.Compare(stored.ToString(), hash.ToString(), true) == 0)
                    return existing.ID;
            }

            if (failIfExists)
                throw new VaultException(string.Format(Resource.Facade_DocumExistsError, path));
            realLocation = path;
            return "";
        }

        /// <summary>
        /// Stores the file as the next version of the document at the path and returns its ID.
        /// </summary>
        public string CreateNewVersion(string path, string file, string comment, string text,
            IDictionary<string, object> props, IList<string> refs)
        {
            AMDocument doc = Document(path);
            try
            {
                doc.AddVersion(file, comment, text, props);
            }
            catch (COMException ex)
            {
                throw new VaultException(string.Format(Resource.Facade_CreateDocumentError2, path, ex.Message), ex);
            }
            AddReferences(doc, refs);
            return doc.ID;
        }

        public void UpdateThumbnail(string id)
        {
            AMDocument doc = DocumentByID(id);
            try
            {
                doc.UpdateThumbnail();
            }
            catch (COMException ex)
            {
                throw new VaultException(string.Format(Resource.Facade_UnexpectedError2, id, ex.Message), ex);
            }
        }

        /// <summary>
        /// A file name not yet taken in the folder of fullPath: "Quote.eml" gives "Quote (1).eml",
        /// then "Quote (2).eml".
        /// </summary>
        public string GenerateUniqueName(string fullPath)
        {
            int cut = fullPath.LastIndexOfAny(new char[] { '\\', '/' });
            string folder = fullPath.Substring(0, cut + 1);
            string name = fullPath.Substring(cut + 1);
            for (int i = 1; ; i++)
            {
                string candidate = System.IO.Path.GetFileNameWithoutExtension(name) + " (" + i + ")" + System.IO.Path.GetExtension(name);
                if (!DocumentExists(folder + candidate))
                    return candidate;
            }
        }

        private AMDocument Document(string path)
        {
            AMDocument doc = m_vault.FindDocument(path);
            if (doc == null)
                throw new VaultException(string.Format(Resource.Facade_UnexpectedError1, path));
            return doc;
        }

        private AMDocument DocumentByID(string id)
        {
            AMDocument doc = m_vault.GetDocument(id);
            if (doc == null)
                throw new VaultException(string.Format(Resource.Facade_UnexpectedError1, id));
            return doc;
        }

        private void AddReferences(AMDocument doc, IList<string> refs)
        {
            foreach (string one in refs ?? new string[0])
            {
                string id = one.Substring(0, one.IndexOf('}') + 1);
                try
                {
                    doc.AddReference(id, one.Substring(id.Length));
                }
                catch (COMException ex)
                {
                    throw new VaultException(string.Format(Resource.Facade_CreateRefError, one, ex.Message), ex);
                }
            }
        }
    }
}
