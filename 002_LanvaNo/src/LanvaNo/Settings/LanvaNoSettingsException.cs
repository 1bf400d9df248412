/*
 * Exception for settings errors; SettingsManager throws it for missing or unreadable files and
 * failed writes, keeping any underlying exception as inner.
 */
using System;

namespace LanvaNo.Settings
{
	[Serializable()]
	public class LanvaNoSettingsException : Exception
	{
		public LanvaNoSettingsException()
		{
		}

		public LanvaNoSettingsException(string message)
			: base(message)
		{
		}

		public LanvaNoSettingsException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
