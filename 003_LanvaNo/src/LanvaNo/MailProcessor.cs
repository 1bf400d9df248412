/*
 * Archives mail from an IMAP mailbox into a document vault and returns an ImportStatusReport
 * describing what happened to each message. ArchiveAllMail loads the settings into lookup
 * dictionaries, opens the vault through an AmmFacade, runs prerequisite checks, connects to the
 * mail server and then hands control to ProcessMessages. That loop gathers headers from the
 * configured folder and optionally its subfolders, filters on subject, fetches each full message,
 * filters on body and calls ImportSingleMessage, which stores the attachments first and the
 * message document last so it can reference them. Properties come from header fields, tags,
 * keyword assignments and classification, renamed to vault property names through m_PropMapping,
 * and imported messages are then deleted or moved on the server.
 */
namespace LanvaNo
{
    // MS .Net
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Collections;
    using System.Diagnostics;
    using System.IO;
    using System.Reflection;
    using System.Text.RegularExpressions;
    using System.Security.Cryptography;

    // LumiSoft.Net (Open Source .Net library)
    using LumiSoft.Net.IMAP;
    using LumiSoft.Net.IMAP.Client;
    using LumiSoft.Net.Mime;
    using LumiSoft.Net.Log;
    using System.Text;

    using LanvaNo.Settings;

    /// <summary>
    /// This class processes users request
    /// </summary>
    public class MailProcessor : IDisposable
    {
        // log4net instance
        private static readonly log4net.ILog log =
          log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType.Name);
        /// <summary>
        /// Separate logger named "IMAP", written only by ImapClient_WriteLog, so raw protocol
        /// traffic can be routed and filtered apart from this class's own log entries.
        /// </summary>
        private static readonly log4net.ILog logIMAP =
          log4net.LogManager.GetLogger("IMAP");

        // Flag for logging the events from IMAP client
        private bool m_LogImapEvents = false;

        /// <summary>
        /// Guards Dispose(bool) so the facade and IMAP client are released at most once; it is set
        /// to true after the first call whether that call came from Dispose or from the finalizer.
        /// </summary>
        private bool disposed;

        // Stores import counters by category for generating import status report
        private ImportStatusReport _statusReport;

        // Store reference to AmmFacade
        private AmmFacade m_ammFacade = new AmmFacade();

        // Store reference to imap client
        private IMAP_Client m_imap = new IMAP_Client();

        // Store the various setup parameters
        private LanvaNo.Settings.SettingsManager manager;

        /// <summary>
        /// Maps e-mail addresses to UserNames
        /// </summary>
        private UserNamesMapper m_UserNamesMapper = new UserNamesMapper();

        /// <summary>
        /// Contains definitions of tags (which property to extract, surrounded by which separator)
        /// and values extracted for each one ot them from the current email message
        /// </summary>
        private TagDefsCollection m_TagDefs = new TagDefsCollection();

        /// <summary>
        /// Determines whether a keyword is asigned to an email or not
        /// </summary>
        private StringDictionary m_PropMapping = new StringDictionary();
        
        /// <summary>
        /// This dictionary contains the assignments defined by the user
        /// keys are property names 
        /// Each element is either @lookuplistname or tablename(column)
        /// </summary>
        private StringDictionary m_Assignments = new StringDictionary();

        #region Methods
        /// <summary>
        /// Constructor
        /// </summary>
        public MailProcessor()
        {
            // The report is created once per instance and only ever appended to, so calling
            // ArchiveAllMail twice on the same object returns one report holding the entries of
            // both runs.
            _statusReport = new ImportStatusReport();
        }

        /// <summary>
        /// Process the messages according to configured parameters 
        /// </summary>
        /// <param name="manager"></param>
        /// <returns>Report containing only messages wich are new or updated</returns>
        public ImportStatusReport ArchiveAllMail(LanvaNo.Settings.SettingsManager manager)
        {
            // Must come first: every later step reads this.manager and the tag, mapping and
            // assignment dictionaries that SetConfiguration fills.
            SetConfiguration(manager);

            // The new facade is also stored in m_ammFacade so every helper below talks to the same
            // vault session; the using block disposes it when processing ends or when any of the
            // four steps throws.
            using (AmmFacade f = m_ammFacade = new AmmFacade())
            {
                // Order matters: the vault must be open before CheckPrerequisites asks it about
                // properties, tables, lookup lists and document types, and CheckPrerequisites may
                // itself connect to the mail server through CheckMoveToFolder, in which case
                // ConnectToMailServer returns at once. A VaultException, PrerequisitesException or
                // MailBoxException from these three steps leaves ArchiveAllMail without returning
                // a report.
                ConnectToVault();
                CheckPrerequisites();
                ConnectToMailServer();
                // ProcessMessages catches and logs its own failures, so a problem while importing
                // messages does not stop the report from being returned.
                ProcessMessages();
            }
            // The report holds one entry per message that was skipped by a filter, imported, or
            // failed during import; headers dropped earlier for unmapped addresses have no entry.
            return _statusReport;
        }

        /// <summary>
        /// Sets the dataset process
        /// </summary>
        /// <param name="manager"></param>
        public void SetConfiguration(LanvaNo.Settings.SettingsManager manager)
        {
             // The loops below only add to dictionaries that are never cleared, so a second call
             // on the same instance reaches m_Assignments.Add with keys already present, which
             // StringDictionary rejects with an ArgumentException.
             this.manager = manager;

            //take the TAGS from the Config File
            NameValueCollection tags = this.manager.TagsCollection.Collection;
            // Each configured tag name and value becomes one tag definition; the values are later
            // checked as vault property names by CheckProperties, and ProcessText uses the
            // definitions to pull values out of the message body.
            foreach (string key in tags.AllKeys)
            {
                m_TagDefs.AddTagDef(key, tags[key]);
            }

            // Maps a mail property name, as found in MailMessageSettings, to the vault property
            // that should receive it; StringDictionary keys ignore case, so "From" and "FROM"
            // address the same entry.
            NameValueCollection mappings = this.manager.PropertyMappingCollection.Collection;
            foreach (string key in mappings.AllKeys)
            {
                // The indexer overwrites, so when a key is repeated the last value wins instead of
                // raising an error.
                m_PropMapping[key] = mappings[key];
            }

            // Assignments map a vault property name to the source of its keywords; only the two
            // accepted forms are kept, and GetKeywordsOfAssignment relies on that.
            NameValueCollection kwds = this.manager.AssignmentsCollection.Collection;
            foreach (string key in kwds.AllKeys)
            {
                // Values are trimmed before the form is tested; an empty value makes Substring(0,
                // 1) throw ArgumentOutOfRangeException, which aborts SetConfiguration.
                string val = kwds[key].Trim();
                // "@Colors" is kept as a reference to the lookup list named Colors; the '@' is
                // stripped later in GetKeywordsOfAssignment.
                if (val.Substring(0, 1) == "@")//is lookup
                {
                    m_Assignments.Add(key, val);
                }
                else if (val.IndexOf('(') > 0 && val.IndexOf(')') > 0)//it is a table
                {
                    // Reached when '(' appears after the first character and a ')' appears
                    // anywhere, e.g. "Customers(Name)" has '(' at index 9 and is kept, while
                    // "(Name)" has it at index 0 and is dropped; values of neither form are
                    // silently left out, so no keyword property is produced for them.
                    m_Assignments.Add(key, val);
                }
            }

            // load user names mapping
            string mapFileName = Util.GetAppPath() + Path.DirectorySeparatorChar + "UserNamesMappings.txt";
            // A missing mapping file only produces a warning; the mapper stays empty and the run
            // continues.
            if (System.IO.File.Exists(mapFileName))
            {
                m_UserNamesMapper.LoadFromFile(mapFileName);
            }
            else
            {
                log.WarnFormat(Resource.MailProcessor_MapFileNotFoundWarn, mapFileName);
            }
        }

        /// <summary>
        /// Connect with Vault
        /// </summary>
        private void ConnectToVault()
        {
            // Any failure while opening the vault is logged with the full exception and then
            // converted into a VaultException, which stops ArchiveAllMail before any mailbox work
            // starts.
            try
            {
                log.InfoFormat(Resource.MailProcessor_OpenVaultMsg, manager.VaultSettings.VaultName, manager.VaultSettings.ServerName);
                // The work area is passed through as configured; CheckWorkArea later rejects an
                // empty work area when the main area is read-only.
                m_ammFacade.OpenVault(manager.VaultSettings.ServerName, manager.VaultSettings.VaultName, manager.VaultSettings.WorkArea);
                log.Info(Resource.MailProcessor_OpenVaultCompleteMsg);
            }
            catch (Exception ex)
            {
                log.Error(
                    string.Format(Resource.MailProcessor_OpenVaultError, manager.VaultSettings.VaultName, manager.VaultSettings.ServerName),
                    ex);
                // ". {2}" is appended to the two-placeholder resource text so ex.Message can ride
                // along as a third argument; the thrown VaultException carries that text only, not
                // the original exception as its inner exception.
                throw new VaultException(string.Format(
                    Resource.MailProcessor_OpenVaultError + ". {2}",
                    manager.VaultSettings.VaultName,
                    manager.VaultSettings.ServerName,
                    ex.Message));
            }
        }

        /// <summary>
        /// Handler hooked to the IMAP client's logger only when m_LogImapEvents is set; it copies
        /// Read, Text and Write entries to the IMAP logger at debug level and ignores every other
        /// entry type.
        /// </summary>
        private void ImapClient_WriteLog(object sender, WriteLogEventArgs e)
        {
            try
            {
                // The whole body is wrapped in a catch-all so a failure while formatting a log
                // line can never interrupt the IMAP conversation that raised the event.
                if (e.LogEntry.EntryType == LogEntryType.Read)
                {
                    logIMAP.DebugFormat("IMAP READ  size={0}\t'{1}'", e.LogEntry.Size, e.LogEntry.Text);
                }
                else if (e.LogEntry.EntryType == LogEntryType.Text)
                {
                    logIMAP.DebugFormat("IMAP TEXT  size={0}\t'{1}'", e.LogEntry.Size, e.LogEntry.Text);
                }
                else if (e.LogEntry.EntryType == LogEntryType.Write)
                {
                    logIMAP.DebugFormat("IMAP WRITE size={0}\t'{1}'", e.LogEntry.Size, e.LogEntry.Text);
                }
            }
            catch
            {
                // do not report errors on diagnostics
            }
        }

        /// <summary>
        /// Connects to mail server using IMAP protocol
        /// </summary>
        private void ConnectToMailServer()
        {
            // Holds the description of the stage in progress: empty before the first settings are
            // read, the server, port and SSL details while connecting, and a second resource text
            // while authenticating; the catch block reports it in place of the raw exception
            // message.
            string errDetails = "";

            try
            {
                // just to be sure
                if (m_imap == null)
                {
                    // Recreates the client if the field was cleared, so every later member access
                    // is on a live object.
                    m_imap = new IMAP_Client();
                }

                // if connected and authenticated, we're done
                if (m_imap.IsConnected && m_imap.IsAuthenticated)
                {
                    // Makes the method cheap to call repeatedly; RetrieveMailHeaders, the
                    // per-folder overload and CheckMoveToFolder call it whenever the connection
                    // looks lost.
                    return;
                }

                log.InfoFormat(Resource.MailProcessor_MailServerConnectBeginMsg, manager.MailBoxSettings.ServerName);
                // Set before Connect so that a connection failure is reported with the server
                // name, port and SSL flag it was attempting.
                errDetails = string.Format(Resource.MailProcessor_MailServerConnectFailureError1,
                    manager.MailBoxSettings.ServerName,
                    manager.MailBoxSettings.Port,
                    manager.MailBoxSettings.UseSSL);

                // The event handler is attached only when IMAP logging is switched on; each
                // connect attempt with the flag set installs a fresh Logger.
                if (m_LogImapEvents)
                {
                    // write IMAP log events onto log4net logging event
                    m_imap.Logger = new Logger();
                    m_imap.Logger.WriteLog += new EventHandler<WriteLogEventArgs>(ImapClient_WriteLog);
                }

                // Connecting and authenticating are tested separately, so a client that is
                // connected but not logged in skips straight to Authenticate.
                if (!m_imap.IsConnected)
                {
                    m_imap.Connect(
                        manager.MailBoxSettings.ServerName,
                        manager.MailBoxSettings.Port,
                        manager.MailBoxSettings.UseSSL);
                }

                errDetails = Resource.MailProcessor_MailServerConnectFailureError2;
                // errDetails was switched just above, so a failure from here on is reported as an
                // authentication problem rather than a connection problem.
                if (!m_imap.IsAuthenticated)
                {
                    m_imap.Authenticate(
                        manager.MailBoxSettings.AccountName,
                        manager.MailBoxSettings.Password);
                }
                log.Info(Resource.MailProcessor_MailServerConnectEndMsg);
            }
            catch (Exception ex)
            {
                string errMsg;

                if (errDetails.Length == 0)
                {
                    errMsg = Resource.MailProcessor_MailServerConnectFailureError3 + ex.Message;
                }
                else
                {
                    errMsg = Resource.MailProcessor_MailServerConnectFailureError3 + errDetails;
                }

                log.Error(errMsg, ex);
                // Wraps the original exception as the inner exception, which keeps the IMAP status
                // details for callers that inspect it.
                throw new MailBoxException(errMsg, ex);
            }
        }

        /// <summary>
        /// Parses mailbox adddresses and returns then as a ';' separated string
        /// </summary>
        /// <param name="arrAddresses"></param>
        /// <param name="withTranslation"></param>
        /// <returns></returns>
        private string ArrayOfMailAddressesToString(MailboxAddress[] arrAddresses, bool withTranslation)
        {
            // Builds a ';'-separated list from an envelope address array, giving "" for a null
            // array. An address that fails Util.IsValidAddress gets a second chance with all
            // spaces removed and is dropped if it still fails. The fix is written back into the
            // array element, so when RetrieveMailHeaders passes the same array a second time the
            // address is already clean and no warning repeats.
            StringBuilder sb = new StringBuilder();

            if (arrAddresses != null)
            {
                for (int i = 0; i < arrAddresses.Length; i++)
                {
                    if (!Util.IsValidAddress(arrAddresses[i].EmailAddress))
                    {
                        log.WarnFormat("   " + Resource.MailProcessor_InvalidEmailFormatWarn1, arrAddresses[i].EmailAddress);
                        arrAddresses[i].EmailAddress = arrAddresses[i].EmailAddress.Replace(" ", "");
                        if (!Util.IsValidAddress(arrAddresses[i].EmailAddress))
                        {
                            // Skipped addresses appear neither translated nor in their original
                            // form.
                            continue;
                        }
                        else
                        {
                            log.Warn("      " + Resource.MailProcessor_InvalidEmailFormatWarn2);
                        }
                    }

                    string addr;
                    // With translation the whole MailboxAddress is handed to
                    // m_UserNamesMapper.TranslateName and its result is used; without it the plain
                    // e-mail address is kept, which is how the Original* header fields are built.
                    if (withTranslation)
                    {
                        addr = m_UserNamesMapper.TranslateName(arrAddresses[i]);
                    }
                    else
                    {
                        addr = arrAddresses[i].EmailAddress;
                    }

                    // ';' goes between entries and none after the last: three valid addresses give
                    // "a;b;c", also when a left-out address follows them.
                    if (sb.Length > 0)
                        sb.Append(";");
                    sb.Append(addr);
                }
            }

            // An empty string results both for a null array and when every address was rejected.
            return sb.ToString();
        }

        /// <summary>
        /// Takes a string containing an array of addresses separated by commas
        /// Replaces existing e-mail addresses with user names
        /// Non e-mail addresses are kept unchanged
        /// Empty addresses are ignored
        /// </summary>
        /// <param name="p">System.String</param>
        /// <returns>Result of translation. System.String</returns>
        private string TranslateArrayOfEmailAddresses(string p)
        {
            p = p.Replace("\r", "").Replace("\n", "");

            //use , as delimiter to split the array
            string[] arrAddresses = p.Split(',');

            StringBuilder sb = new StringBuilder();

            // Empty pieces, as produced by ",," or a trailing comma, are skipped so they add no
            // stray separators.
            foreach (string addr in arrAddresses)
            {
                if (addr.Length > 0)
                {
                    p = m_UserNamesMapper.TranslateName(addr);

                    sb.Append(p + "; ");
                }
            }

            // Trim runs first so the trailing space is gone and TrimEnd can reach the final ';';
            // an input with no non-empty pieces yields "".
            return sb.ToString().Trim().TrimEnd(';');
        }

        // Given the root path of a POP mailbox, returns an arraylist of paths
        // to be processed. The list contains only those folders which contain
        // the root path and, of course, the root path itself.
        private List<string> GetSubFolders(string root)
        {
            // Returns the root folder followed by every server folder beneath it at any depth. The
            // root is listed first even if the server does not report it, so the caller processes
            // it exactly once.
            string[] sFolders = m_imap.GetFolders(); //will use "\\" as separator

            // The server's hierarchy separator is used to rewrite the configured root, so a
            // setting written with '\' or '/' still lines up with server paths.
            string sep = m_imap.GetFolderSeparator();
            List<string> aFolders = new List<string>();

            // First item is root
            root = root.Replace("\\", sep);
            // Example: with separator "/" a configured root "Inbox\Archive" becomes
            // "Inbox/Archive".
            root = root.Replace("/", sep);
            aFolders.Add(root);

            // Now we have to add the subfolders
            root += sep;
            foreach (string folderPath in sFolders)
            {
                // The separator appended above keeps siblings out: with root "Inbox/Archive/" the
                // folders "INBOX/Archive/2019" and "INBOX/Archive/2019/Q1" match
                // case-insensitively, while "Inbox/Archived" does not; the length test skips the
                // root itself.
                if (folderPath.Length > root.Length &&
                    folderPath.Substring(0, root.Length).ToUpper() == root.ToUpper())
                {
                    aFolders.Add(folderPath);
                }
            }

            return aFolders;
        }

