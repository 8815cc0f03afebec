/*
 * Turns a file name into the full SQLite file path.
 */
namespace AlviVel.Mobile.Client.SqLite
{
	public interface ISqlitePathProvider
	{
		string GetSqLiteFilePath(string fileName);
	}
}
