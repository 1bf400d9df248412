using System;

namespace LanvaNo
{
    /// <summary>
    /// Outcome of one message for the status report and the notices.
    /// </summary>
    public class MessageInfo
    {
        public string ID;
        public string From;
        public string To;
        public string Subject;
        public DateTime DateSent;
        public DateTime DateReceived;
        public DateTime DateProcessed;
        public ImportStatus Status;
        public string StatusMessage;
    }
}