            /// <summary>
            /// Create an array of mailheader from all imap folders 
            /// processed according options
            /// </summary>
            /// <returns></returns>
            private MailHeader[] RetrieveMailHeaders()
        {

            // Collects headers from every folder to process, reconnecting first if needed, and
            // returns them in folder order with each folder's messages in server order.
            if (!m_imap.IsConnected || !m_imap.IsAuthenticated)
            {
                ConnectToMailServer();
            }

            List<MailHeader> parts = new List<MailHeader>();
            List<string> foldersToProcess = new List<string>();

            // Debug.Assert only acts in debug builds; in release builds an empty folder name goes
            // straight to SelectFolder.
            Debug.Assert(manager.MailBoxSettings.FolderName != "");
            foldersToProcess.Add(manager.MailBoxSettings.FolderName);

            // The per-folder overload selects each folder again before reading it, so this
            // selection is not the one headers are read from.
            m_imap.SelectFolder(manager.MailBoxSettings.FolderName);
            // When subfolders are wanted the one-element list is replaced; GetSubFolders puts the
            // root first, so the root still appears once.
            if (manager.ApplicationSettings.ProcessSubfolders)
            {
                foldersToProcess = GetSubFolders(manager.MailBoxSettings.FolderName);
            }

            foreach (string folderName in foldersToProcess)
            {
                MailHeader[] folderParts = RetrieveMailHeaders(folderName);
                parts.AddRange(folderParts);
            }

            // The count covers every header kept across all folders, after deleted and unmapped
            // messages were dropped.
            log.InfoFormat(Resource.MailProcessor_NumOfMessagesMsg, parts.Count);

            return parts.ToArray();
        }

