/*
 * Gathers the entries of a run in one list, which callers fill through Messages, and reports on
 * them in two ways. Notify hands the notificator the entries that match a filter and logs before
 * and after, so Notificator must be set before Notify is called. ToString writes the processed
 * total and the imported, skipped and failed counts, with no line break after the last.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LanvaNo
{
    /// <summary>
    /// Collects one entry per skipped, imported or failed message of a run.
    /// </summary>
    public class ImportStatusReport
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ImportStatusReport).Name);

        private List<MessageInfo> messages = new List<MessageInfo>();

        public List<MessageInfo> Messages
        {
            get { return messages; }
        }

        public IStatusNotificator Notificator { get; set; }

        /// <summary>
        /// Hands the notificator the messages whose status is among the filter's flags.
        /// </summary>
        public void Notify(ImportStatus filter)
        {
            log.InfoFormat(Resource.ImportStatus_StartMsg, Notificator.Name);
            // An entry matches when its status and the filter have any bit in common.
            Notificator.Notify(messages.FindAll(m => (m.Status & filter) != 0));
            log.InfoFormat(Resource.ImportStatus_CompletedMsg, Notificator.Name);
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(Resource.ImportStatus_ProcessedNum, messages.Count));
            sb.AppendLine(string.Format(Resource.ImportStatus_ImportedNum, Count(ImportStatus.Succeeded)));
            sb.AppendLine(string.Format(Resource.ImportStatus_SkippedNum, Count(ImportStatus.Skipped)));
            sb.Append(string.Format(Resource.ImportStatus_FailedNum, Count(ImportStatus.Failed)));
            return sb.ToString();
        }

        private int Count(ImportStatus status)
        {
            // Unlike the bit test in Notify, this counts only entries whose status equals the
            // given value exactly.
            return messages.FindAll(m => m.Status == status).Count;
        }
    }
}
