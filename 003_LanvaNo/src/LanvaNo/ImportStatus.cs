using System;

namespace LanvaNo
{
    /// <summary>
    /// Status of an imported email.
    /// </summary>
    [Flags]
    public enum ImportStatus
    {
        /// <summary>
        /// No Status defined.
        /// </summary>
        None = 0,

        /// <summary>
        /// The status is unknown.
        /// </summary>
        Undefined = 1,

        /// <summary>
        /// The email has been successfully imported.
        /// </summary>
        Succeeded = 2,

        /// <summary>
        /// The import of the email has been failed.
        /// </summary>
        Failed = 4,

        /// <summary>
        /// Due to filtering the email has been skipped and no try to import has been done.
        /// </summary>
        Skipped = 8
    };
}