        /// <summary>
        /// Create an array of mail header for a specific imap folder
        /// </summary>
        /// <param name="folder"></param>
        /// <returns>MailHeader[]</returns>
        private MailHeader[] RetrieveMailHeaders(string folder)
        {
            // Reads one folder in two passes: a light fetch of UIDs and flags for every message,
            // then a per-message fetch of size, header and envelope, building a MailHeader for
            // each kept message.
            if (!m_imap.IsConnected || !m_imap.IsAuthenticated)
            {
                //we need to restore the connection automatically...
                ConnectToMailServer();
            }

            log.InfoFormat("  " + Resource.MailProcessor_FolderName, folder);

            List<MailHeader> parts = new List<MailHeader>();

            //the server is already supposed to be connected and authenticated

            m_imap.SelectFolder(folder);

            // MessagesCount reflects the folder just selected; an empty folder returns an empty
            // array without any fetch.
            if (m_imap.MessagesCount > 0)
            {
                //retrieve all headers
                IMAP_SequenceSet sequenceSet = new IMAP_SequenceSet();
                // "1:*" is the IMAP sequence set running from message 1 to the last message in the
                // folder.
                sequenceSet.Parse("1:*");

                IMAP_FetchItem[] fetchedMessages;

                //fetch UID and flags of all messages (no header or message body)
                fetchedMessages = m_imap.FetchMessages(
                    sequenceSet,
                    IMAP_FetchItem_Flags.UID | IMAP_FetchItem_Flags.MessageFlags,   // item flags
                    false,                      // do not set the \Seen flag
                    false                       // fetch by index, not UID
                );

                // This count includes messages flagged as deleted; they are dropped one by one
                // below.
                log.InfoFormat("   " + Resource.MailProcessor_NumOfHeadersMsg, fetchedMessages.Length);

                // One failing message is logged by the catch at the bottom of this loop and the
                // next one is tried.
                foreach (IMAP_FetchItem fi in fetchedMessages)
                {
                    // Placed outside the per-message try, so a stop request is not swallowed here;
                    // it leaves RetrieveMailHeaders and lands in the outer handler of
                    // ProcessMessages, ending the run.
                    CheckCloseAttempts();

                    try
                    {
                        //process header of each message
                        string mailID = fi.UID.ToString();

                        // The UID becomes the message ID for every later fetch, move and delete
                        // because UIDs stay stable within a folder when other messages are
                        // expunged, unlike sequence numbers.
                        log.DebugFormat("   " + Resource.MailProcessor_MessageUID, mailID);

                        //Skip messages tagged for deletion
                        if ((fi.MessageFlags & IMAP_MessageFlags.Deleted) == IMAP_MessageFlags.Deleted)
                        {
                            // Messages carrying the \Deleted flag are only waiting to be expunged,
                            // so they are neither fetched further nor imported.
                            log.InfoFormat("   " + Resource.MailProcessor_MessageMarkedDeleted, fi.UID.ToString());
                            continue;
                        }

                        //retrieve header fields info
                        IMAP_SequenceSet headerInfoSet = new IMAP_SequenceSet();
                        // A set holding a single UID, e.g. "42", since the fetch below is made by
                        // UID.
                        headerInfoSet.Parse(mailID);

                        // The last argument switches this fetch to UIDs, while the first pass used
                        // sequence numbers; neither pass sets the \Seen flag, so reading headers
                        // leaves messages unread on the server.
                        IMAP_FetchItem[] arrFetchedHeaders = m_imap.FetchMessages(
                            headerInfoSet,                                          // sequence set
                            IMAP_FetchItem_Flags.UID | IMAP_FetchItem_Flags.Size |
                            IMAP_FetchItem_Flags.Header | IMAP_FetchItem_Flags.Envelope,   // informacion to get
                            false,                                                  // do not set the \Seen flag
                            true                                                    // fetch by UID
                        );

                        // A UID that vanished between the two passes gives an empty result and
                        // simply produces no header.
                        if (arrFetchedHeaders.Length > 0)
                        {
                            foreach (IMAP_FetchItem header in arrFetchedHeaders)
                            {
                                // The block down to the MessageID check only writes debug output
                                // and changes nothing; the null checks keep it from throwing on
                                // envelopes missing From, Sender, To or Reply-To.
                                log.DebugFormat("MessageID = {0}", header.Envelope.MessageID);
                                log.DebugFormat("Subject = '{0}'", header.Envelope.Subject);

                                if (header.Envelope.From != null)
                                {
                                    foreach (MailboxAddress addrFrom in header.Envelope.From)
                                    {
                                        log.DebugFormat("From = {0}", addrFrom.ToMailboxAddressString());
                                    }
                                }

                                if (header.Envelope.Sender == null)
                                {
                                    log.DebugFormat("[INSTRUMENT] fetchedMessage.Envelope.Sender == null");
                                }
                                else
                                {
                                    log.DebugFormat("Sender = {0}", header.Envelope.Sender.ToMailboxAddressString());
                                }

                                if (header.Envelope.To != null)
                                {
                                    foreach (MailboxAddress addrTo in header.Envelope.To)
                                    {
                                        log.DebugFormat("To = {0}", addrTo.ToMailboxAddressString());
                                    }
                                }
                                else
                                {
                                    log.DebugFormat("[INSTRUMENT] fetchedMessage.Envelope.To == null");
                                }

                                DateTime dt = header.Envelope.Date;

                                log.DebugFormat("Date = {0}", dt.ToString("g"));

                                if (header.Envelope.InReplyTo != null)
                                {
                                    log.DebugFormat("InReplyTo = {0}", header.Envelope.InReplyTo);
                                }

                                if (header.Envelope.ReplyTo != null)
                                {
                                    foreach (MailboxAddress addrReplyTo in header.Envelope.ReplyTo)
                                    {
                                        log.DebugFormat("ReplyTo = {0}", addrReplyTo.ToMailboxAddressString());
                                    }
                                }

                                // The try only protects the warning; a null MessageID is still
                                // copied into the header and later into the report and properties.
                                try
                                {
                                    if (header.Envelope.MessageID == null)
                                        log.WarnFormat("Message (UID={0}) with subject '{1}' has null message ID", mailID, header.Envelope.Subject);
                                }
                                catch (Exception)
                                {
                                    //do nothing, we were just checking
                                }

                                // A MailHeader carries everything ProcessMessages and
                                // ImportSingleMessage need without fetching the header again.
                                MailHeader mh = new MailHeader();

                                mh.ID = mailID;
                                // Translated lists (user names) feed the From, To and CC
                                // properties, while the Original* lists keep the raw addresses for
                                // the report and the Original* properties.
                                mh.From = ArrayOfMailAddressesToString(header.Envelope.From, true);
                                mh.To = ArrayOfMailAddressesToString(header.Envelope.To, true);
                                mh.CC = ArrayOfMailAddressesToString(header.Envelope.Cc, true);
                                // These calls reuse the arrays already passed above, whose
                                // addresses may have had spaces removed in place by the first
                                // call.
                                mh.OriginalTo = ArrayOfMailAddressesToString(header.Envelope.To, false);
                                mh.OriginalCC = ArrayOfMailAddressesToString(header.Envelope.Cc, false);
                                mh.OriginalFrom = ArrayOfMailAddressesToString(header.Envelope.From, false);
                                mh.Subject = header.Envelope.Subject;
                                // The received date starts equal to the envelope date;
                                // ImportSingleMessage replaces it when a Received header can be
                                // parsed.
                                mh.DateReceived = mh.DateSent = header.Envelope.Date;
                                // The full folder path is kept so ProcessMessages can select the
                                // right folder before fetching by UID.
                                mh.FullPath = folder;
                                // Trailing separators are removed and Path.GetFileName keeps the
                                // text after the last '\' or '/', e.g. "INBOX/Archive/" becomes
                                // "Archive"; a path using another separator, such as
                                // "INBOX.Archive", is kept whole.
                                mh.CurrentFolder = Path.GetFileName(folder.TrimEnd(m_imap.GetFolderSeparator().ToCharArray()));
                                mh.Size = header.Size;
                                mh.MessageID = header.Envelope.MessageID;
                                mh.InReplyTo = header.Envelope.InReplyTo;

                                // Only checked in debug builds; release builds continue with a
                                // null MessageID.
                                Debug.Assert(mh.MessageID != null, "[ASSERTION] mh.MessageID != null");

                                // A header whose addresses include one listed in
                                // m_UserNamesMapper.Unmapped is kept only when ImportForUnmapped
                                // is set; otherwise it is dropped with a warning and never reaches
                                // the filters, the import or the report.
                                if (HasUnmappedAddresses(mh, m_UserNamesMapper.Unmapped))
                                {
                                    // if any of the addresses is not found and 
                                    // we're supposed to skip based on that, record the warning and
                                    // continue in any case
                                    if (manager.ApplicationSettings.ImportForUnmapped)
                                    {
                                        parts.Add(mh);
                                    }
                                    else
                                    {
                                        // The subject identifies the message in the log, with the
                                        // UID used instead when the subject is null.
                                        log.WarnFormat("   " + Resource.MailProcessor_UnmappedUserWarn, mh.Subject == null ? mh.ID : mh.Subject);
                                    }
                                }
                                else
                                {
                                    parts.Add(mh);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while fetching or building one header is logged and the loop
                        // moves on, so one malformed message cannot hide the rest of the folder.
                        log.Error("   " + Resource.MailProcessor_ProcessHeadersError, e);
                    }
                }
            }

            // The returned array may be empty; the caller sums the arrays of all folders.
            return parts.ToArray();
        }

        // If any one of the addresses in the To, CC, From or OriginalTo or OriginalCC is
        // found to be one of the unmapped ones, 
        // Returns true 
        private bool HasUnmappedAddresses(MailHeader mh, Dictionary<string, string> unmappedAddCollection)
        {
            // All six address fields, translated and original alike, are joined with ';' into one
            // list so a single loop can test them; a null field formats as an empty string and
            // leaves an empty entry that the split removes.
            StringBuilder allAddList = new StringBuilder();
            allAddList.AppendFormat("{0};", mh.To);
            allAddList.AppendFormat("{0};", mh.From);
            allAddList.AppendFormat("{0};", mh.CC);
            allAddList.AppendFormat("{0};", mh.OriginalTo);
            allAddList.AppendFormat("{0};", mh.OriginalFrom);
            allAddList.AppendFormat("{0}", mh.OriginalCC);

            foreach (string ad in allAddList.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (unmappedAddCollection.ContainsKey(ad.ToLower().Trim()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Puts the generated message file name in the temp folder; the result depends only on
        /// subject and format, so two messages with the same subject and format get the same temp
        /// path in turn.
        /// </summary>
        private string TempMessageFileName(Mime mess, EmailStorageFormat storageFormat)
        {
            return System.IO.Path.GetTempPath() + GenerateMessageFileName(mess, storageFormat);
        }

        /// <summary>
        /// Builds the vault and temp file name of a message from its subject. The format must
        /// already be resolved: Auto, or any value outside the switch, throws
        /// ArgumentOutOfRangeException, which is why ImportSingleMessage runs
        /// DetermineStorageFormat first.
        /// </summary>
        private string GenerateMessageFileName(Mime mess, EmailStorageFormat storageFormat)
        {
            string extension = ".eml";
            // Html falls back to ".txt" when the message has no HTML body, matching the way
            // DetermineStorageFormat chooses PlainText for such messages.
            switch (storageFormat)
            {
                case EmailStorageFormat.PlainText:
                    extension = ".txt";
                    break;

                case EmailStorageFormat.Html:
                    if (mess.BodyHtml != null)
                    {
                        extension = ".htm";
                    }
                    else
                    {
                        extension = ".txt";
                    }
                    break;

                case EmailStorageFormat.Eml:
                    extension = ".eml";
                    break;

                case EmailStorageFormat.Auto:
                default:
                    throw new ArgumentOutOfRangeException("storageFormat", "Storage format should be decided");
            }

            // "Untitled" is used when the subject is null or empty.
            string name = "Untitled";
            if (mess != null && mess.MainEntity != null && mess.MainEntity.Subject != null)
            {
                if (mess.MainEntity.Subject.Length > 0)
                    name = mess.MainEntity.Subject;
            }
            else
                log.DebugFormat(Resource.MailProcessor_NoSubjectMsg);

            // Characters illegal in Windows file names are removed, not replaced: "Re: Q3/Q4
            // report?" becomes "Re Q3Q4 report", stored as "Re Q3Q4 report.eml" in Eml format. A
            // subject made only of such characters or dots leaves an empty name, giving just the
            // extension.
            string filename = ReplaceIllegalFileNameCharacters(name);

            // limit the filename to 100 chars
            if (filename.Length > 100)
            {
                // The limit applies before the extension is added, so the longest name is 101
                // characters plus the extension.
                filename = filename.Substring(0, 100) + '~';
            }

            // A subject that already ends with the extension, such as "notes.txt" stored as plain
            // text, is not given a second ".txt"; the test ignores case.
            if (!filename.EndsWith(extension, StringComparison.CurrentCultureIgnoreCase))
            {
                filename = filename + extension;
            }

            return filename;

        }

        /// <summary>
        /// Formats a temp name for storing the attachment locally
        /// </summary>
        /// <returns></returns>
        private string TempMessageFileName(MimeEntity attachment)
        {
            // Temp location for writing an attachment's data; it uses the simple naming scheme, so
            // attachments with the same name share a temp path.
            return System.IO.Path.GetTempPath() + GenerateAttachmentFileName(attachment);
        }

        /// <summary>
        /// Generates the name of the attachment 
        /// </summary>
        /// <param name="attachment"></param>
        /// <param name="list"></param>
        /// <param name="isEmbeddedEntity"></param>
        /// <param name="format"></param>
        /// <param name="multipleRef"></param>
        /// <returns></returns>
        private string GenerateAttachmentFileName(MimeEntity attachment,
            ref Dictionary<string, List<string>> list,
            ref bool isEmbeddedEntity,
            EmailStorageFormat format,
            ref bool multipleRef)
        {
            // Chooses between the two naming schemes and caps the result length. Only Html and
            // PlainText storage with SimpleAttachmentNaming off use the content-ID-aware scheme,
            // which also records content hashes in list and may set multipleRef; in every other
            // case list, isEmbeddedEntity and multipleRef are left as the caller passed them.
            string strFilename = "";

            // Eml storage keeps embedded parts inside the message file, so no cid bookkeeping is
            // needed for it.
            if (format == EmailStorageFormat.Html || format == EmailStorageFormat.PlainText)
            {
                if (manager.ApplicationSettings.SimpleAttachmentNaming)
                    strFilename = GenerateAttachmentFileName(attachment);
                else
                    strFilename = GenerateAttachmentFileName(attachment, ref list, ref isEmbeddedEntity, ref multipleRef);
            }
            else
                strFilename = GenerateAttachmentFileName(attachment);

            // Names over 100 characters are cut and the extension is re-added after a '~': a
            // 120-character "....pdf" becomes its first 100 characters plus "~.pdf", 105
            // characters in all.
            if (strFilename.Length > 100)
            {
                string extension = Path.GetExtension(strFilename);
                strFilename = strFilename.Substring(0, 100) + '~' + extension;
            }

            return strFilename;
        }

        /// <summary>
        /// Generates the name of the attachment 
        /// </summary>
        /// <param name="attachment"></param>
        /// <returns>System.String</returns>
        private string GenerateAttachmentFileName(MimeEntity attachment)
        {
            // The name comes from the Content-Disposition filename, else the Content-Type name,
            // else the Content-ID, else "Unnamed attachment"; it is then cleaned by GetValidName
            // without the embedded-name rule.
            string rawName = "Unnamed attachment";
            if (!string.IsNullOrEmpty(attachment.ContentDisposition_FileName))
            {
                rawName = attachment.ContentDisposition_FileName;
            }
            else if (!string.IsNullOrEmpty(attachment.ContentType_Name))
            {
                rawName = attachment.ContentType_Name;
            }
            else if (!string.IsNullOrEmpty(attachment.ContentID))
            {
                rawName = attachment.ContentID;
            }

            // The MIME type supplies an extension when the chosen name has none.
            return GetValidName(rawName, attachment.ContentTypeString, false);
        }

        /// <summary>
        /// Generates the name of the attachment 
        /// </summary>
        /// <param name="attachment"></param>
        /// <param name="list">lists the names of attachments by its content's hash code</param>
        /// <param name="isEmbeddedEntity">Indicates whether the current attachment is inline or not</param>
        /// <returns>System.String</returns>
        private string GenerateAttachmentFileName(MimeEntity attachment,
            ref Dictionary<string, List<string>> list,
            ref bool isEmbeddedEntity,
            ref bool multipleRef)
        {
            // Content-ID-aware naming: inline parts are named from their Content-ID and every part
            // with data is recorded in list under an MD5 of its bytes, so identical content is
            // stored once and the HTML body can later point at the saved file.
            string validName = "Unnamed attachment";
            // A new GUID string is the fallback name when the part has no Content-ID, filename or
            // Content-Type name.
            string fileName = Guid.NewGuid().ToString();
            string hashKey;
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();

            // Reset on every call so one inline part does not mark later parts as embedded; the
            // caller accumulates the flag itself.
            isEmbeddedEntity = false;

            // The Content-ID is tried first here, unlike the simple scheme, because it is the name
            // the HTML body uses in its "cid:" references.
            if (!string.IsNullOrEmpty(attachment.ContentID))
            {
                fileName = attachment.ContentID;
                isEmbeddedEntity = true;
            }
            else if (!string.IsNullOrEmpty(attachment.ContentDisposition_FileName))
            {
                fileName = attachment.ContentDisposition_FileName;
            }
            else if (!string.IsNullOrEmpty(attachment.ContentType_Name))
            {
                fileName = attachment.ContentType_Name;
            }

            // Angle brackets are removed, so "<image001.png@01D2>" becomes "image001.png@01D2"; a
            // name made only of '<' and '>' leaves an empty array and [0] throws
            // IndexOutOfRangeException.
            fileName = fileName.Split(new char[] { '<', '>' }, StringSplitOptions.RemoveEmptyEntries)[0];
            // For an embedded part GetValidName keeps the text before '@', so the example above is
            // saved as "image001.png".
            validName = GetValidName(fileName, attachment.ContentTypeString, isEmbeddedEntity);

            //the process of getting mapping names to saved files
            if (attachment.Data != null && attachment.Data.Length > 0)
            {
                // The key is the hyphen-separated hex form of the MD5 of the part's bytes, so two
                // parts with identical content get the same key regardless of their names.
                hashKey = BitConverter.ToString(provider.ComputeHash(attachment.Data));
                List<string> fileNames = new List<string>();

                //if not in our list, insert it
                if (!list.ContainsKey(hashKey))
                {
                    // First occurrence: the entry holds the name used in the body's references and
                    // the file name actually stored.
                    fileNames.Add(fileName);
                    fileNames.Add(validName);
                }
                else
                {//otherwise insert it by a new guid and store the reference to the actual file saved
                    // Repeat occurrence: its own reference name is paired with the first
                    // occurrence's stored name, so GetBodyHtml rewrites both references to the one
                    // saved file.
                    fileNames.Add(fileName);
                    fileNames.Add(list[hashKey][1]);
                    // A fresh GUID key keeps the repeat from colliding with the first entry in the
                    // dictionary.
                    hashKey = Guid.NewGuid().ToString();
                    multipleRef = true;
                }

                // multipleRef is set but never cleared here; ImportSingleMessage passes a fresh
                // false for each part and skips storing the part when it comes back true.
                list.Add(hashKey, fileNames);
            }

            return validName;
        }

        /// <summary>
        /// Gets a filename valid for windows
        /// </summary>
        /// <param name="originalName">The original name</param>
        /// <param name="contentType">The mime type of the file being processed</param>
        /// <param name="isEmbedded">Whether it is an embedded file or not</param>
        /// <returns></returns>
        private string GetValidName(string originalName, string contentType, bool isEmbedded)
        {
            // Turns a raw name into a usable file name: illegal characters are removed and, for
            // embedded parts, everything from the first '@' is cut off. When the result has no
            // extension one is taken from MimeTypes.List by the content type, e.g. if the list
            // maps "image/png" to "png", "logo" becomes "logo.png"; an unlisted type leaves the
            // name without an extension.
            string rawName = ReplaceIllegalFileNameCharacters(originalName);
            // Content-IDs often look like "name@domain"; only the part before '@' is kept.
            if (isEmbedded)
                rawName = rawName.Split('@')[0];

            // if it has no extension, calculate a new one!
            if (!Path.HasExtension(rawName))
            {
                // keep in mind that contentTypes may look like 'image/jpeg; name="PastedGraphic-1.png"'
                if (contentType != null)
                {
                    // Only the part before the first ';' names the MIME type, so 'image/jpeg;
                    // name="x.png"' is looked up as "image/jpeg".
                    string[] contentTypeSegments = contentType.Split(';');
                    if (contentTypeSegments.Length > 0)
                    {
                        string mimeType = contentTypeSegments[0].ToLower().Trim();
                        // The lookup key is lowercased and trimmed first, so "Image/PNG " finds
                        // the same entry as "image/png".
                        if (MimeTypes.List.ContainsKey(mimeType))
                        {
                            rawName = rawName + "." + MimeTypes.List[mimeType];
                        }
                    }
                }
            }

            return rawName;
        }

        /// <summary>
        /// Gets rid of the illegal filename characters
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private string ReplaceIllegalFileNameCharacters(string p)
        {
            // replace invalid file name characters => \ / : * ? " < > |
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();

            // Each character that Path.GetInvalidFileNameChars reports for the platform is
            // removed; on Windows this covers \ / : * ? " < > | and control characters.
            foreach (char ch in invalidFileNameChars)
            {
                p = p.Replace(ch.ToString(), "");
            }

            // Leading dots go after the separators are removed, so "..\secret" becomes "..secret"
            // and then "secret".
            p = p.TrimStart('.');

            return p.Trim();
        }

        /// <summary>
        /// Determines the best available encoding for the given input string
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        private static Encoding BestEncodingForString(string inputString)
        {
            // Uses the code page of Encoding.Default, the system ANSI code page on .NET Framework,
            // with exception fallbacks so an unrepresentable character throws instead of being
            // silently replaced.
            Encoding enc = Encoding.GetEncoding(Encoding.Default.CodePage,
                new EncoderExceptionFallback(), new DecoderExceptionFallback());
            // Encoding the whole string into a scratch buffer is the test; the bytes are
            // discarded. Example: "café" fits the Western European code page and keeps it, while a
            // string containing a Greek or CJK letter there throws and falls back to UTF-16.
            try
            {
                // Grab bytes according to the current encoding instance,
                // whatever it is
                byte[] buffer = new byte[enc.GetMaxByteCount(inputString.Length)];
                enc.GetBytes(inputString, 0, inputString.Length,
                             buffer, 0);

                return enc;
            }
            catch (EncoderFallbackException)
            {
                // Encoding.Unicode is UTF-16 little-endian; StreamWriter writes its byte order
                // mark, so readers can tell the file apart from an ANSI one.
                return Encoding.Unicode;
            }
        }

        /// <summary>
        /// Writes a string into a file
        /// </summary>
        /// <param name="str">the string to write</param>
        /// <param name="filename">the full path of the file to write into</param>
        private static void WriteStringToTextFile(string str, string filename)
        {
            // try to use ANSI unless the text requires Unicode
            Encoding enc = BestEncodingForString(str);

            // A differing encoding name means the fallback was taken; the warning names the
            // encoding actually used.
            if (enc.EncodingName != Encoding.Default.EncodingName)
            {// is a fall-back
                log.WarnFormat(Resource.MailProcessor_NotANSIWarn, enc.EncodingName);
            }

            // The file is overwritten, not appended to; no byte order mark is written for the ANSI
            // code page.
            using (StreamWriter stream = new StreamWriter(filename, false, enc))
            {
                stream.Write(str);
                stream.Close();
            }
        }

        /// <summary>
        /// Writes a string into a file
        /// </summary>
        /// <param name="str">the string to write</param>
        /// <param name="filename">the full path of the file to write into</param>
        /// <param name="enc"></param>
        private static void WriteStringToHtmlFile(string str, string filename, Encoding enc)
        {
            // Writes with the encoding the caller picks, overwriting any existing file;
            // ImportSingleMessage passes UTF-8, whose StreamWriter output starts with a byte order
            // mark.
            using (StreamWriter stream = new StreamWriter(filename, false, enc))
            {
                stream.Write(str);
                stream.Close();
            }
        }

        /// <summary>
        /// Writes a string into a file
        /// </summary>
        /// <param name="str">the string to write</param>
        /// <param name="filename">the full path of the file to write into</param>
        private static void WriteStringToFile(string str, string filename)
        {
            // try to use ANSI unless the text requires Unicode
            Encoding enc = BestEncodingForString(str);

            // Same ANSI-or-UTF-16 choice and warning as WriteStringToTextFile.
            if (enc.EncodingName != Encoding.Default.EncodingName)
            {// is a fall-back
                log.WarnFormat(Resource.MailProcessor_NotANSIWarn, enc.EncodingName);
            }

            using (StreamWriter stream = new StreamWriter(filename, false, enc))
            {
                stream.Write(str);
                stream.Close();
            }
        }

        /// <summary>
        /// Processes each one of the headers, imports the messages and their respecives attachments
        /// </summary>
        private void ProcessMessages()
        {

            // Per-run tallies of imported and skipped messages, updated as each header is handled.
            int okMsgCounter = 0;
            int skipMsgCounter = 0;

            try
            {
                //Retrieves message header of all available messages
                log.Info(Resource.MailProcessor_GetHeadersMsg);
                //Lists all IMAP folders (there is no way witht the API to figure out if these are folders
                //or have messages)
                MailHeader[] mailHeaders = RetrieveMailHeaders();

                // With no headers the method returns before WriteOutUnrecognizedUsers, so the
                // unmapped-users file is written only when at least one header remains.
                if (mailHeaders.Length == 0)
                {
                    log.Info(Resource.MailProcessor_NoMessagesMsg);
                    return;
                }

                // just for informative purposes
                WriteOutUnrecognizedUsers();

                // From here on each header is handled in turn: subject filter, full fetch, body
                // filter, import, then marking on the server.
                log.Info(Resource.MailProcessor_ProcessMessagesBeginMsg);
                foreach (MailHeader mh in mailHeaders)
                {
                    // A stop request here is outside the per-message try, so it reaches the outer
                    // catch and ends the loop; one raised deeper, inside RetrieveMessage or
                    // ImportSingleMessage, is logged as a message failure and the next pass
                    // through this line then ends the run.
                    CheckCloseAttempts();

                    if (!string.IsNullOrEmpty(mh.FullPath))
                    {
                        // UIDs are only unique within a folder, so the message's own folder must
                        // be selected before fetching, moving or deleting by UID.
                        m_imap.SelectFolder(mh.FullPath);
                    }

                    //Check if subject or body is to be skipped according to filters
                    string reason;
                    bool mustSkip = false;

                    if (mh == null)
                    {
                        mustSkip = true;
                        reason = Resource.MailProcessor_NullHeaderMsg;
                    }
                    else
                    {
                        // The subject is tested against the ignore and required lists; the
                        // resource text names the subject as the part that caused a skip in the
                        // reason.
                        mustSkip = ShouldBeSkipped(
                            mh.Subject,
                            manager.Filters.IgnoreIfSubjectContains,
                            manager.Filters.RequiredInSubject,
                            manager.ApplicationSettings.UseCaseSensitiveSearch,
                            Resource.MailProcessor_MessageSubjectMsg,
                            out reason);
                    }
                    // A skipped message is reported but MarkMessageAsProcessed is not called, so
                    // it stays in place on the server and is evaluated again on the next run.
                    if (mustSkip)
                    {
                        // do not report errors on headers
                        MessageInfo messageInfo = new MessageInfo();

                        // The report shows the original, untranslated addresses.
                        messageInfo.ID = mh.MessageID;
                        messageInfo.Status = ImportStatus.Skipped;
                        messageInfo.StatusMessage = reason;
                        messageInfo.From = mh.OriginalFrom;
                        messageInfo.To = mh.OriginalTo;
                        messageInfo.Subject = mh.Subject;
                        messageInfo.DateSent = mh.DateSent;
                        messageInfo.DateReceived = mh.DateReceived;
                        messageInfo.DateProcessed = DateTime.Now;

                        // Report entries follow processing order; ImportSingleMessage adds its own
                        // entry for messages that pass both filters.
                        _statusReport.Messages.Add(messageInfo);

                        skipMsgCounter++;

                        // LogSkipped decides whether skips appear at info level or only at debug
                        // level.
                        if (manager.ApplicationSettings.LogSkipped)
                        {
                            log.InfoFormat("   " + Resource.MailProcessor_SkipMessageMsg, mh.Subject, reason);
                        }
                        else
                        {
                            log.DebugFormat("   " + Resource.MailProcessor_SkipMessageMsg, mh.Subject, reason);
                        }
                    }
                    else
                    {
                        // retrieve full message
                        log.InfoFormat(Resource.MailProcessor_GetMessageMsg, mh.Subject, mh.Size);

                        try
                        {
                            // The full message is fetched by UID; null means the server returned
                            // nothing or no message data.
                            Mime mess = RetrieveMessage(mh.ID);

                            // A missing message is recorded as skipped rather than failed.
                            if (mess == null)
                            {
                                mustSkip = true;
                                reason = Resource.MailProcessor_NullEntityMsg;
                            }
                            else
                            {
                                // The body filter works on GetBodyText, i.e. the plain text part,
                                // or the HTML part reduced to text when no plain part exists.
                                mustSkip = ShouldBeSkipped(
                                    GetBodyText(mess),
                                    manager.Filters.IgnoreIfBodyContains,
                                    manager.Filters.RequiredInBody,
                                    manager.ApplicationSettings.UseCaseSensitiveSearch,
                                    Resource.MailProcessor_MessageBodyMsg,
                                    out reason);
                            }

                            // Same reporting as the subject skip above; the message stays on the
                            // server.
                            if (mustSkip)
                            {
                                //do not report errors on header
                                MessageInfo messageInfo = new MessageInfo();

                                messageInfo.ID = mh.MessageID;
                                messageInfo.Status = ImportStatus.Skipped;
                                messageInfo.StatusMessage = reason;
                                messageInfo.From = mh.OriginalFrom;
                                messageInfo.To = mh.OriginalTo;
                                messageInfo.Subject = mh.Subject;
                                messageInfo.DateSent = mh.DateSent;
                                messageInfo.DateReceived = mh.DateReceived;
                                messageInfo.DateProcessed = DateTime.Now;

                                _statusReport.Messages.Add(messageInfo);

                                skipMsgCounter++;

                                if (manager.ApplicationSettings.LogSkipped)
                                {
                                    log.InfoFormat("   " + Resource.MailProcessor_SkipMessageMsg, mh.Subject, reason);
                                }
                                else
                                {
                                    log.DebugFormat("   " + Resource.MailProcessor_SkipMessageMsg, mh.Subject, reason);
                                }
                            }
                            else
                            {
                                // Keep receiving attachment or message import errors so the real message is not
                                // obscured by the non-import of other messages
                                ImportSingleMessage(mh, mess);

                                // At this point the message was imported successfully.
                                okMsgCounter++;
                                // Runs only after ImportSingleMessage returned without an
                                // exception; if moving or deleting throws, the handlers below log
                                // it after the documents and the report entry are already stored.
                                MarkMessageAsProcessed(mh.ID);
                            } // if...else mustSkip
                        }
                        catch (ImimpWorkareaNotAvailableException wax)
                        {
                            log.Warn(string.Format("   " + Resource.MailProcessor_MessageImportFailureWarn, mh.Subject, wax.Message), wax);
                            // This and the next two rethrows end the foreach; the outer catch of
                            // this method logs them and returns normally, so the remaining
                            // messages are left for a later run and ArchiveAllMail still returns
                            // the report.
                            throw;
                        }
                        catch (ImimpTableNotAvailableException tbx)
                        {
                            log.Warn(string.Format("   " + Resource.MailProcessor_MessageImportFailureWarn, mh.Subject, tbx.Message), tbx);
                            throw;
                        }
                        catch (System.IO.IOException iox)
                        {
                            // Give up and abort the process
                            log.Warn(string.Format("   " + Resource.MailProcessor_MessageImportFailureWarn, mh.Subject, iox.Message), iox);
                            throw;
                        }
                        catch (IMAP_ClientException mailex)
                        {
                            // IMAP errors for one message are logged with their status code and
                            // server response text, and the loop goes on to the next message.
                            string errorDetail = string.Format(Resource.MailProcessor_ImapClientError,
                                mailex.Message,
                                mailex.StatusCode,
                                mailex.ResponseText);

                            log.Warn(string.Format("   " + Resource.MailProcessor_MessageImportFailureWarn, mh.Subject, errorDetail), mailex);
                        }
                        catch (Exception ex)
                        {
                            // Any other failure, including a stop request raised inside the
                            // import, is logged as a warning for this message only; the loop
                            // continues.
                            log.Warn(string.Format("   " + Resource.MailProcessor_MessageImportFailureWarn, mh.Subject, ex.Message), ex);
                        }

                    } // end else
                } // end foreach MailHeader 
            }
            catch (IMAP_ClientException mailex)
            {
                // Reached for IMAP errors outside the per-message handling, for example while
                // listing or reading folders.
                string errorDetail = string.Format(Resource.MailProcessor_ImapClientError,
                    mailex.Message,
                    mailex.StatusCode,
                    mailex.ResponseText);

                log.Error(Resource.MailProcessor_MessageImportFailureError + errorDetail, mailex);
            }
            catch (Exception ex)
            {
                // Catches everything else that ends the run, including the rethrown vault and I/O
                // errors and a stop request; nothing propagates to ArchiveAllMail.
                log.Error(Resource.MailProcessor_MessageImportFailureError, ex);
            }
        }

        private string SafeGetDirectoryName(string strDocFullPathName)
        {
            // Path.GetDirectoryName returns null for a root path such as "\", so "\" is returned
            // instead and Path.Combine in StoreAttachment always receives a directory.
            string dirName = Path.GetDirectoryName(strDocFullPathName);
            if (dirName == null)
            {
                dirName = "\\";
            }

            return dirName;
        }

        private void WriteOutUnrecognizedUsers()
        {
            // Writes each unmapped address and its value as "key = value" lines, only when the
            // setting asks for it and at least one address is unmapped.
            if (manager.ApplicationSettings.StoreUnmappedUsers &&
                m_UserNamesMapper.Unmapped.Count > 0)
            {
                // get the path for the log file
                string logPath = Path.GetFileName(manager.ApplicationSettings.UnmappedUsersFile);
                // write it into the Logs folder under the working path ( 'log' ) + mailbox name
                logPath = Path.Combine(Path.Combine("Logs", manager.MailBoxSettings.AccountName), logPath);

                if (!Util.IsWriteAllowed(Util.GetAppPath()))
                {
                    logPath = Path.Combine(Util.GetDefaultDirectory(), logPath);
                }
                else
                {
                    logPath = Path.Combine(Util.GetAppPath(), logPath);
                }

                StringBuilder sb = new StringBuilder();
                foreach (string key in m_UserNamesMapper.Unmapped.Keys)
                {
                    sb.AppendFormat("{0} = {1}{2}", key, m_UserNamesMapper.Unmapped[key], Environment.NewLine);
                }

                // A write failure, such as a missing "Logs\<account>" directory, which
                // StreamWriter does not create, is only warned about and the run continues.
                try
                {
                    WriteStringToTextFile(sb.ToString(), logPath);
                    log.InfoFormat("   " + Resource.MailProcessor_UnmappedListSaveMsg, logPath);
                }
                catch (Exception e)
                {
                    log.Warn(Resource.MailProcessor_UnmappedListSaveError, e);
                }
            }
        }
        /// <summary>
        /// Reduces HTML to plain text for filtering, classification and tag extraction. Line breaks
        /// become spaces first, so the later patterns can span the whole text without
        /// RegexOptions.Singleline. Head, script and style blocks are removed with their contents,
        /// layout tags become tabs or carriage returns, every other tag is dropped, common entities
        /// are decoded and whitespace is collapsed. On any exception the unchanged source is
        /// returned.
        /// </summary>
        private string StripHTML(string source)
        {
            try
            {
                string result;

                // Remove new lines since they are not visible in HTML
                result = source.Replace("\r", " ");
                // After this step the text has no line breaks, so later carriage returns come only
                // from the tag replacements.
                result = result.Replace("\n", " ");

                // Remove tab characters
                result = result.Replace("\t", string.Empty);

                // Remove multiple white spaces from HTML
                result = Regex.Replace(result, "( )+", " ");

                // Remove HEAD tag
                result = Regex.Replace(result, @"<( )*head([^>])*>", "<head>", RegexOptions.IgnoreCase);
                // Tags with attributes or stray spaces, such as "< head lang=en>" or "</ head >",
                // are rewritten to plain "<head>" and "</head>" so the next pattern can find them.
                result = Regex.Replace(result, @"(<( )*(/)( )*head( )*>)", "</head>", RegexOptions.IgnoreCase);
                // The greedy ".*" removes everything from the first "<head>" to the last
                // "</head>".
                result = Regex.Replace(result, @"(<head>).*(</head>)", string.Empty, RegexOptions.IgnoreCase);

                // Remove any JavaScript
                result = Regex.Replace(result, @"<( )*script([^>])*>", "<script>", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(<( )*(/)( )*script( )*>)", "</script>", RegexOptions.IgnoreCase);
                // The lazy ".*?" removes each script block separately, so text between two scripts
                // survives.
                result = Regex.Replace(result, @"(<script>).*?(</script>)", string.Empty, RegexOptions.IgnoreCase);

                // Remove any CSS
                result = Regex.Replace(result, @"<( )*style([^>])*>", "<style>", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(<( )*(/)( )*style( )*>)", "</style>", RegexOptions.IgnoreCase);
                // Style blocks are removed the same way as scripts, contents included.
                result = Regex.Replace(result, @"(<style>).*?(</style>)", string.Empty, RegexOptions.IgnoreCase);

                // insert tabs in spaces of <td> tags
                result = Regex.Replace(result, @"<( )*td([^>])*>", "\t", RegexOptions.IgnoreCase);

                // insert line breaks in places of <BR> and <LI> tags
                result = Regex.Replace(result, @"<( )*br( )*>", "\r", RegexOptions.IgnoreCase);
                // br and li each become one carriage return; div, tr and p below become two,
                // marking paragraph-like breaks.
                result = Regex.Replace(result, @"<( )*li( )*>", "\r", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"<( )*div([^>])*>", "\r\r", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"<( )*tr([^>])*>", "\r\r", RegexOptions.IgnoreCase);
                // "[^>]*" accepts any text after the "p", so tags such as "<pre>" and "<param
                // ...>" also become two carriage returns.
                result = Regex.Replace(result, @"<( )*p([^>])*>", "\r\r", RegexOptions.IgnoreCase);

                // Remove HTML tags
                result = Regex.Replace(result, @"<[^>]*>", string.Empty, RegexOptions.IgnoreCase);

                // Replace special characters
                result = Regex.Replace(result, @" ", " ", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&bull;", " * ", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&lsaquo;", "<", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&rsaquo;", ">", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&trade;", "(tm)", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&frasl;", "/", RegexOptions.IgnoreCase);
                // Entities are decoded after tags are removed, so an encoded "&lt;b&gt;" survives
                // as the text "<b>".
                result = Regex.Replace(result, @"&lt;", "<", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&gt;", ">", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&copy;", "(c)", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"&reg;", "(r)", RegexOptions.IgnoreCase);
                // Remaining entities with two to six characters between '&' and ';' are dropped,
                // such as "&hellip;".
                result = Regex.Replace(result, @"&(.{2,6});", string.Empty, RegexOptions.IgnoreCase);

                // Remove spaces between two CRs
                result = result.Replace("\n", "\r");
                // Spaces between two line or cell marks are removed, e.g. "\r   \r" becomes
                // "\r\r", so the run collapsing below sees adjacent characters.
                result = Regex.Replace(result, @"(\r)( )+(\r)", "\r\r", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(\t)( )+(\t)", "\t\t", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(\t)( )+(\r)", "\t\r", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(\r)( )+(\t)", "\r\t", RegexOptions.IgnoreCase);
                result = Regex.Replace(result, @"(\r)(\t)+(\r)", "\r\r", RegexOptions.IgnoreCase);
                // Tabs right after a carriage return are folded into one, so an indented line
                // starts with a single tab.
                result = Regex.Replace(result, @"(\r)(\t)+", "\r\t", RegexOptions.IgnoreCase);

                // Remove any multiple CRs
                string cr3 = "\r\r\r";
                string tab5 = "\t\t\t\t\t";
                // The bound is re-read each pass while the text shrinks, so the loop runs at most
                // as many times as the text has characters.
                for (int i = 0; i < result.Length; i++)
                {
                    result = result.Replace(cr3, "\r\r");
                    result = result.Replace(tab5, "\t\t\t\t");
                    cr3 += "\r";
                    tab5 += "\t";
                }

                return result;
            }
            catch (Exception ex)
            {
                // The exception is passed as the format argument and the caller gets the raw HTML
                // back.
                log.ErrorFormat(Resource.MailProcessor_Html2TextError, ex);
                return source;
            }
        }
        /// <summary>
        /// Prefers the plain-text part and strips HTML only when no plain part exists; a message
        /// with neither yields "". Filters, classification, keyword assignment and tag extraction
        /// all read the body through this method.
        /// </summary>
        private string GetBodyText(Mime mess)
        {
            if (mess.BodyText != null)
            {
                return mess.BodyText;
            }
            else if (mess.BodyHtml != null)
            {
                return StripHTML(mess.BodyHtml);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Gets the full Html text
        /// </summary>
        /// <param name="mess">The message retrieved to fetch the information</param>
        /// <returns>a string with the html, if exists. 
        /// If there is no HTML, it returns the plain text as is</returns>
        private string GetBodyHtml(Mime mess)
        {
            // Returns the HTML part as is, else the plain text with a warning, else "" with an
            // error entry.
            if (mess.BodyHtml != null)
            {
                return mess.BodyHtml;
            }
            else
            {
                // Logged for each message stored as HTML without an HTML part.
                log.WarnFormat(Resource.MailProcessor_NoHtmlWarn);
                if (mess.BodyText != null)
                {
                    return mess.BodyText;
                }
                else
                {
                    log.ErrorFormat(Resource.MailProcessor_NoHtmlNoTxtWarn);
                    return "";
                }
            }
        }


        /// <summary>
        ///  Gets the full html of the body with the 
        /// embedded references changed to the saved files
        /// </summary>
        /// <param name="mess">The message retrieved to fetch the information</param>
        /// <param name="attachments">the attachments already saved in the DMS</param>
        /// <returns>System.String</returns>
        private string GetBodyHtml(Mime mess, Dictionary<string, List<string>> attachments)
        {
            // Rewrites inline references to point at the stored attachment files; without an HTML
            // part it falls back to the plain version above.
            if (mess.BodyHtml == null)
                return GetBodyHtml(mess);

            // Every entry of the names dictionary is applied in turn, including the GUID-keyed
            // repeats, so each cid used in the body is rewritten.
            string result = mess.BodyHtml;
            foreach (string key in attachments.Keys)
            {
                // Index 0 is the reference name from the Content-ID, index 1 the file name
                // actually stored.
                string oldInlineResource = attachments[key][0];
                string newInlineResource = attachments[key][1];
                string replacementString;

                // In this non-verbatim literal \b is a backspace character, so the pattern is
                // "cid:", optional backspaces, the escaped reference name, and a lookahead for a
                // non-word character such as the closing quote; e.g. src="cid:image001.png@01D2"
                // becomes src="image001.png".
                replacementString = string.Format("cid:\b*{0}(?=\\W)", Regex.Escape(oldInlineResource));

                // Matching ignores case and culture, so "CID:" references are rewritten too.
                result = Regex.Replace(result, replacementString, newInlineResource, RegexOptions.CultureInvariant | RegexOptions.IgnoreCase);
            }
            return result;
        }

        /// <summary>
        /// Gets the body.
        /// First checks for HTML, and falls back to text if HTML is not present.
        /// If all is absent, returns empty
        /// </summary>
        /// <param name="mess"></param>
        /// <returns></returns>
        private string GetBodyAuto(Mime mess)
        {

            // Prefers HTML, then plain text, then "".
            if (mess.BodyHtml != null)
            {
                return mess.BodyHtml;
            }
            else if (mess.BodyText != null)
            {
                return mess.BodyText;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Imports a message and its attachments into the doc manager
        /// </summary>
        /// <param name="mh"></param>
        /// <param name="mess"></param>
        private void ImportSingleMessage(MailHeader mh, Mime mess)
        {
            // Imports one message. Properties are gathered into one dictionary keyed by vault
            // property name, each attachment is stored and its document reference collected, then
            // the body is written to a temp file, hashed and stored with those references. The
            // finally block adds one report entry and deletes the temp file whether the import
            // worked or not, and passes the outcome to m_ammFacade.ReOpen. Any exception is
            // rethrown so ProcessMessages does not mark the message as processed.
            object dateReceived;
            bool success = false;
            bool isEmbeddedMessage = false;
            // Becomes true once any processed part was named from its Content-ID; it decides
            // whether GetMessageBody rewrites cid references in the HTML body.
            bool isEmbedded = false;

            string warnLog = "";
            string tempCurrMsgFilename = "";
            string currentAttachmentName;

            // Document references, one per stored attachment, handed to the message document when
            // it is created.
            List<string> listOfAttachments = new List<string>();
            //<hashkey of the attachment, <name-formerID,name-actualSaved>>
            Dictionary<string, List<string>> docNamesList = new Dictionary<string, List<string>>();

            //Helper class for reporting the import status
            MessageInfo messageInfo = new MessageInfo();

            // Checked before any vault work begins for this message.
            CheckCloseAttempts();

            try
            {
                // Recreated inside the try so the entry added in the finally block always holds
                // this message's data.
                messageInfo = new MessageInfo(); // helper class for reporting the import status

                messageInfo.ID = mh.MessageID;
                messageInfo.From = mh.OriginalFrom;
                messageInfo.To = mh.OriginalTo;
                messageInfo.Subject = mh.Subject;
                messageInfo.DateReceived = mh.DateReceived;
                messageInfo.DateSent = mh.DateSent;

                // Keys are vault property names; values are strings, dates as strings, or the hash
                // object.
                Dictionary<string, object> props = new Dictionary<string, object>();

                //Determines the file type of the message: EML, HTML or TXT
                EmailStorageFormat storageFormat = DetermineStorageFormat(mess, ref isEmbeddedMessage);

                // The message goes to the default target folder; the store loop near the end
                // creates one message document per entry of this array.
                string[] arrTargetFolders = new string[] { manager.VaultSettings.DefaultTargetFolder };

                // Subject and body text are classified against the keyword-to-folder settings; the
                // result is a string like ";Finance;Legal;" or null when nothing matched.
                string categorization = Classify(mess.MainEntity.Subject + " " + this.GetBodyText(mess),
                    this.manager.KeywordsAndFoldersCollection.Collection);

                //do not report errors on status message
                dateReceived = GetDateReceived(mess.MainEntity.HeaderString);
                // When the Received header gives a date it replaces the envelope date both for the
                // property and for the report.
                if (dateReceived != null)
                {
                    mh.DateReceived = (DateTime)dateReceived;
                    messageInfo.DateReceived = mh.DateReceived;
                }

                // Add message properties to AMM
                AddToAmmPropertyBag(props, manager.MailMessageSettings.From, mh.From);
                // AddToAmmPropertyBag uses Dictionary.Add, so two mail fields mapped to the same
                // vault property throw an ArgumentException and the import fails; fields without a
                // mapping are left out.
                AddToAmmPropertyBag(props, manager.MailMessageSettings.To, mh.To);
                AddToAmmPropertyBag(props, manager.MailMessageSettings.CC, mh.CC);
                AddToAmmPropertyBag(props, manager.MailMessageSettings.Subject, mh.Subject);
                AddToAmmPropertyBag(props, manager.MailMessageSettings.MessageID, mh.MessageID);
                AddToAmmPropertyBag(props, manager.MailMessageSettings.InReplyTo, mh.InReplyTo);
                AddToAmmPropertyBag(props, manager.MailMessageSettings.OriginalTo, mh.OriginalTo);
                AddToAmmPropertyBag(props, manager.MailMessageSettings.OriginalCC, mh.OriginalCC);
                AddToAmmPropertyBag(props, manager.MailMessageSettings.OriginalFrom, mh.OriginalFrom);
                AddToAmmPropertyBag(props, manager.MailMessageSettings.CategorizationProperty, categorization);

                // Dates are converted to UTC and formatted with the current culture's default
                // pattern.
                AddToAmmPropertyBag(props, manager.MailMessageSettings.DateSent,
                    mh.DateSent.ToUniversalTime().ToString());

                // The received date is written when a Received header was parsed, or, with
                // DateReceivedIsNullIfMissing off, the envelope date is written in its place;
                // otherwise the property is left unset.
                if (dateReceived != null || !manager.ApplicationSettings.DateReceivedIsNullIfMissing)
                {
                    AddToAmmPropertyBag(props, manager.MailMessageSettings.DateReceived,
                        mh.DateReceived.ToUniversalTime().ToString());
                }

                AddToAmmPropertyBag(props, manager.MailMessageSettings.FullPath, mh.FullPath);
                AddToAmmPropertyBag(props, manager.MailMessageSettings.CurrentFolder, mh.CurrentFolder);

                // Keyword-assignment properties are added after the header fields and overwrite
                // any of them that share a vault property name.
                AppendPropertiesFromKeywords(props, mess);

                //now put tagged properties in , only if the user used <PropertyName>tag<\PropertyName>
                Dictionary<string, string> tp = m_TagDefs.ProcessText(GetBodyText(mess));

                // Tag values extracted from the body override every earlier value for the same
                // property; values bound for the From, To or CC properties are translated from
                // addresses to user names first.
                if (tp.Count > 0)
                {
                    //we're overwriting
                    //we need to replace email addresses with usernames
                    foreach (string key in tp.Keys)
                    {
                        // The tag's property name is compared, ignoring case, with the vault names
                        // mapped from From, To and CC.
                        if (IsAmmPropToContainEmailAddresses(key))
                        {
                            props[key] = TranslateArrayOfEmailAddresses(tp[key]);
                        }
                        else
                        {
                            props[key] = tp[key];
                        }
                    }
                }

                // Only a warning: strings over 255 characters are stored unchanged, and the log
                // shows the part beyond character 255.
                foreach (KeyValuePair<string, object> one in props)
                {
                    // Non-string values, such as the hash when stored as a number, are not
                    // checked.
                    if ((one.Value is string) && (one.Value as String).Length > 255)
                    {
                        log.WarnFormat(Resource.MailProcessor_StringTooLongWarn, one.Key, (one.Value as String).Length, (one.Value as String).Substring(255));
                    }
                }

                // The set of MIME parts to store as separate documents depends on the format.
                MimeEntity[] entitiesToProcess;

                // An EML file keeps every part, so only true attachments become separate
                // documents; HTML and text storage walk all MIME parts, since inline images must
                // be stored separately to be referenced.
                if (storageFormat == EmailStorageFormat.Eml)
                {
                    entitiesToProcess = mess.Attachments;
                }
                else
                {
                    entitiesToProcess = mess.MimeEntities;
                }

                // Process attachments or embedded objects
                foreach (MimeEntity attm in entitiesToProcess)
                {
                    // A stop request inside the attachment loop aborts the import through the
                    // catch below, which marks the message as failed.
                    CheckCloseAttempts();

                    // Reset for each part; set by the Content-ID-aware naming when identical
                    // content was already stored for this message.
                    bool skip = false;
                    bool isEmbeddedPart = false;
                    // Parts without data, such as multipart containers, are never stored.
                    if (attm.Data != null && attm.Data.Length > 0)
                    {
                        // && binds tighter than ||: every part that is not text/plain or text/html
                        // is stored, and text parts only when they carry both a Content-Type name
                        // and a Content-Disposition filename, so the body text parts themselves
                        // are not stored as attachments.
                        if (attm.ContentType != MediaType_enum.Text_plain &&
                            attm.ContentType != MediaType_enum.Text_html ||
                            (attm.ContentType_Name != null && attm.ContentDisposition_FileName != null))
                        {
                            //Calculate the name for the attachment and check at the same time if it is an
                            //embedded message or not; one embedded part is enough for the cid rewrite
                            currentAttachmentName = GenerateAttachmentFileName(attm, ref docNamesList, ref isEmbeddedPart, storageFormat, ref skip);
                            isEmbedded |= isEmbeddedPart;

                            // Compared against the IgnoreAttachments patterns by file name only.
                            if (MatchesIgnoreFilter(currentAttachmentName))
                            {
                                log.InfoFormat("   " + Resource.MailProcessor_AttachFilteredOut, Path.GetFileName(currentAttachmentName));
                                // The status text is replaced, not appended, so only the last
                                // filtered or skipped part is named in the report.
                                messageInfo.StatusMessage = string.Format(Resource.MailProcessor_AttachFilteredOut, Path.GetFileName(currentAttachmentName));
                            }
                            else
                            {
                                log.InfoFormat("   " + Resource.MailProcessor_SaveAttachmentBeginMsg, currentAttachmentName);

                                // The same bytes were already stored for this message; no second
                                // document is created and the body reference is rewritten to the
                                // first copy's name.
                                if (skip)
                                {
                                    log.DebugFormat("      " + Resource.MailProcessor_SaveAttachmentSkippedMsg, currentAttachmentName);
                                    messageInfo.StatusMessage = string.Format(Resource.MailProcessor_SaveAttachmentSkippedMsg + " {0}", currentAttachmentName);
                                }
                                else
                                {

                                    // Vault paths use '\' between the target folder and the name.
                                    currentAttachmentName = arrTargetFolders[0] + "\\" + currentAttachmentName;

                                    // Index 0 starts the rename counter used when a different file
                                    // already holds this name; StoreAttachment also puts the
                                    // attachment's hash into props.
                                    string storedAttachmentID = StoreAttachment(
                                        arrTargetFolders[0],
                                        props,
                                        attm,
                                        currentAttachmentName,
                                        0,
                                        ref warnLog);

                                    // Each stored attachment's notes end with a line break so they
                                    // stay apart in the status message.
                                    warnLog += Environment.NewLine;

                                    // The reference is the document ID followed by the configured
                                    // reference type name, e.g. ID "123" with type name "AMDocRef"
                                    // gives "123AMDocRef"; an empty ID adds nothing, and an ID
                                    // already listed, as when two parts match one existing
                                    // document, is listed once.
                                    if (storedAttachmentID.Length > 0 &&
                                        !listOfAttachments.Contains(storedAttachmentID + manager.VaultSettings.MailAttachmentDocRefName))
                                    {
                                        //get the AMDocRef from the id of every attachment document just created 
                                        listOfAttachments.Add(
                                            storedAttachmentID + manager.VaultSettings.MailAttachmentDocRefName
                                            );
                                    }
                                } // skip
                            }
                        }
                    }
                }

                // Named from the subject, so a second message with the same subject and format
                // reuses and overwrites this temp path.
                tempCurrMsgFilename = TempMessageFileName(mess, storageFormat);

                // Returns "" for Eml, whose file is written straight from the parsed message
                // below.
                string mailMessageBody = GetMessageBody(mess, docNamesList, isEmbedded, storageFormat);

                // Tags are removed only from text and HTML bodies; the EML file is written from
                // the message itself, so its tags stay.
                if (manager.ApplicationSettings.RemoveProcessedTags && storageFormat != EmailStorageFormat.Eml)
                {
                    mailMessageBody = m_TagDefs.RemoveTags(mailMessageBody);
                }

                // Writes the body file that is then hashed and stored.
                switch (storageFormat)
                {
                    case EmailStorageFormat.PlainText:
                        WriteStringToTextFile(mailMessageBody, tempCurrMsgFilename);
                        break;
                    // DetermineStorageFormat resolves Auto to a concrete format, so this branch
                    // only logs.
                    case EmailStorageFormat.Auto:
                        log.Error(Resource.MailProcessor_StorageFormatError);
                        break;
                    case EmailStorageFormat.Html:
                        // HTML is always written as UTF-8, whatever charset the original part
                        // declared.
                        WriteStringToHtmlFile(mailMessageBody, tempCurrMsgFilename, Encoding.UTF8);
                        break;
                    case EmailStorageFormat.Eml:
                        // The full MIME message, attachments included, is written to the file.
                        mess.ToFile(tempCurrMsgFilename);
                        break;
                }
                // The message document type is also checked up front by CheckDocRefTypes.
                string docTypeNameMessage = manager.VaultSettings.MailMessageDocTypeName;

                // The hash of the message file replaces the attachment hash StoreAttachment left
                // in props, so the message document gets its own value.
                object hashcodeMessage = this.ComputeHashForFile(tempCurrMsgFilename);
                // SetInAmmPropertyBag overwrites, unlike Add, since the hash key was already set
                // during the attachment loop.
                SetInAmmPropertyBag(props, manager.MailMessageSettings.Crc32, hashcodeMessage);
                // References are passed in the style of AMDocRef (<docId>AMDocRef)
                foreach (string targetFolder in arrTargetFolders)
                {
                    // A stop request here fails the message after its attachments are stored;
                    // ReOpen is then called with false.
                    CheckCloseAttempts();
                    StoreMainMessageInTheVault(
                        mess,
                        tempCurrMsgFilename,
                        props,
                        listOfAttachments,
                        docTypeNameMessage,
                        targetFolder,
                        storageFormat);
                }
                // Reached only when every attachment and the message document were stored without
                // an exception.
                success = true;
                messageInfo.Status = ImportStatus.Succeeded;
            }
            catch (Exception ex)
            {
                // The failure is recorded before the rethrow, and the report entry is still added
                // by the finally block.
                messageInfo.Status = ImportStatus.Failed;
                messageInfo.StatusMessage = ex.Message;
                log.Error(Resource.MailProcessor_SingleMessageError, ex);
                // Rethrowing keeps ProcessMessages from marking the message as processed; it is
                // tried again on the next run.
                throw;
            }
            finally
            {
                // Attachment notes are appended directly after any status text, without a
                // separator.
                messageInfo.StatusMessage += warnLog.Trim();
                messageInfo.DateProcessed = DateTime.Now;
                // Added exactly once per call, success or failure.
                _statusReport.Messages.Add(messageInfo);

                // Clean up temp file
                try
                {
                    // Deletion failures are ignored; the temp file is only a staging copy.
                    if (!string.IsNullOrEmpty(tempCurrMsgFilename))
                    {
                        File.Delete(tempCurrMsgFilename);
                    }
                }
                catch
                {
                    // do nothing, it is just temp file, windows will reclaim the space later
                }

                // The outcome is handed to the facade after every message, success or failure; on
                // failure a warning follows.
                m_ammFacade.ReOpen(success);

                if (success == false)
                {
                    log.Warn("   " + Resource.MailProcessor_TransactionRevokedWarn);
                }
            }
        }



        /// <summary>
        /// Get the Encoding type for the input type of the text.
        /// Used for sample, to restore the correct characters
        /// </summary>
        /// <param name="message">System.String</param>
        /// <param name="type">Target element where is supposed to be the configuration item.</param>
        /// <returns>Response obtained.</returns>
        private System.Text.Encoding GetEncoding(Mime message, MediaType_enum type)
        {
            // Returns the encoding declared by the first MIME part of the given type, or null when
            // no part has that type or its charset is unknown.
            Encoding encoding = null;

            // Stops at the first matching part; later parts of the same type are not looked at.
            foreach (MimeEntity entity in message.MimeEntities)
            {
                if (entity.ContentType == type)
                {
                    encoding = this.GetEncoding(entity.HeaderString);
                    break;
                }
            }

            return encoding;
        }


        /// <summary>
        /// Get the Encoding type regardless to the detected HeaderString of the entity to use
        /// </summary>
        /// <param name="text">Header string of the entity</param>
        /// <returns>Encoding obtained</returns>
        private System.Text.Encoding GetEncoding(string text)
        {
            // Reads the charset from a header string, e.g. 'Content-Type: text/plain;
            // charset="iso-8859-1"' yields the group '"iso-8859-1"', which the Trim turns into
            // iso-8859-1.
            System.Text.Encoding enc = null;
            try
            {
                // Singleline lets ".*?" cross folded header lines between "content-type" and
                // "charset"; an unknown or empty charset name makes Encoding.GetEncoding throw,
                // and the empty catch turns that into null.
                enc = System.Text.Encoding.GetEncoding(
                      Regex.Match(
                      text,
                      @"content-type.*?charset\s*=\s*(?<charset>[^\r\n]*)",
                      RegexOptions.IgnoreCase | RegexOptions.Singleline
                  ).Groups["charset"].Value.Trim('"'));
            }
            catch
            { }

            return enc;
        }


        /// <summary>
        /// Picks the respective body and fixes it to reflect the store attachments properly
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="attachments"></param>
        /// <param name="isEmbeddedMessage"></param>
        /// <param name="storageFormat"></param>
        /// <returns></returns>
        private string GetMessageBody(Mime msg, Dictionary<string, List<string>> attachments,
            bool isEmbeddedMessage, EmailStorageFormat storageFormat)
        {
            // Chooses the text written to the message file: rewritten or plain HTML, or the plain
            // text; Eml gets "" because that file is written from the parsed message.
            string str = "";

            // Auto is not handled here and also yields "".
            switch (storageFormat)
            {
                case EmailStorageFormat.Html:
                    if (isEmbeddedMessage)
                    {
                        str = GetBodyHtml(msg, attachments);
                    }
                    else
                    {
                        str = GetBodyHtml(msg);
                    }
                    break;
                case EmailStorageFormat.PlainText:
                    str = this.GetBodyText(msg);
                    break;
            }

            return str;
        }

        /// <summary>
        /// Based on the user's preferences, it determines the storage format
        /// </summary>
        /// <param name="mess"></param>
        /// <param name="isEmbeddedMessage"></param>
        /// <returns></returns>
        private EmailStorageFormat DetermineStorageFormat(Mime mess, ref bool isEmbeddedMessage)
        {
            // Resolves the configured format against what the message contains; the result is
            // never Auto, since the Auto case always picks a concrete format.
            EmailStorageFormat wantStorageFormat = manager.ApplicationSettings.EmailStorageFormat;
            // isEmbeddedMessage becomes true when any part is multipart/related; it is only ever
            // set to true here, never reset.
            if (Array.FindIndex<MimeEntity>(mess.MimeEntities, delegate(MimeEntity msg)
            {
                return (msg.ContentType == MediaType_enum.Multipart_related);
            }) >= 0)
            {
                // it has embedded objects (multipart/related)
                isEmbeddedMessage = true;
            }


            // Resolution: PlainText and Eml stay as configured; Html falls back to PlainText
            // without an HTML part; Auto picks Html, then PlainText, then Eml.
            switch (manager.ApplicationSettings.EmailStorageFormat)
            {
                case EmailStorageFormat.PlainText:
                    wantStorageFormat = EmailStorageFormat.PlainText; // store as Plain Text
                    break;
                // Auto prefers HTML when both parts exist.
                case EmailStorageFormat.Auto:
                    if (mess.BodyHtml != null)
                    {
                        wantStorageFormat = EmailStorageFormat.Html; // store as HTML
                    }
                    else if (mess.BodyText != null)
                    {
                        wantStorageFormat = EmailStorageFormat.PlainText; // store as Plain Text
                    }
                    else
                    {
                        // A message with neither text nor HTML part is kept whole as EML.
                        wantStorageFormat = EmailStorageFormat.Eml; // Invalid email...we give it EML
                    }

                    break;
                // Forced HTML falls back to plain text without an HTML part, matching the ".txt"
                // name GenerateMessageFileName gives it.
                case EmailStorageFormat.Html:
                    if (mess.BodyHtml != null)
                    {
                        wantStorageFormat = EmailStorageFormat.Html; // store as HTML
                    }
                    else
                    {
                        wantStorageFormat = EmailStorageFormat.PlainText; // store as Plain Text
                    }
                    break;
                case EmailStorageFormat.Eml:
                    wantStorageFormat = EmailStorageFormat.Eml; // entire EML
                    break;
            }

            return wantStorageFormat;
        }

        /// <summary>
        /// True when a tag's property name equals, ignoring case, the vault property mapped from
        /// From, To or CC; an unmapped field gives null from the StringDictionary indexer, which
        /// matches no non-null key.
        /// </summary>
        private bool IsAmmPropToContainEmailAddresses(string key)
        {
            string from = m_PropMapping[manager.MailMessageSettings.From];
            string to = m_PropMapping[manager.MailMessageSettings.To];
            string cc = m_PropMapping[manager.MailMessageSettings.CC];

            return
                string.Compare(key, from, true) == 0
                ||
                string.Compare(key, to, true) == 0
                ||
                string.Compare(key, cc, true) == 0;
        }

        /// <summary>
        /// Returns the vault property name mapped to a mail property, or "" when there is no
        /// mapping or it is empty; callers treat "" as "do not store this value".
        /// </summary>
        private string AmmPropertyFor(string mailPropertyName)
        {
            string ammPropertyName = "";
            // ContainsKey is tested first so an unknown key yields "" rather than relying on a
            // null from the indexer.
            if (m_PropMapping.ContainsKey(mailPropertyName) && m_PropMapping[mailPropertyName] != null &&
                m_PropMapping[mailPropertyName].Length > 0)
            {
                ammPropertyName = m_PropMapping[mailPropertyName];
            }
            return ammPropertyName;
        }



        private void AddToAmmPropertyBag(IDictionary<string, object> props, string mailPropertyName, object val)
        {
            // Mail fields without a mapping are dropped silently.
            string ammPropertyName = AmmPropertyFor(mailPropertyName);

            if (ammPropertyName.Length > 0)
            {
                // Add throws ArgumentException if the vault property is already present, unlike
                // SetInAmmPropertyBag.
                props.Add(ammPropertyName, val);
            }
        }

        /// <summary>
        /// Sets a value in the property bag
        /// </summary>
        private void SetInAmmPropertyBag(IDictionary<string, object> props, string mailPropertyName, object val)
        {
            // Used for the hash, which is written once per attachment and once for the message
            // into the same dictionary.
            string ammPropertyName = AmmPropertyFor(mailPropertyName);
            if (ammPropertyName.Length > 0)
            {
                props[ammPropertyName] = val;
            }
        }

        /// <summary>
        /// Splits a string considering quoted words
        /// </summary>
        /// <param name="str">String to split</param>        
        /// <returns>array of words</returns>
        private static string[] SplitString(string str)
        {
            // Splits a filter list into terms. Without a space the whole string is one term with
            // surrounding quotes removed, e.g. "\"urgent\"" gives urgent.
            if (str.IndexOf(' ') >= 0)
            {
                if (str.IndexOf('"') < 0)
                {
                    // Without quotes a plain split on single spaces is used; "a  b" gives "a", ""
                    // and "b".
                    return str.Split(' ');
                }
                else
                {
                    // Quoted phrases are kept together by Util.SplitQuoted.
                    return Util.SplitQuoted(str);
                }
            }

            return new string[] { str.Trim('"') };
        }

        /// <summary>
        /// Determines whether the underlying ammproperty is a string or not
        /// </summary>
        /// <param name="crc32MappedPropName"></param>
        /// <returns></returns>
        private bool IsStringCRC32(string crc32MappedPropName)
        {
            // Asks the vault for the property's type; true only for the character type, false when
            // the type is unknown or null.
            object propTypeObj = null;
            bool retVal = false;
            propTypeObj = m_ammFacade.GetPropertyType(crc32MappedPropName);
            if (propTypeObj != null &&
                ((FenveTor.IxvoRa.Interop.AMOm.AMPROPERTYTYPES)propTypeObj ==
                FenveTor.IxvoRa.Interop.AMOm.AMPROPERTYTYPES.AMPROPERTY_CHAR))
            {
                retVal = true;
            }

            return retVal;
        }

        private bool CRC32PropertyIsString()
        {
            // Looks up the vault name mapped to the Crc32 mail property and reports whether it
            // holds text, which decides how ComputeHashForFile returns a CRC.
            return IsStringCRC32(
                manager.PropertyMappingCollection.Collection[manager.MailMessageSettings.Crc32]);
        }

        /// <summary>
        /// Compares a stored document's hash property with a freshly computed hash. With no hash
        /// property mapped it returns false, so StoreAttachment treats every existing document as
        /// different content.
        /// </summary>
        private bool HashMatches(string docFullPathInVault, string hashValue)
        {
            if (AmmPropertyFor(manager.MailMessageSettings.Crc32).Length > 0)
            {
                object hashCodeInVaultObj =
                    m_ammFacade.DocumentProperty(docFullPathInVault, AmmPropertyFor(manager.MailMessageSettings.Crc32));

                // A CRC stored as a signed int is formatted as eight hex digits, so int -1 gives
                // "FFFFFFFF", the same text a uint 4294967295 gives, and both forms compare equal.
                if (hashCodeInVaultObj is Int32) // CRC32
                {
                    hashCodeInVaultObj = ((int)hashCodeInVaultObj).ToString("X8");
                }

                // A null or DBNull stored value counts as no match; the text comparison ignores
                // case, so "00AB12CD" equals "00ab12cd".
                if (!((hashCodeInVaultObj is DBNull) || hashCodeInVaultObj == null) && // sort of an "is null or db null test"
                    (string.Compare(hashCodeInVaultObj.ToString(), hashValue, true) == 0))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Stores the attachment of the message in the vault
        /// </summary>
        /// <param name="targetFolder"></param>
        /// <param name="props"></param>
        /// <param name="a"></param>
        /// <param name="docFullPathInVault"></param>
        /// <param name="index"></param>
        /// <param name="warnings"></param>
        /// <returns></returns>
        private string StoreAttachment(string targetFolder, IDictionary<string, object> props, MimeEntity a,
            string docFullPathInVault, int index, ref string warnings)
        {
            // Stores one attachment and returns its document ID, or "" when nothing was created.
            // Data is written to a temp file and hashed, and the hash is set in the shared props.
            // A new path creates a document; an existing path with the same hash reuses that
            // document; an existing path with different content becomes a new version when
            // versions are allowed, otherwise the attachment is stored under the next " (n)" name
            // by calling this method again.
            string storedAttachmentID = "";
            string tempFilePath = "";
            string docTypeNameAttachment = "";

            try
            {
                docTypeNameAttachment = manager.VaultSettings.MailAttachmentDocTypeName;

                // Each call, including each recursive retry, writes and later deletes its own copy
                // of the data.
                tempFilePath = TempMessageFileName(a);
                // DataToFile writes the decoded bytes, so the hash covers the attachment content
                // rather than its transfer encoding.
                a.DataToFile(tempFilePath);
                object hashcode = ComputeHashForFile(tempFilePath);

                // Because we're in attachment scope, the hash property
                // must hold the hash of the attachment
                SetInAmmPropertyBag(props, manager.MailMessageSettings.Crc32, hashcode);

                // The document path is looked up as given, in the target folder.
                if (!m_ammFacade.DocumentExists(docFullPathInVault))
                {
                    // No en la boveda - Lo ponemos
                    bool failIfExists = (manager.ApplicationSettings.AllowImportAttachmentsAsVersions == false);
                    string realLocation;
                    // failIfExists is true exactly when versions are not allowed; realLocation
                    // comes back from the facade and, when non-empty, is used below as the target
                    // for a new version.
                    storedAttachmentID = m_ammFacade.CreateDocument(
                        docFullPathInVault,
                        tempFilePath,
                        docTypeNameAttachment,
                        Resource.MailProcessor_Comment1,
                        "",
                        props,
                        null,
                        AmmPropertyFor(manager.MailMessageSettings.Crc32),
                        failIfExists,
                        out realLocation);

                    // An empty ID or a returned location leads to a new version at that location
                    // when versions are allowed; otherwise only a debug line is written.
                    if ((storedAttachmentID.Length <= 0) || (string.IsNullOrEmpty(realLocation) == false))
                    {
                        if (manager.ApplicationSettings.AllowImportAttachmentsAsVersions == true)
                        {
                            storedAttachmentID = m_ammFacade.CreateNewVersion(realLocation, tempFilePath, Resource.MailProcessor_Comment1, "", props, null);
                        }
                        else
                        {
                            log.DebugFormat("Unknown error: Attachment not created without an exception inside CreateDocument");
                        }
                    }

                    // A non-empty ID means a document exists for this attachment; a thumbnail is
                    // made on request.
                    if (storedAttachmentID.Length > 0)
                    {
                        // update thumbnail
                        if (manager.ApplicationSettings.GenerateThumbnails)
                            m_ammFacade.UpdateThumbnail(storedAttachmentID);

                        string newSavedPath = m_ammFacade.GetPathFromID(storedAttachmentID);
                        // The vault may have stored the document under another path; that path is
                        // logged and added to the notes for the report.
                        if (string.Compare(newSavedPath, docFullPathInVault, true) != 0)
                        {
                            log.InfoFormat("      " + Resource.MailProcessor_StoreAttachMsg1, newSavedPath);
                            warnings += string.Format(Resource.MailProcessor_StoreAttachMsg1 + ";", newSavedPath);
                        }
                        else
                        {
                            log.InfoFormat("      " + Resource.MailProcessor_StoreAttachMsg2, docFullPathInVault);
                        }
                    }
                    else
                    {
                        // No document ID: the error is logged and noted, "" is returned and the
                        // caller adds no reference.
                        log.Error("   " + string.Format(Resource.MailProcessor_StoreAttachError, "Unknown error"));
                        warnings += string.Format(Resource.MailProcessor_StoreAttachError + ";", "Unknown error");
                    }
                }
                else
                {
                    // A uint CRC is formatted as eight uppercase hex digits to match HashMatches'
                    // formatting; a string hash (SHA-1 or string CRC) is passed unchanged.
                    if (HashMatches(docFullPathInVault, hashcode is uint ? ((uint)hashcode).ToString("X8") : hashcode.ToString()) == false)
                    {
                        //do not report errors on status messages
                        if (manager.ApplicationSettings.AllowImportAttachmentsAsVersions == true)
                        {
                            // Different content under the same path becomes a new version of that
                            // document when the setting allows it.
                            storedAttachmentID = m_ammFacade.CreateNewVersion(docFullPathInVault, tempFilePath, Resource.MailProcessor_Comment1, "", props, null);
                        }
                        else
                        {
                            // Give it a new name and write it there. Must do recursive checking here too
                            // as the new name may exists and the content not match either
                            string retryFilename;

                            // After 65000 numbered attempts a GUID name with the original
                            // extension is used, which bounds the recursion depth.
                            if (index > 65000)
                            {
                                // to avoid errors if we have a large number of attachments with same name
                                // we cannot wait indefinitely...
                                retryFilename = Guid.NewGuid().ToString() + Path.GetExtension(docFullPathInVault);
                            }
                            else
                            {
                                // The index is incremented before use, so the first retry carries
                                // " (1)", e.g. "report.pdf" becomes "report (1).pdf" when
                                // Util.TrimIndex leaves "report" unchanged; each retry checks
                                // existence and hash again.
                                retryFilename = Util.TrimIndex(Path.GetFileNameWithoutExtension(docFullPathInVault)) + " (" + (++index) + ")" + Path.GetExtension(docFullPathInVault);
                            }

                            // The retry stays in the same vault folder as the original path.
                            string retryCompleteFilename = Path.Combine(this.SafeGetDirectoryName(docFullPathInVault), retryFilename);
                            // The recursive call shares warnings and props, so notes and the hash
                            // from every attempt reach the caller.
                            storedAttachmentID = StoreAttachment(targetFolder, props, a, retryCompleteFilename, index, ref warnings);
                        }
                    }
                    else
                    {
                        //do not report errors on header
                        storedAttachmentID = m_ammFacade.GetIDFromPath(docFullPathInVault);
                        // Same content already stored: the existing document's ID is reused and
                        // the match noted in the report.
                        log.InfoFormat("      " + Resource.MailProcessor_CrcMatchMsg, docFullPathInVault);
                        warnings += string.Format(Resource.MailProcessor_CrcMatchMsg + ";", docFullPathInVault);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and noted, then rethrown so ImportSingleMessage marks the
                // whole message as failed.
                log.Error("   " + string.Format(Resource.MailProcessor_StoreAttachError, ex.Message), ex);

                warnings += string.Format(Resource.MailProcessor_StoreAttachError + ";", ex.Message);
                throw;
            }
            finally
            {
                // clean up - temporary file
                try
                {
                    // Runs for every call, success or failure; a missing or locked temp file is
                    // ignored.
                    File.Delete(tempFilePath);
                }
                catch
                {
                    // do nothing, it is just temp file, windows will reclaim the space later
                }
            }

            // "" means nothing was stored or reused.
            return storedAttachmentID;
        }

        /// <summary>
        /// Stores an entire message, which could be either EML format (for rich text), 
        /// HTML or plain text, into the designated target folders. 
        /// </summary>
        /// <param name="mess">the message to store</param>
        /// <param name="tempFilePathMainMessage">the name for the temporary file where message body is to be written. 
        /// All writes, including attachment downloading, will use this parameter. Do NOT use any invocation of
        /// the TempMessageFileName method, since they always return different values.</param>
        /// <param name="props">properties to store using AMM's Vault API</param>
        /// <param name="refs">references for these documents</param>
        /// <param name="docTypeNameMain"></param>
        /// <param name="targetFolder"></param>
        /// <param name="storageFormat">EML, HTML or Text</param>
        private void StoreMainMessageInTheVault(Mime mess, string tempFilePathMainMessage,
            Dictionary<string, object> props, List<string> refs,
            string docTypeNameMain, string targetFolder, EmailStorageFormat storageFormat)
        {

            // Stores the message file as a document whose name comes from the subject; on a name
            // clash the facade's GenerateUniqueName result is used instead. If that name exists
            // too, an error is logged and the method returns without storing and without throwing,
            // so the caller still counts the import as successful.
            string docFullName = targetFolder
                + "\\"
                + GenerateMessageFileName(mess, storageFormat);

            // A clash is judged by name only; unlike attachments, message content is not compared
            // by hash.
            if (m_ammFacade.DocumentExists(docFullName))
            {
                // The generated unique name is put back under the target folder before the second
                // existence check.
                docFullName = targetFolder + "\\" + m_ammFacade.GenerateUniqueName(docFullName);

                if (!m_ammFacade.DocumentExists(docFullName))
                {
                    log.InfoFormat("   " + Resource.MailProcessor_StoreMessageMsg1, docFullName);
                    // The message document receives all gathered properties and the references to
                    // its stored attachments.
                    string docId = m_ammFacade.CreateDocument(
                        docFullName,
                        tempFilePathMainMessage,
                        docTypeNameMain,
                        Resource.MailProcessor_Comment2,
                        "",
                        props,
                        refs);

                    // update thumbnail
                    if (manager.ApplicationSettings.GenerateThumbnails)
                    {
                        m_ammFacade.UpdateThumbnail(docId);
                    }

                    // The vault may place the document under another path; only a log line records
                    // that.
                    string newSavedPath = m_ammFacade.GetPathFromID(docId);
                    if (string.Compare(newSavedPath, docFullName, true) != 0) // didn't work out as we expected
                    {
                        log.InfoFormat("      " + Resource.MailProcessor_StoreMessageMsg2, newSavedPath);
                    }
                }
                else
                {
                    // Neither name could be used; the message is not stored.
                    log.ErrorFormat("   " + Resource.MailProcessor_StoreMessageError, docFullName);
                }
            }
            else
            {
                log.InfoFormat("   " + Resource.MailProcessor_StoreMessageMsg1, docFullName);
                // The common path, where the subject-based name is still free.
                string docId = m_ammFacade.CreateDocument(
                    docFullName,
                    tempFilePathMainMessage,
                    docTypeNameMain,
                    "imported mail message",
                    "",
                    props,
                    refs);

                // update thumbnail
                if (manager.ApplicationSettings.GenerateThumbnails)
                {
                    m_ammFacade.UpdateThumbnail(docId);
                }

                string newSavedPath = m_ammFacade.GetPathFromID(docId);

                if (string.Compare(newSavedPath, docFullName, true) != 0) // didn't work out as we expected
                {
                    log.InfoFormat("      " + Resource.MailProcessor_StoreMessageMsg2, newSavedPath);
                }
            }
        }

        /// <summary>
        /// Computes the CRC32 of the given file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private static uint ComputeCRC32forFile(string filename)
        {
            // CRC32 over the file's raw bytes.
            CRC32 crc32Calculator = new CRC32();

            using (StreamReader sr = new StreamReader(filename))
            {
                // The StreamReader only opens the file; BaseStream hands over raw bytes, so no
                // text decoding affects the checksum.
                return crc32Calculator.CalculateCRC(sr.BaseStream);
            }
        }

        /// <summary>
        /// Computes the SHA-1 hash or the CRC32 of the given file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private object ComputeHashForFile(string filename)
        {
            // Returns an object because the vault property may be text or a number: SHA-1 gives a
            // 40-character lowercase hex string, while CRC32 gives eight uppercase hex digits when
            // the property is text and a uint otherwise.
            if (manager.ApplicationSettings.UseSHA1hash)
            {

                // msdn: FileStream is closed through Dispose
                using (FileStream fs = new FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    // Both the file and the provider are disposed by their using blocks even when
                    // hashing fails.
                    using (SHA1CryptoServiceProvider sha1CryptoProvider = new SHA1CryptoServiceProvider())
                    {
                        // Hyphens are removed and the text lowercased, e.g. "A9-4F-..." becomes
                        // "a94f...".
                        return BitConverter.ToString(sha1CryptoProvider.ComputeHash(fs)).Replace("-", "").ToLowerInvariant();
                    }
                }
            }
            else
            {
                uint crc = ComputeCRC32forFile(filename);
                // CheckProperties reports a configuration with SHA-1 and a non-text hash property,
                // since a 40-character hash cannot go into a numeric property.
                if (CRC32PropertyIsString())
                {
                    return crc.ToString("X8");
                }
                return crc;
            }
        }

        /// <summary>
        /// Checks for valid foldername, methd for consideration of other checking functions
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        private static string PrereqCheckFolderName(string folderName)
        {
            // Returns Util.CheckFolderName's message for the default target folder; "" or null is
            // read as no problem by CheckPrerequisites.
            return Util.CheckFolderName(folderName);
        }

        /// <summary>
        /// Checks for workera, folder, tables, properties and queries
        /// </summary>
        private void CheckPrerequisites()
        {
            // Runs every check even when earlier ones fail, so one PrerequisitesException lists
            // every problem at once; each check returns "" or null when it passes.
            log.Info(Resource.MailProcessor_CheckBeginMsg);

            StringBuilder s1 = new StringBuilder();
            List<string> lst = new List<string>();

            // CheckMoveToFolder, run among these, may connect to the mail server and create the
            // move-to folder on the server.
            lst.Add(this.CheckWorkArea());
            lst.Add(this.CheckDocRefTypes());
            lst.Add(this.CheckVaultFolder());
            lst.Add(this.CheckMoveToFolder());
            lst.Add(this.CheckTables());
            lst.Add(this.CheckProperties());
            lst.Add(this.CheckSearchQueries());

            // Empty and null results are skipped so only real problems are listed, one per line.
            foreach (string item in lst)
            {
                if (item != null && item != "")
                {
                    s1.AppendFormat("{0}{1}", item, Environment.NewLine);
                }
            }

            // Throwing here stops ArchiveAllMail before any message is touched.
            if (s1.ToString().Length > 0)
            {
                throw new PrerequisitesException(Resource.MailProcessor_CheckError + Environment.NewLine + s1.ToString());
            }

            // Case-sensitive advanced search combined with stemming only produces a warning; the
            // run goes on.
            if (manager.ApplicationSettings.UseAdvancedSearch)
            {
                if (manager.ApplicationSettings.UseCaseSensitiveSearch)
                {
                    if (manager.ApplicationSettings.UseStemming)
                    {
                        log.Warn(Resource.MailProcessor_SearchOptionWarn);
                    }
                }
            }

            log.Info(Resource.MailProcessor_CheckEndMsg);
        }

        /// <summary>
        /// Appends properties from keywords
        /// </summary>
        /// <param name="props"></param>
        /// <param name="mess"></param>
        private void AppendPropertiesFromKeywords(IDictionary<string, object> props, Mime mess)
        {
            // Fills each keyword-assignment property with the keywords found in the subject and
            // body, as ";k1;k2;", or null when none match. Example: keywords Alpha, Beta and Gamma
            // against "beta release", case-insensitive, give ";Beta;". Matching is a plain
            // substring search, so an empty keyword always counts as found.
            string str;
            StringComparison stringComparison;
            // Starts with ';' so a non-empty result is both opened and closed by separators.
            StringBuilder matchedKeywords = new StringBuilder(";");

            // The culture-aware comparison follows UseCaseSensitiveSearch.
            if (manager.ApplicationSettings.UseCaseSensitiveSearch)
                stringComparison = StringComparison.CurrentCulture;
            else
                stringComparison = StringComparison.CurrentCultureIgnoreCase;

            // Subject and body are joined with a space so a keyword cannot match across their
            // boundary by accident.
            string fulltext = mess.MainEntity.Subject + " " + this.GetBodyText(mess);

            foreach (string propertyName in m_Assignments.Keys)
            {
                matchedKeywords.Length = 1; // each property lists only its own keywords
                // A null keyword list leaves the property untouched for this message.
                string[] keywords = GetKeywordsOfAssignment(propertyName);

                if (keywords != null)
                {
                    foreach (string one in keywords)
                    {
                        // Every keyword that occurs is listed once, in the order the lookup list
                        // or table returned them.
                        if (fulltext.IndexOf(one, stringComparison) >= 0)
                        {
                            matchedKeywords.AppendFormat("{0};", one);
                        }
                    }

                    // Length 1 means only the opening ';' is there, i.e. nothing matched, so the
                    // property is set to null.
                    str = matchedKeywords.Length == 1 ? null : matchedKeywords.ToString();
                    // Existing values from header fields are overwritten.
                    if (!props.ContainsKey(propertyName))
                    {
                        props.Add(propertyName,
                            str);
                    }
                    else
                    {
                        props[propertyName] = str;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the words that belong to the assignment of the given property
        /// </summary>
        /// <param name="propName"></param>
        /// <returns></returns>
        private string[] GetKeywordsOfAssignment(string propName)
        {
            // propType can be one of the following values
            // @lookuplistname
            // or 
            // tablename(columnname)
            string propType = m_Assignments[propName];

            // Returns the keywords for one assigned property, relying on SetConfiguration having
            // kept only "@name" and "table(column)" forms.
            if (propType.StartsWith("@")) // it is a loolup
            {
                // "@Colors" reads the lookup list "Colors".
                return m_ammFacade.GetLookupListValues(propType.Substring(1));
            }
            else
            {
                string tableName;
                string columnName;

                // The first '(' separates table from column.
                int columnIndex = propType.IndexOf('(');

                tableName = propType.Substring(0, columnIndex).Trim();
                // "Customers ( Name )" gives table "Customers" and column "Name": trailing spaces
                // and ')' are removed before and after.
                columnName = propType.Substring(columnIndex + 1).Trim().Trim(')').Trim();

                return m_ammFacade.GetTableSingleColumn(tableName, columnName);
            }
        }

        /// <summary>
        /// Picks vault target folders from keyword matches, using stemming, case-sensitive advanced
        /// queries or the standard search; the default folder is returned when nothing matches or
        /// the search throws.
        /// </summary>
        private string[] CalculateTargetFolders(string message, NameValueCollection keyWords,
            bool advancedSearch, bool caseSensitive)
        {
            string[] returnArray;

            //by default
            returnArray = new string[] { manager.VaultSettings.DefaultTargetFolder };

            try
            {
                // Advanced mode treats each configured key as a query; standard mode splits it
                // into keywords.
                if (advancedSearch)
                {
                    if (manager.ApplicationSettings.UseStemming)
                    {
                        returnArray = CalculateTargetFoldersAdvanced(message, keyWords, manager.ApplicationSettings.StemmingLanguage);
                    }
                    else
                    {
                        returnArray = CalculateTargetFoldersAdvanced(message, keyWords, caseSensitive);
                    }
                }
                else
                {
                    returnArray = CalculateTargetFoldersStd(message, keyWords, caseSensitive);
                }
            }
            catch (Exception ex)
            {
                log.Error(Resource.MailProcessor_GetTargetFoldersError1, ex);
            }
            return returnArray;
        }

        /// <summary>
        /// Each key is a search query and its value a target folder; every matching query adds its
        /// folder once, and the default folder is used when none match.
        /// </summary>
        private string[] CalculateTargetFoldersAdvanced(string message, NameValueCollection keyWords, bool caseSensitive)
        {
            string defaultTargetFolder = manager.VaultSettings.DefaultTargetFolder;
            StringDictionary list = new StringDictionary();
            string[] returnArray;

            // A query that throws is logged and counted as not matching; the other queries still
            // run.
            foreach (string terms in keyWords.AllKeys)
            {
                try
                {
                    if (Util.HasMatches(terms, message, caseSensitive))
                    {
                        // StringDictionary keys ignore case, so two folder values differing only
                        // in case are kept once.
                        if (!list.ContainsKey(keyWords[terms]))
                        {
                            list.Add(keyWords[terms], keyWords[terms]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(string.Format(Resource.MailProcessor_GetTargetFoldersError2, terms), ex);
                }
            }

            // The default folder is the fallback, so at least one folder is always returned.
            if (list.Count == 0)
            {
                list.Add(defaultTargetFolder, defaultTargetFolder);
            }

            // StringDictionary is hash-based, so the order of the returned folders is not the
            // configuration order.
            returnArray = new string[list.Count];
            list.Values.CopyTo(returnArray, 0);

            return returnArray;
        }

        /// <summary>
        /// Same as the case-sensitivity overload, with stemmed matching in the given language.
        /// </summary>
        private string[] CalculateTargetFoldersAdvanced(string message, NameValueCollection keyWords, string stemmingLanguage)
        {
            string defaultTargetFolder = manager.VaultSettings.DefaultTargetFolder;
            StringDictionary list = new StringDictionary();
            string[] returnArray;

            foreach (string terms in keyWords.AllKeys)
            {
                try
                {
                    if (Util.HasMatches(terms, message, stemmingLanguage))
                    {
                        if (!list.ContainsKey(keyWords[terms]))
                        {
                            list.Add(keyWords[terms], keyWords[terms]);
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Warn(string.Format(Resource.MailProcessor_GetTargetFoldersError2, terms), ex);
                }
            }

            if (list.Count == 0)
            {
                list.Add(defaultTargetFolder, defaultTargetFolder);
            }

            returnArray = new string[list.Count];
            list.Values.CopyTo(returnArray, 0);

            return returnArray;
        }

        /// <summary>
        /// Standard folder selection: each key is split with Util.SplitQuoted and every resulting
        /// keyword must match for its folder to be chosen, unlike ClassifyStd where one match is
        /// enough.
        /// </summary>
        private string[] CalculateTargetFoldersStd(string message, NameValueCollection keyWords, bool caseSensitive)
        {
            KeywordsToFolderMapping map = new KeywordsToFolderMapping();

            foreach (string terms in keyWords.AllKeys)
            {
                map.AddTarget(keyWords[terms], Util.SplitQuoted(terms));
            }

            StringDictionary targets = new StringDictionary();
            // The mapping is indexed by position so keywords and target folder are read from the
            // same entry.
            for (int i = 0; i < map.Length(); i++)
            {
                bool keywordMatches = true;
                // The first keyword that does not match ends the test for this entry.
                foreach (string keyWord in map.GetKeywords(i))
                {
                    if (! HasMatchesSafeStd(keyWord, message, caseSensitive, manager.ApplicationSettings.MatchWholeWord))
                    {
                        keywordMatches = false;
                        break;
                    }
                }

                // A folder chosen by several entries is added once.
                if (keywordMatches)
                {
                    // it matches no to put it in ALL target folders
                    string targetFolder = map.GetTargetFolder(i);
                    if (!targets.ContainsKey(targetFolder))
                    {
                        targets.Add(targetFolder, targetFolder);
                    }
                }
            }

            // The default folder is returned when no entry matches.
            if (targets.Count == 0)
            {
                return new string[] { manager.VaultSettings.DefaultTargetFolder };
            }

            string[] returnArray = new string[targets.Count];
            targets.Values.CopyTo(returnArray, 0);

            return returnArray;
        }

        /// <summary>
        /// Dispatches to the filter for the current search mode; reason is set by the chosen method
        /// and is meaningful only when true is returned.
        /// </summary>
        private bool ShouldBeSkipped(string text, string ignoreWords, string requiredWords,
            bool caseSensitive, string entityName, out string reason)
        {
            bool result = false;

            // Advanced search with stemming ignores the case flag, since the stemming overload has
            // none.
            if (manager.ApplicationSettings.UseAdvancedSearch)
            {
                if (manager.ApplicationSettings.UseStemming)
                {
                    result = ShouldBeSkippedAdvanced(text, ignoreWords, requiredWords,
                        manager.ApplicationSettings.StemmingLanguage, entityName, out reason);
                }
                else
                {
                    result = ShouldBeSkippedAdvanced(text, ignoreWords, requiredWords,
                        caseSensitive, entityName, out reason);
                }
            }
            else
            {
                result = ShouldBeSkippedStd(text, ignoreWords, requiredWords,
                    caseSensitive, entityName, out reason);
            }

            return result;
        }

        /// <summary>
        /// Advanced filter: each list is one query. The ignore query wins over the required query,
        /// and an empty list means that filter is off.
        /// </summary>
        private bool ShouldBeSkippedAdvanced(string text, string ignoreWords, string requiredWords,
            bool caseSensitive, string entityName, out string reason)
        {
            // The reason is prepared before each test so a true result returns with the matching
            // text already set.
            reason = string.Format(Resource.MailProcessor_SkipMsg1, entityName);
            if (ignoreWords.Length > 0 && HasMatchesSafe(ignoreWords, text, caseSensitive))
            {
                return true;
            }

            // A matching required query returns false with this reason left in place; callers look
            // at reason only when skipping.
            reason = string.Format(Resource.MailProcessor_SkipMsg2, entityName);
            if (requiredWords.Length > 0)
            {
                if (!HasMatchesSafe(requiredWords, text, caseSensitive))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // Neither list is configured, so the message passes.
            reason = "";
            return false;
        }

        /// <summary>
        /// Same as the overload above, with stemmed matching in the given language.
        /// </summary>
        private bool ShouldBeSkippedAdvanced(string text, string ignoreWords, string requiredWords,
            string stemmingLanguage, string entityName, out string reason)
        {
            reason = string.Format(Resource.MailProcessor_SkipMsg1, entityName);
            if (ignoreWords.Length > 0 && HasMatchesSafe(ignoreWords, text, stemmingLanguage))
            {
                return true;
            }

            reason = string.Format(Resource.MailProcessor_SkipMsg2, entityName);
            if (requiredWords.Length > 0)
            {
                if (!HasMatchesSafe(requiredWords, text, stemmingLanguage))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            reason = "";
            return false;
        }

        /// <summary>
        /// Standard filter: the lists are split into terms by SplitString. Any ignore term that
        /// matches skips the message; when required terms exist at least one must match. Example:
        /// required "invoice order" gives "invoice" and "order", and a subject such as "New order
        /// 17" passes when Util.HasMatchesStd finds "order".
        /// </summary>
        private bool ShouldBeSkippedStd(string text, string ignoreWords, string requiredWords,
            bool caseSensitive, string entityName, out string reason)
        {
            reason = "";

            // first, check if must skip because of the words to ignore
            if (ignoreWords.Length > 0)
            {
                // The first matching ignore term decides; later terms are not tested.
                foreach (string ignoreWordsSample in SplitString(ignoreWords))
                {
                    // ok, this is the result of one of the sample phrases, so break out
                    if (HasMatchesSafeStd(ignoreWordsSample, text, caseSensitive, manager.ApplicationSettings.MatchWholeWord))
                    {
                        reason = string.Format(Resource.MailProcessor_SkipMsg1, entityName);
                        return true;
                    }
                }
            }

            // secondly, check if, provided that the required words are specified, at least one of them is
            // present in the entity
            if (requiredWords.Length > 0)
            {
                // One matching required term is enough to keep the message.
                foreach (string requiredWordSample in SplitString(requiredWords))
                {
                    // ok, this is the result of one of the sample phrases, so break out
                    if (HasMatchesSafeStd(requiredWordSample, text, caseSensitive, manager.ApplicationSettings.MatchWholeWord))
                    {
                        return false;
                    }
                }

                // No required term matched, so the message is skipped.
                reason = string.Format(Resource.MailProcessor_SkipMsg2, entityName);
                return true;
            }

            // ok, the message will be imported
            return false;
        }

        /// <summary>
        /// Retrieves a specific message
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private Mime RetrieveMessage(string ID)
        {
            // Fetches one full message by UID and parses it; returns null when the server sends
            // nothing or no message data. Without the \Seen flag set, fetching leaves the message
            // unread.
            CheckCloseAttempts();
            IMAP_SequenceSet idMensaje = new IMAP_SequenceSet();
            idMensaje.Parse(ID);

            // The whole message is requested, together with UID and internal date.
            IMAP_FetchItem[] imapFetchMessage = m_imap.FetchMessages(
                idMensaje,                          // object containing all texts retrieved from the IMAP message
                IMAP_FetchItem_Flags.UID | IMAP_FetchItem_Flags.InternalDate |
                IMAP_FetchItem_Flags.Message,       // item flags
                false,                              // do not set the \Seen flag
                true                                // fetch by UID
            );

            // An empty result means the UID no longer exists in the selected folder.
            if (imapFetchMessage.Length == 0)
            {
                return null;
            }
            else
            {
                // More than one item for a single UID is logged with each item's UID and size, and
                // the first item is used.
                if (imapFetchMessage.Length != 1)
                {
                    log.WarnFormat(Resource.MailProcessor_RetrieveMessageWarn, ID, imapFetchMessage.Length);

                    try
                    {
                        foreach (IMAP_FetchItem one in imapFetchMessage)
                        {
                            log.WarnFormat("   UID={0} MessageData.Length={1}",
                                one.UID.ToString(), one.MessageData.Length);
                        }
                    }
                    catch
                    {
                        // do not log errors
                    }
                }

                // Logs the UID actually returned, which may differ from the requested one in the
                // multi-item case.
                log.DebugFormat(Resource.MailProcessor_RetrieveMessageMsg, imapFetchMessage[0].UID);

                // An item without message data is treated like a missing message.
                if (imapFetchMessage[0].MessageData == null)
                {
                    log.WarnFormat("ID={0}, MessageData=null", ID);
                    return null;
                }

                // Mime.Parse turns the raw message bytes into the tree of parts used by the
                // import.
                return Mime.Parse(imapFetchMessage[0].MessageData);
            }
        }

        /// <summary>
        /// Mark as processed, move to folder, delete if appropiate
        /// </summary>
        /// <param name="ID"></param>
        private void MarkMessageAsProcessed(string ID)
        {
            // Runs only after a successful import; the ID is a UID, as in every fetch of this
            // class.
            IMAP_SequenceSet idMensaje = new IMAP_SequenceSet();
            idMensaje.Parse(ID);

            // With no move-to folder configured the message is deleted when DeleteMessages is set
            // and otherwise left where it is.
            if (string.IsNullOrEmpty(manager.MailBoxSettings.MoveToFolder))
            {
                if (manager.ApplicationSettings.DeleteMessages)
                {
                    // The message is removed from the mailbox, so it is not imported again on the
                    // next run.
                    m_imap.DeleteMessages(idMensaje, true);
                }
            }
            else
            {
                // perform move. Note that if MoveMessages fails, it will throw an exception
                // which is caught of in ProcessMessages
                m_imap.MoveMessages(idMensaje, manager.MailBoxSettings.MoveToFolder, true);
            }
        }

        /// <summary>
        /// Determines whether the given text matches the given terms or not. Catch all the exceptions
        /// </summary>
        /// <param name="terms"></param>
        /// <param name="text"></param>
        /// <param name="caseSensitive"></param>
        /// <returns></returns>
        private bool HasMatchesSafe(string terms, string text, bool caseSensitive)
        {
            // Runs an advanced query and treats any exception, such as an invalid query, as no
            // match. This makes an invalid ignore query skip nothing and an invalid required query
            // skip every message.
            bool result = false;

            // The query text appears in the warning so the faulty setting can be found.
            try
            {
                result = Util.HasMatches(terms, text, caseSensitive);
            }
            catch (Exception ex)
            {
                log.Warn(string.Format(Resource.MailProcessor_HasMatchesSafeError, terms), ex);
            }

            return result;
        }

        /// <summary>
        /// Determines whether the given text matches the given terms or not. Catch all the exceptions
        /// </summary>
        /// <param name="terms"></param>
        /// <param name="text"></param>
        /// <param name="stemmingLanguage"></param>
        /// <returns></returns>
        private bool HasMatchesSafe(string terms, string text, string stemmingLanguage)
        {
            // Same as above for stemmed matching.
            bool result = false;

            try
            {
                result = Util.HasMatches(terms, text, stemmingLanguage);
            }
            catch (Exception ex)
            {
                log.Warn(string.Format(Resource.MailProcessor_HasMatchesSafeError, terms), ex);
            }

            return result;
        }

        /// <summary>
        /// Determines whether the given text matches the given terms or not. Catch all the exceptions
        /// </summary>
        /// <param name="terms"></param>
        /// <param name="text"></param>
        /// <param name="caseSensitive"></param>
        /// <param name="matchWholeWord"></param>
        /// <returns></returns>
        private bool HasMatchesSafeStd(string terms, string text, bool caseSensitive, bool matchWholeWord)
        {
            // Same protection for the standard search, which also honors the whole-word setting.
            bool result = false;

            try
            {
                result = Util.HasMatchesStd(terms, text, caseSensitive, matchWholeWord);
            }
            catch (Exception ex)
            {
                log.Warn(string.Format(Resource.MailProcessor_HasMatchesSafeError, terms), ex);
            }

            return result;
        }

        /// <summary>
        /// Classifies a message based on the brackets defined by the user in the plugin config
        /// </summary>
        /// <param name="text"></param>
        /// <param name="keyWords"></param>
        /// <returns></returns>
        private string Classify(string text, NameValueCollection keyWords)
        {
            // Returns ";cat1;cat2;" for every category whose keywords match, or null when none
            // match or classification throws.
            string result = null;

            try
            {
                // The search mode decides between query-based and keyword-based classification.
                if (manager.ApplicationSettings.UseAdvancedSearch)
                {
                    result = ClassifyExt(text, keyWords,
                        manager.ApplicationSettings.UseCaseSensitiveSearch,
                        manager.ApplicationSettings.UseStemming,
                        manager.ApplicationSettings.StemmingLanguage);
                }
                else
                {
                    result = ClassifyStd(text, keyWords, manager.ApplicationSettings.UseCaseSensitiveSearch);
                }
            }
            catch (Exception ex)
            {
                log.Error(Resource.MailProcessor_ClassifyError, ex);
            }

            return result;
        }

        /// <summary>
        /// Classifies a message based on the brackets defined by the user in the plugin config
        /// </summary>
        /// <param name="text"></param>
        /// <param name="keyWords"></param>
        /// <returns></returns>
        private string ClassifyExt(string text, NameValueCollection keyWords,
            bool caseSensitive, bool useStemming, string stemmingLanguage)
        {
            // Each key is a query and its value a category; a matching query adds its category
            // once, in AllKeys order. Example: keys "invoice" to Finance and "contract" to Legal,
            // with both words in the text, give ";Finance;Legal;".
            List<string> classificationList = new List<string>();
            StringBuilder categorization = new StringBuilder(";");

            // user might input "\;"
            foreach (string terms in keyWords.AllKeys)
            {
                // A query that throws counts as not matching.
                bool handled = false;

                if (useStemming)
                {
                    handled = HasMatchesSafe(terms, text, stemmingLanguage);
                }
                else
                {
                    handled = HasMatchesSafe(terms, text, caseSensitive);
                }

                if (handled)
                {
                    // Several keys pointing to one category add it once.
                    if (!classificationList.Contains(keyWords[terms]))
                    {
                        classificationList.Add(keyWords[terms]);
                    }
                }
            }

            foreach (string one in classificationList)
            {
                categorization.AppendFormat("{0};", one);
            }

            // Length 1 means only the leading ';' was written, i.e. no category matched.
            if (categorization.Length > 1)
            {
                return categorization.ToString();
            }
            return null;
        }

        /// <summary>
        /// Classifies using the standard (no advanced) options
        /// </summary>
        /// <param name="text"></param>
        /// <param name="keyWords"></param>
        /// <param name="caseSensitive"></param>
        /// <returns></returns>
        private string ClassifyStd(string text, NameValueCollection keyWords, bool caseSensitive)
        {
            // Standard classification: a key is split by Util.SplitQuoted and any one matching
            // term assigns the key's category.
            List<string> classificationList = new List<string>();
            StringBuilder categorization = new StringBuilder(";");

            // user might input "\;"
            foreach (string terms in keyWords.Keys)
            {
                bool alreadyClassified = false;
                // The first matching term ends the test for this key.
                foreach (string terms2 in Util.SplitQuoted(terms))
                {
                    if (HasMatchesSafeStd(terms2, text, caseSensitive, manager.ApplicationSettings.MatchWholeWord))
                    {
                        alreadyClassified = true;
                        break;
                    }
                }

                // Categories keep the order of their first matching key.
                if (alreadyClassified)
                {
                    if (!classificationList.Contains(keyWords[terms]))
                    {
                        classificationList.Add(keyWords[terms]);
                    }
                }
            }

            foreach (string one in classificationList)
            {
                categorization.AppendFormat("{0};", one);
            }

            if (categorization.Length > 1)
            {
                return categorization.ToString();
            }
            return null;
        }

        /// <summary>
        /// Reads the delivery time from a Received header and returns it as a boxed DateTime, or
        /// null when no such line exists or the date does not parse.
        /// </summary>
        private object GetDateReceived(string header)
        {
            object result = null;
            // must be something like:
            // Received: from mail.example (localhost [127.0.0.1]) by mail.example with ESMTP id 0000 for <user@mail.example>; Tue, 18 Mar 2008 17:09:26 +0000 (WET)
            DateTime dt = DateTime.MinValue;

            // With Multiline, "^" and "$" match per line and "." does not cross lines, so only a
            // Received line that holds its ';' on the same physical line can match; the first such
            // line in header order wins. The greedy ".*;" reaches the last ';' on that line and
            // the group stops at the first '(' after it.
            Match mar = Regex.Match(header,
                @"^Received:.*;(?<datetime>[^(]*).*$",
                RegexOptions.IgnoreCase | RegexOptions.Multiline);

            // A weekday, date, time and offset followed by a comment in parentheses yields just
            // the date, time and offset.
            if (mar.Groups["datetime"].Success)
            {
                // Trim removes the spaces around the date text; TryParse failure leaves the result
                // null, so the envelope date stays in use.
                if (DateTime.TryParse(mar.Groups["datetime"].Value.Trim(), out dt))
                {
                    result = dt;
                }
            }

            return result;
        }


        /// <summary>
        /// Lists vault properties the configuration refers to that the vault does not define:
        /// mapped property names, assignment keys and tag values, plus an error when SHA-1 is used
        /// with a non-text hash property. Returns the lines with the last line break removed, or ""
        /// when everything exists.
        /// </summary>
        private string CheckProperties()
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbReturn = new StringBuilder();
            List<string> undefinedProperties = new List<string>();


            // Empty mappings are skipped, since AmmPropertyFor treats them as "not stored".
            foreach (string key in manager.PropertyMappingCollection.Collection.Keys)
            {
                if (manager.PropertyMappingCollection.Collection[key] != null &&
                    manager.PropertyMappingCollection.Collection[key] != "" &&
                    !m_ammFacade.IsPropertyDefined(manager.PropertyMappingCollection.Collection[key]))
                {
                    undefinedProperties.Add(manager.PropertyMappingCollection.Collection[key]);
                }
            }

            // Assignment keys are vault property names themselves, so each one must exist.
            foreach (string keyword in manager.AssignmentsCollection.Collection.Keys)
            {
                if (!m_ammFacade.IsPropertyDefined(keyword))
                {
                    undefinedProperties.Add(keyword);
                }
            }

            // Tag values name the vault properties that receive extracted text.
            foreach (string key in manager.TagsCollection.Collection.Keys)
            {
                if (!m_ammFacade.IsPropertyDefined(manager.TagsCollection.Collection[key]))
                {
                    undefinedProperties.Add(manager.TagsCollection.Collection[key]);
                }
            }

            // A 40-character SHA-1 string cannot be stored in a numeric property, so this
            // combination is reported.
            if (
                manager.PropertyMappingCollection.Collection["CRC32"] != null &&
                !CRC32PropertyIsString() &&
                manager.ApplicationSettings.UseSHA1hash
                )
            {
                sbReturn.Append(
                    string.Format(Resource.MailProcessor_CheckPropsSha1Error,
                        manager.PropertyMappingCollection.Collection["CRC32"]));
            }


            if (undefinedProperties.Count > 0)
            {
                foreach (string one in undefinedProperties)
                {
                    sb.AppendFormat("{0}{1}", string.Format(Resource.MailProcessor_CheckPropsError, one), Environment.NewLine);
                }

                sbReturn.Append(sb.ToString());
            }

            // Trailing CR and LF are removed so CheckPrerequisites adds exactly one line break per
            // check.
            return sbReturn.ToString().TrimEnd('\r', '\n');
        }


        /// <summary>
        /// Lists lookup lists and tables named in the assignments that the vault does not define,
        /// tables first, then lookup lists.
        /// </summary>
        private string CheckTables()
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbReturn = new StringBuilder();
            List<string> lkp = new List<string>();
            List<string> tbl = new List<string>();

            // Reads the raw settings, so assignment values SetConfiguration dropped are checked
            // too.
            foreach (string propertyName in manager.AssignmentsCollection.Collection.Keys)
            {
                string propType = manager.AssignmentsCollection.Collection[propertyName];
                // "@name" is checked as a lookup list, with the '@' removed.
                if (propType.StartsWith("@"))
                {
                    if (!m_ammFacade.IsLookupListDefined(propType.TrimStart('@')))
                    {
                        lkp.Add(propType.TrimStart('@'));
                    }
                }
                else
                {
                    // The whole "table(column)" text is passed to IsTableDefined.
                    if (!m_ammFacade.IsTableDefined(propType))
                    {
                        tbl.Add(propType);
                    }
                }
            }

            if (tbl.Count > 0)
            {
                foreach (string one in tbl)
                {
                    sb.AppendFormat("{0}{1}", string.Format(Resource.Facade_TableNotAvailableError, one), Environment.NewLine);
                }

                sbReturn.Append(sb.ToString());
            }

            if (lkp.Count > 0)
            {
                // The builder is cleared so table lines are not appended twice.
                sb.Length = 0;
                foreach (string one in lkp)
                {
                    sb.AppendFormat("{0}{1}", string.Format(Resource.Facade_LookupListNotAvailableError, one), Environment.NewLine);
                }

                sbReturn.Append(sb.ToString());
            }

            return sbReturn.ToString().TrimEnd('\r', '\n');
        }
        /// <summary>
        /// In advanced mode each filter and each keyword query is validated up front; the out flag
        /// chooses between a message for an invalid simple term and one for misused boolean
        /// operators. Standard mode returns "".
        /// </summary>
        private string CheckSearchQueries()
        {
            bool bIsSimpleTerm;
            StringBuilder sbReturn = new StringBuilder();

            // Standard search splits terms itself and has no query syntax to validate.
            if (manager.ApplicationSettings.UseAdvancedSearch)
            {
                if (manager.Filters.RequiredInSubject.Length > 0)
                {
                    if (!Util.IsValidQuery(manager.Filters.RequiredInSubject, out bIsSimpleTerm))
                    {
                        if (bIsSimpleTerm)
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_CheckFiltersError, "RequiredInSubject"));
                        }
                        else
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_BooleanOperatorsError, "RequiredInSubject"));
                        }
                        sbReturn.Append(Environment.NewLine);
                    }
                }

                if (manager.Filters.RequiredInBody.Length > 0)
                {
                    if (!Util.IsValidQuery(manager.Filters.RequiredInBody, out bIsSimpleTerm))
                    {
                        if (bIsSimpleTerm)
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_CheckFiltersError, "RequiredInBody"));
                        }
                        else
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_BooleanOperatorsError, "RequiredInBody"));
                        }
                        sbReturn.Append(Environment.NewLine);
                    }
                }

                if (manager.Filters.IgnoreIfSubjectContains.Length > 0)
                {
                    if (!Util.IsValidQuery(manager.Filters.IgnoreIfSubjectContains, out bIsSimpleTerm))
                    {
                        if (bIsSimpleTerm)
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_CheckFiltersError, "IgnoreIfSubjectContains"));
                        }
                        else
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_BooleanOperatorsError, "IgnoreIfSubjectContains"));
                        }
                        sbReturn.Append(Environment.NewLine);
                    }
                }

                if (manager.Filters.IgnoreIfBodyContains.Length > 0)
                {
                    if (!Util.IsValidQuery(manager.Filters.IgnoreIfBodyContains, out bIsSimpleTerm))
                    {
                        if (bIsSimpleTerm)
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_CheckFiltersError, "IgnoreIfBodyContains"));
                        }
                        else
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_BooleanOperatorsError, "IgnoreIfBodyContains"));
                        }
                        sbReturn.Append(Environment.NewLine);
                    }
                }

                // Every keyword key for folders and classification must also be a valid query.
                foreach (string keywords in manager.KeywordsAndFoldersCollection.Collection.AllKeys)
                {
                    // One error line is added per invalid query.
                    if (!Util.IsValidQuery(keywords, out bIsSimpleTerm))
                    {
                        if (bIsSimpleTerm)
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_CheckKeywordsError, keywords));
                        }
                        else
                        {
                            sbReturn.Append(string.Format(Resource.MailProcessor_BooleanOperatorsError, keywords));
                        }
                        sbReturn.Append(Environment.NewLine);
                    }
                }
            }

            return sbReturn.ToString();
        }

        /// <summary>
        /// Both document types, message and attachment, and the attachment reference type must
        /// exist in the vault; the facade returns the error text, empty when all exist.
        /// </summary>
        private string CheckDocRefTypes()
        {
            return this.m_ammFacade.CheckDocTypesAndRefTypes(
                new string[] { manager.VaultSettings.MailMessageDocTypeName, manager.VaultSettings.MailAttachmentDocTypeName },
                new string[] { manager.VaultSettings.MailAttachmentDocRefName }
                );
        }

        /// <summary>
        /// A read-only main area needs a work area to write into; the error text is returned when
        /// neither is available.
        /// </summary>
        private string CheckWorkArea()
        {
            // Check for existence of work area if main area is readonly - Defect 6333
            string result = "";

            if (string.IsNullOrEmpty(manager.VaultSettings.WorkArea)
                && m_ammFacade.IsMainAreaRO())
            {
                result = Resource.MailProcessor_CheckErrorMsg1;
            }
            return result;
        }

        /// <summary>
        /// Validates the default target folder name, where every message and attachment is stored.
        /// </summary>
        private string CheckVaultFolder()
        {
            return PrereqCheckFolderName(manager.VaultSettings.DefaultTargetFolder);
        }

        /// <summary>
        /// Makes sure the move-to folder exists on the server, creating it when needed; returns ""
        /// when no move-to folder is configured or all went well.
        /// </summary>
        private string CheckMoveToFolder()
        {
            string result = "";
            // The check needs a live IMAP session, so it connects if required.
            if (string.IsNullOrEmpty(manager.MailBoxSettings.MoveToFolder) == false)
            {
                // test to see if folder exists
                // forces a (re-)connection with the server
                if (!m_imap.IsConnected || !m_imap.IsAuthenticated)
                {
                    ConnectToMailServer();
                }

                // Every server folder is compared so the configured name can be matched to the
                // server's own spelling.
                string[] imapFolders = m_imap.GetFolders(); // separator is '\'

                bool folderExists = false;
                foreach (string folder in imapFolders)
                {
                    // Both sides use '\' and case is ignored, so "archive/done" matches a server
                    // folder "Archive\Done".
                    if (string.Compare(folder.Replace('/', '\\'),
                        manager.MailBoxSettings.MoveToFolder.Replace('/', '\\'), true) == 0)
                    {
                        // The setting is replaced with the server's spelling, which
                        // MarkMessageAsProcessed then uses for MoveMessages.
                        manager.MailBoxSettings.MoveToFolder = folder;
                        folderExists = true;
                        break;
                    }
                }

                // Any failure while creating the folder becomes a prerequisite error naming the
                // folder.
                try
                {
                    if (!folderExists)
                    {
                        m_imap.CreateFolder(manager.MailBoxSettings.MoveToFolder);
                    }
                }
                catch // too many exceptions, we report it as a failure no matter what happened
                {
                    // The exception itself is discarded; only the folder name is reported.
                    result = String.Format(Resource.MailProcessor_CheckErrorMsg2, manager.MailBoxSettings.MoveToFolder);
                }
            }

            return result;
        }


        /// <summary>
        /// If count property is set, exits abruptly
        /// </summary>
        private void CheckCloseAttempts()
        {
            // Polled at loop boundaries throughout the run; the plain Exception it throws is
            // caught by the generic handlers, so a stop takes effect at the next check outside a
            // per-message try.
            if (Program.stopExecutionFlag == true)
            {
                throw new Exception(Resource.MailProcessor_ForceCloseException);
            }
        }

        /// <summary>
        /// True when the attachment's file name matches any configured ignore pattern.
        /// </summary>
        private bool MatchesIgnoreFilter(string attachmentName)
        {
            bool matches = false;
            // Patterns may be separated by ';', ',' or spaces; "*.exe; *.bat" gives "*.exe", ""
            // and "*.bat", and the empty entry is also passed to Util.AttachmentMatchesFilter.
            foreach (string filter in manager.Filters.IgnoreAttachments.Split(';', ',', ' '))
            {
                // Only the file name part is tested, so a folder prefix cannot affect the match.
                if (Util.AttachmentMatchesFilter(Path.GetFileName(attachmentName), filter))
                {
                    matches = true;
                    break;
                }
            }

            return matches;
        }

        #region IDisposable Members

        /// <summary>
        /// Releases the vault facade and IMAP client now and tells the garbage collector the
        /// finalizer is not needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed objects are disposed only when called from Dispose; the finalizer path skips
        /// them, since they may already have been finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Close connections
                    m_ammFacade.Dispose();
                    // An IOException while closing the IMAP connection is logged as a warning and
                    // does not stop disposal.
                    try
                    {
                        m_imap.Dispose();
                    }
                    catch (IOException)
                    {
                        log.Warn(Resource.MailProcessor_DisposeWarn);
                    }
                }
            }
            // Set on both paths, so after the finalizer runs, a later Dispose call does nothing.
            disposed = true;
        }

        ~MailProcessor()
        {
            // Passing false keeps the finalizer away from the facade and IMAP client.
            Dispose(false);
        }

        #endregion



        #endregion



    }

}
