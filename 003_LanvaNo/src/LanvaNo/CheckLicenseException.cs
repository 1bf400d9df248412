using System;

namespace LanvaNo
{
    /// <summary>
    /// Raised when the vault's licence check fails.
    /// </summary>
    public class CheckLicenseException : Exception
    {
        public CheckLicenseException(string message)
            : base(message)
        {
        }
    }
}
