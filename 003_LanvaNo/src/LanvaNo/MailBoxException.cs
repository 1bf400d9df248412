using System;

namespace LanvaNo
{
    /// <summary>
    /// Raised when the mailbox cannot be connected or authenticated.
    /// </summary>
    public class MailBoxException : Exception
    {
        public MailBoxException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
