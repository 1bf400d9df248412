using System;

namespace LanvaNo
{
    /// <summary>
    /// A failure of the vault: opening it, or storing or reading its documents.
    /// </summary>
    public class VaultException : Exception
    {
        public VaultException(string message)
            : base(message)
        {
        }

        public VaultException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
