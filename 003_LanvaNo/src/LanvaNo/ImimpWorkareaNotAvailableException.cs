using System;

namespace LanvaNo
{
    /// <summary>
    /// The configured work area does not exist in the vault.
    /// </summary>
    public class ImimpWorkareaNotAvailableException : Exception
    {
        public ImimpWorkareaNotAvailableException(string message)
            : base(message)
        {
        }
    }
}
