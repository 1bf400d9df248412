/*
 * Four email storage format values; Auto, being zero, is the default.
 */
namespace LanvaNo.Settings
{
	public enum EmailStorageFormat
	{
		Auto = 0,
		Html = 1,
		PlainText = 2,
		Eml = 3
	}
}
