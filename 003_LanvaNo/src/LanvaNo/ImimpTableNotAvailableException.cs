using System;

namespace LanvaNo
{
    /// <summary>
    /// A table, or its column, that an assignment reads is not defined in the vault.
    /// </summary>
    public class ImimpTableNotAvailableException : Exception
    {
        public ImimpTableNotAvailableException(string message)
            : base(message)
        {
        }
    }
}
