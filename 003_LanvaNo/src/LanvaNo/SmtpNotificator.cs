/*
 * Emails an import-status report for each message record back to the addresses in its From field,
 * through the SMTP server described by the settings box. Notify first checks that a server name is
 * set, then turns a resource template into four field labels and builds one SmtpClient that every
 * record reuses. Each record gets a header block plus a success or failure body, depending on its
 * status. An SmtpException ends the whole batch, while any other exception is logged and only that
 * record is skipped.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvaNo.Settings;
using log4net;

namespace LanvaNo {
    // ==========================================================================
    public class SmtpNotificator : IStatusNotificator {
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name);
        private SmtpBox _smtp;
        private string _targetVault;

        public SmtpNotificator(SmtpBox smtp, string targetVault) {
            _smtp = smtp;
            _targetVault = targetVault;
        }

        public string Name {
            get { return Resource.Smtp_NotificatorName; }
        }

        public void Notify(IEnumerable<MessageInfo> collection) {
            if (string.IsNullOrEmpty(_smtp.ServerName)) {
                throw new Exception(Resource.Smtp_InvalidSmtpServerError);
            }
            string msg;
            // The template is formatted with newlines and split on CR and LF, with empty pieces
            // dropped, to give the labels indexed 0 to 3 below. It must yield at least four pieces
            // for that indexing to work.
            var strs = string.Format(Resource.Smtp_MessageInfo,
                Environment.NewLine, Environment.NewLine, Environment.NewLine, Environment.NewLine)
                .Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

            var smtp = new System.Net.Mail.SmtpClient();
            smtp.Host = _smtp.ServerName;
            smtp.Port = _smtp.Port;
            smtp.EnableSsl = _smtp.UseSSL;
            smtp.Credentials = new System.Net.NetworkCredential(_smtp.AccountName, _smtp.Password);

            foreach (var info in collection) {
                // The static flag is checked before each record, so a stop request aborts
                // mid-batch with an exception rather than a quiet return.
                if (Program.stopExecutionFlag) {
                    throw new Exception(Resource.MailProcessor_ForceCloseException);
                }
                try {
                    _log.InfoFormat(@"   {0} <{1}>, '{2}'; '{3}'", Resource.Smtp_SendMsg, info.From, info.Subject, info.Status);
                    // A record with no From address is still logged, but no mail is sent for it.
                    if (string.IsNullOrEmpty(info.From)) continue;
                    var sb = new StringBuilder(10);
                    sb.AppendFormat(@"{0}{0}", Environment.NewLine);
                    sb.AppendFormat(@"   {0,-12}{1}{2}", strs[0], info.To, Environment.NewLine);
                    sb.AppendFormat(@"   {0,-12}{1}{2}", strs[1], info.Subject, Environment.NewLine);
                    sb.AppendFormat(@"   {0,-12}{1}{2}", strs[2], info.DateSent, Environment.NewLine);
                    sb.AppendFormat(@"   {0,-12}{1}{2}", strs[3], info.ID, Environment.NewLine);
                    sb.AppendFormat(@"{0}", Environment.NewLine);
                    if (info.Status == ImportStatus.Succeeded) {
                        msg = string.Format(Resource.Smtp_StatusMsgSuccess, sb.ToString(), _targetVault, info.DateProcessed);
                    }
                    else {
                        msg = string.Format(Resource.Smtp_StatusMsgFailure, sb.ToString(), _targetVault, info.DateProcessed, info.StatusMessage);
                    }
                    var mail = new System.Net.Mail.MailMessage();
                    mail.From = new System.Net.Mail.MailAddress(_smtp.MailboxName, _smtp.DisplayName);
                    // From may list several addresses separated by ';' or ','. A piece that To.Add
                    // rejects fails only this record, through the general catch.
                    foreach (var user in info.From.Split(new [] { ';' , ','})) {
                        mail.To.Add(user);
                    }
                    mail.BodyEncoding = Encoding.UTF8;
                    // For example, a succeeded record with subject "Invoice" gets the subject
                    // "Succeeded: Invoice".
                    mail.Subject = string.Format(@"{0}: {1}", info.Status, info.Subject);
                    mail.Body = msg;
                    smtp.Send(mail);
                }
                catch (System.Net.Mail.SmtpException e) {
                    var s = string.Format(@"   {0}", Resource.Smtp_SendFailureMsg);
                    _log.Error(s, e);
                    // The method returns on the first SMTP failure, so the remaining records get
                    // no mail.
                    return;
                }
                catch (Exception e) {
                    _log.Warn(string.Format(@"    {0} {1}", Resource.Smtp_SendFailureMsg2, e.Message), e);
                }
            }
        }

    }
    // ==========================================================================
}
