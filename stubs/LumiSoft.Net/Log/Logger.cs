// Stand-in for LumiSoft.Net's log types (LumiSoft.Net.Log): the IMAP client raises WriteLog
// for its protocol traffic while a Logger is set on it.
using System;

namespace LumiSoft.Net.Log
{
    public enum LogEntryType
    {
        Read,
        Write,
        Text
    }

    public class LogEntry
    {
        public LogEntry(LogEntryType entryType, long size, string text)
        {
            EntryType = entryType;
            Size = size;
            Text = text;
        }

        public LogEntryType EntryType { get; private set; }

        public long Size { get; private set; }

        public string Text { get; private set; }
    }

    public class WriteLogEventArgs : EventArgs
    {
        public WriteLogEventArgs(LogEntry logEntry)
        {
            LogEntry = logEntry;
        }

        public LogEntry LogEntry { get; private set; }
    }

    public class Logger
    {
        public event EventHandler<WriteLogEventArgs> WriteLog;

        internal void AddEntry(LogEntryType entryType, long size, string text)
        {
            EventHandler<WriteLogEventArgs> handler = WriteLog;
            if (handler != null)
            {
                handler(this, new WriteLogEventArgs(new LogEntry(entryType, size, text)));
            }
        }
    }
}
