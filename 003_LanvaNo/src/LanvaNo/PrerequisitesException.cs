using System;

namespace LanvaNo
{
    /// <summary>
    /// Raised when the vault or the settings do not meet the prerequisites; the message lists every problem.
    /// </summary>
    public class PrerequisitesException : Exception
    {
        public PrerequisitesException(string message)
            : base(message)
        {
        }
    }
}
