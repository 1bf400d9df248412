// Stand-in for LumiSoft.Net's IMAP client (LumiSoft.Net.IMAP.Client): the calls the importer
// makes, handed on to MailKit's ImapClient. Server refusals come out as IMAP_ClientException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LumiSoft.Net.Log;
using LumiSoft.Net.Mime;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace LumiSoft.Net.IMAP.Client
{
    public class IMAP_ClientException : Exception
    {
        public IMAP_ClientException(string statusCode, string responseText, Exception innerException)
            : base("Server returned: " + statusCode + " " + responseText, innerException)
        {
            StatusCode = statusCode;
            ResponseText = responseText;
        }

        /// <summary>The server's status, "NO" or "BAD".</summary>
        public string StatusCode { get; private set; }

        public string ResponseText { get; private set; }
    }

    public class IMAP_Client : IDisposable
    {
        private readonly ImapClient m_client;
        private IMailFolder m_selected;

        public IMAP_Client()
        {
            m_client = new ImapClient(new LogBridge(this));
        }

        /// <summary>While set, receives the protocol traffic.</summary>
        public Logger Logger { get; set; }

        public bool IsConnected
        {
            get { return m_client.IsConnected; }
        }

        public bool IsAuthenticated
        {
            get { return m_client.IsAuthenticated; }
        }

        /// <summary>Number of messages in the selected folder.</summary>
        public int MessagesCount
        {
            get { return m_selected == null ? 0 : m_selected.Count; }
        }

        public void Connect(string host, int port, bool ssl)
        {
            // This call is not wrapped in Run, so a failed connection surfaces as a MailKit or
            // socket exception rather than IMAP_ClientException. The LumiSoft.Net client, having
            // no MailKit underneath, never throws MailKit's types.
            m_client.Connect(host, port, ssl ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
        }

        public void Authenticate(string userName, string password)
        {
            Run(() => { m_client.Authenticate(userName, password); return true; });
        }

        /// <summary>Full names of all folders, as the server lists them.</summary>
        public string[] GetFolders()
        {
            return Run(() =>
            {
                List<string> names = new List<string>();
                foreach (IMailFolder folder in m_client.GetFolders(m_client.PersonalNamespaces[0]))
                {
                    names.Add(folder.FullName);
                }
                return names.ToArray();
            });
        }

        public string GetFolderSeparator()
        {
            return m_client.PersonalNamespaces[0].DirectorySeparator.ToString();
        }

        public void SelectFolder(string folder)
        {
            m_selected = Run(() =>
            {
                IMailFolder mailFolder = m_client.GetFolder(ServerPath(folder));
                mailFolder.Open(FolderAccess.ReadWrite);
                return mailFolder;
            });
        }

        /// <summary>
        /// Creates a folder given by its full name, with the server's separator, '\' or '/', and the
        /// missing folders above it.
        /// </summary>
        public void CreateFolder(string folderName)
        {
            Run(() =>
            {
                IMailFolder folder = m_client.GetFolder(m_client.PersonalNamespaces[0]);
                foreach (string name in ServerPath(folderName).Split(m_client.PersonalNamespaces[0].DirectorySeparator))
                {
                    try { folder = folder.GetSubfolder(name); }
                    catch (FolderNotFoundException) { folder = folder.Create(name, true); }
                }
                return folder;
            });
        }

        /// <summary>
        /// Fetches the given items of the messages in the selected folder. uidFetch makes the set
        /// hold UIDs instead of sequence numbers; setSeenFlag marks the fetched messages seen.
        /// </summary>
        public IMAP_FetchItem[] FetchMessages(IMAP_SequenceSet sequenceSet, IMAP_FetchItem_Flags fetchFlags,
            bool setSeenFlag, bool uidFetch)
        {
            MessageSummaryItems items = MessageSummaryItems.UniqueId;
            if ((fetchFlags & IMAP_FetchItem_Flags.MessageFlags) != 0) items |= MessageSummaryItems.Flags;
            if ((fetchFlags & IMAP_FetchItem_Flags.Size) != 0) items |= MessageSummaryItems.Size;
            if ((fetchFlags & IMAP_FetchItem_Flags.Header) != 0) items |= MessageSummaryItems.Headers;
            if ((fetchFlags & IMAP_FetchItem_Flags.Envelope) != 0) items |= MessageSummaryItems.Envelope;
            if ((fetchFlags & IMAP_FetchItem_Flags.InternalDate) != 0) items |= MessageSummaryItems.InternalDate;

            List<IMAP_FetchItem> result = new List<IMAP_FetchItem>();
            Run(() =>
            {
                ForEachRange(sequenceSet, uidFetch,
                    uids => AddItems(result, m_selected.Fetch(uids, items), fetchFlags),
                    indexes => AddItems(result, m_selected.Fetch(indexes, items), fetchFlags));
                if (setSeenFlag)
                {
                    ForEachRange(sequenceSet, uidFetch,
                        uids => m_selected.AddFlags(uids, MessageFlags.Seen, true),
                        indexes => m_selected.AddFlags(indexes, MessageFlags.Seen, true));
                }
                return true;
            });
            return result.ToArray();
        }

        public void MoveMessages(IMAP_SequenceSet sequenceSet, string folder, bool uidMove)
        {
            Run(() =>
            {
                IMailFolder destination = m_client.GetFolder(ServerPath(folder));
                ForEachRange(sequenceSet, uidMove,
                    uids => m_selected.MoveTo(uids, destination),
                    indexes => m_selected.MoveTo(indexes, destination));
                return true;
            });
        }

        /// <summary>Marks the messages deleted and expunges them.</summary>
        public void DeleteMessages(IMAP_SequenceSet sequenceSet, bool uid)
        {
            Run(() =>
            {
                bool uidExpunge = uid && (m_client.Capabilities & ImapCapabilities.UidPlus) != 0;
                ForEachRange(sequenceSet, uid,
                    uids =>
                    {
                        m_selected.AddFlags(uids, MessageFlags.Deleted, true);
                        if (uidExpunge) m_selected.Expunge(uids);
                    },
                    indexes => m_selected.AddFlags(indexes, MessageFlags.Deleted, true));
                if (!uidExpunge) m_selected.Expunge();
                return true;
            });
        }

        public void Dispose()
        {
            if (m_client.IsConnected)
            {
                m_client.Disconnect(true);
            }
            m_client.Dispose();
        }

        // The importer writes folder names with '\' or '/': both stand for the server's separator.
        private string ServerPath(string folder)
        {
            char separator = m_client.PersonalNamespaces[0].DirectorySeparator;
            return folder.Replace('\\', separator).Replace('/', separator);
        }

        // One call per range of the set: by UIDs, or by the 0-based indexes of sequence numbers.
        private void ForEachRange(IMAP_SequenceSet sequenceSet, bool uid,
            Action<IList<UniqueId>> byUid, Action<IList<int>> byIndex)
        {
            foreach (uint[] range in sequenceSet.Ranges)
            {
                if (uid)
                {
                    byUid(new UniqueIdRange(new UniqueId(range[0]), new UniqueId(range[1])));
                }
                else
                {
                    List<int> indexes = new List<int>();
                    for (long i = range[0]; i <= Math.Min(range[1], (uint)m_selected.Count); i++)
                    {
                        indexes.Add((int)i - 1);
                    }
                    byIndex(indexes);
                }
            }
        }

        private void AddItems(List<IMAP_FetchItem> result, IList<IMessageSummary> summaries, IMAP_FetchItem_Flags fetchFlags)
        {
            foreach (IMessageSummary summary in summaries)
            {
                IMAP_FetchItem item = new IMAP_FetchItem();
                item.UID = (int)summary.UniqueId.Id;
                item.MessageFlags = (IMAP_MessageFlags)((int)summary.Flags.GetValueOrDefault() & 63);
                item.Size = (int)summary.Size.GetValueOrDefault();
                if (summary.Envelope != null)
                {
                    item.Envelope = ToEnvelope(summary.Envelope);
                }
                if ((fetchFlags & IMAP_FetchItem_Flags.Message) != 0)
                {
                    using (Stream stream = m_selected.GetStream(summary.UniqueId, string.Empty))
                    using (MemoryStream data = new MemoryStream())
                    {
                        stream.CopyTo(data);
                        item.MessageData = data.ToArray();
                    }
                }
                result.Add(item);
            }
        }

        private static IMAP_Envelope ToEnvelope(Envelope envelope)
        {
            IMAP_Envelope result = new IMAP_Envelope();
            result.Date = envelope.Date.HasValue ? envelope.Date.Value.LocalDateTime : DateTime.MinValue;
            result.Subject = envelope.Subject;
            // MailKit drops the angle brackets that the server sent.
            result.MessageID = envelope.MessageId == null ? null : "<" + envelope.MessageId + ">";
            result.InReplyTo = envelope.InReplyTo == null ? null : "<" + envelope.InReplyTo + ">";
            result.From = ToAddresses(envelope.From);
            MailboxAddress[] sender = ToAddresses(envelope.Sender);
            result.Sender = sender == null ? null : sender[0];
            result.To = ToAddresses(envelope.To);
            result.Cc = ToAddresses(envelope.Cc);
            result.ReplyTo = ToAddresses(envelope.ReplyTo);
            return result;
        }

        private static MailboxAddress[] ToAddresses(MimeKit.InternetAddressList list)
        {
            List<MailboxAddress> result = new List<MailboxAddress>();
            foreach (MimeKit.MailboxAddress mailbox in list.Mailboxes)
            {
                result.Add(new MailboxAddress(mailbox.Name, mailbox.Address));
            }
            return result.Count == 0 ? null : result.ToArray();
        }

        /// <summary>
        /// Only ImapCommandException, FolderNotFoundException and AuthenticationException are
        /// turned into IMAP_ClientException. Any other MailKit exception, such as a protocol or
        /// not-connected error, passes out unchanged.
        /// </summary>
        private static T Run<T>(Func<T> call)
        {
            try
            {
                return call();
            }
            catch (ImapCommandException ex)
            {
                throw new IMAP_ClientException(ex.Response.ToString().ToUpperInvariant(),
                    string.IsNullOrEmpty(ex.ResponseText) ? ex.Message : ex.ResponseText, ex);
            }
            catch (FolderNotFoundException ex)
            {
                // For a missing folder or a failed login, the status "NO" is filled in here rather
                // than read from a server reply. Only the ImapCommandException case above carries
                // the server's own status.
                throw new IMAP_ClientException("NO", ex.Message, ex);
            }
            catch (AuthenticationException ex)
            {
                throw new IMAP_ClientException("NO", ex.Message, ex);
            }
        }

        // Passes MailKit's protocol log on to the client's Logger, secrets masked.
        private class LogBridge : IProtocolLogger
        {
            private readonly IMAP_Client m_owner;

            public LogBridge(IMAP_Client owner)
            {
                m_owner = owner;
            }

            public IAuthenticationSecretDetector AuthenticationSecretDetector { get; set; }

            public void LogConnect(Uri uri)
            {
                if (m_owner.Logger != null)
                {
                    m_owner.Logger.AddEntry(LogEntryType.Text, 0, "Connected to " + uri);
                }
            }

            public void LogClient(byte[] buffer, int offset, int count)
            {
                Log(LogEntryType.Write, buffer, offset, count);
            }

            public void LogServer(byte[] buffer, int offset, int count)
            {
                Log(LogEntryType.Read, buffer, offset, count);
            }

            private void Log(LogEntryType type, byte[] buffer, int offset, int count)
            {
                if (m_owner.Logger == null)
                {
                    return;
                }
                byte[] data = new byte[count];
                Buffer.BlockCopy(buffer, offset, data, 0, count);
                if (type == LogEntryType.Write && AuthenticationSecretDetector != null)
                {
                    foreach (AuthenticationSecret secret in AuthenticationSecretDetector.DetectSecrets(buffer, offset, count))
                    {
                        for (int i = 0; i < secret.Length; i++)
                        {
                            data[secret.StartIndex - offset + i] = (byte)'*';
                        }
                    }
                }
                m_owner.Logger.AddEntry(type, count, Encoding.UTF8.GetString(data).TrimEnd('\r', '\n'));
            }

            public void Dispose()
            {
            }
        }
    }
}
