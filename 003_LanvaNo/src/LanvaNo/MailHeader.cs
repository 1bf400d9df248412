using System;

namespace LanvaNo
{
    /// <summary>
    /// Header data of one mailbox message, read from the IMAP envelope before the message itself
    /// is fetched.
    /// </summary>
    public class MailHeader
    {
        public string ID;
        public string MessageID;
        public string InReplyTo;
        public string From;
        public string To;
        public string CC;
        public string OriginalFrom;
        public string OriginalTo;
        public string OriginalCC;
        public string Subject;
        public DateTime DateSent;
        public DateTime DateReceived;
        public string FullPath;
        public string CurrentFolder;
        public long Size;
    }
}
