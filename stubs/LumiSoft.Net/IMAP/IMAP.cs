// Stand-in for LumiSoft.Net's IMAP data types (LumiSoft.Net.IMAP): sequence sets, fetch items,
// flags and envelopes, filled by the IMAP_Client stand-in from MailKit's message summaries.
using System;
using System.Collections.Generic;
using LumiSoft.Net.Mime;

namespace LumiSoft.Net.IMAP
{
    /// <summary>An IMAP sequence set such as "1:*", "5" or "1,3:4"; '*' is the last message.</summary>
    public class IMAP_SequenceSet
    {
        // Each range holds its first and last value; uint.MaxValue stands for '*'.
        internal readonly List<uint[]> Ranges = new List<uint[]>();

        public void Parse(string sequenceSetText)
        {
            Ranges.Clear();
            foreach (string item in sequenceSetText.Split(','))
            {
                string[] ends = item.Split(':');
                uint first = ParseValue(ends[0]);
                uint last = ends.Length > 1 ? ParseValue(ends[1]) : first;
                Ranges.Add(new uint[] { Math.Min(first, last), Math.Max(first, last) });
            }
        }

        private static uint ParseValue(string value)
        {
            value = value.Trim();
            return value == "*" ? uint.MaxValue : uint.Parse(value);
        }
    }

    [Flags]
    public enum IMAP_FetchItem_Flags
    {
        UID = 1,
        MessageFlags = 2,
        Size = 4,
        Header = 8,
        Envelope = 16,
        InternalDate = 32,
        Message = 64
    }

    // Same bit values as MailKit's MessageFlags.
    [Flags]
    public enum IMAP_MessageFlags
    {
        None = 0,
        Seen = 1,
        Answered = 2,
        Flagged = 4,
        Deleted = 8,
        Draft = 16,
        Recent = 32
    }

    public class IMAP_FetchItem
    {
        public int UID { get; internal set; }

        public IMAP_MessageFlags MessageFlags { get; internal set; }

        public int Size { get; internal set; }

        public IMAP_Envelope Envelope { get; internal set; }

        /// <summary>The raw message bytes; null unless the message was fetched.</summary>
        public byte[] MessageData { get; internal set; }
    }

    /// <summary>A message's envelope as the server sent it; address lists the server left empty are null.</summary>
    public class IMAP_Envelope
    {
        public DateTime Date { get; internal set; }

        public string Subject { get; internal set; }

        public string MessageID { get; internal set; }

        public string InReplyTo { get; internal set; }

        public MailboxAddress[] From { get; internal set; }

        public MailboxAddress Sender { get; internal set; }

        public MailboxAddress[] To { get; internal set; }

        public MailboxAddress[] Cc { get; internal set; }

        public MailboxAddress[] ReplyTo { get; internal set; }
    }
}
